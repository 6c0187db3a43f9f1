// The start: builds the scenes, loads Intro, then runs the typed commands of standard input, one a line.
using System;

namespace Example
{
    public static class Program
    {
        public static void Main()
        {
            Game.Start();
            string line;
            while (!UnityEngine.Application.isQuitting && (line = Console.ReadLine()) != null)
                Commands.Execute(line);
        }
    }
}
