// InGame, the levels and the prototype scene.
using UnityEngine;
using static Example.Build;

namespace Example
{
    public static partial class Scenes
    {
        public static void InGame() { }
        public static void Level1() { }
        public static void Level2() { }
        public static void Prototype() { }
    }
}
