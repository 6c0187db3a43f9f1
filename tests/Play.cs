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
namespace Interlude.Tests
{
    public static class Level
    {
        /// <summary>Level1 and InGame loaded from the menu's level list, the fade over.</summary>
        public static void Start()
        {
            Play.ToMenu();
            Play.Do("click Menu/Canvas/Menu/Levels", "frames 1", "click Menu/Canvas/Levels/Grid/LevelButton(Clone)", "frames 90");
        }

        public static global::Player.Entity Body => ToolBox.player;
        public static Vector3 Position => ToolBox.player.transform.position;
        public static string State => ToolBox.playerController.stateMachine.currentState;

        /// <summary>Runs frames until the cut-scene is over for two frames running (at most 10 s).</summary>
        public static void AfterCutScene()
        {
            for (int i = 0, over = 0; i < 600 && over < 2; i++, over = ToolBox.gameIsInCutScene ? 0 : over + 1) Engine.Step();
        }

        public static void Teleport(float x, float z, float y = 0)
        {
            ToolBox.player.transform.position = new Vector3(x, y, z);
            ToolBox.player.rb.velocity = Vector3.zero;
            Engine.Step(5);
        }
    }
}
