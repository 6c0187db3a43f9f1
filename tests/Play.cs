// Runs the game as the example joins it: a fresh engine, typed commands, frames, and what the scripts computed.
using System.Collections.Generic;
using System.IO;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Interlude.Tests
{
    public static class Play
    {
        public static readonly List<string> Output = new List<string>();

        public static void Start()
        {
            Output.Clear();
            Engine.output = Output.Add;
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "InterludeTests");
            Game.Start();
        }

        /// <summary>Intro over, Menu faded in.</summary>
        public static void ToMenu()
        {
            Start();
            Engine.Step(330);
        }

        public static void Do(params string[] commands)
        {
            foreach (string c in commands) Commands.Execute(c);
        }

        public static GameObject Find(string path) => Commands.Find(path);
        public static T Get<T>(string path) => Find(path).GetComponent<T>();
        public static string Text(string path) => Get<TMPro.TextMeshProUGUI>(path).text;
    }
}
