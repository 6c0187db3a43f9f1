// The host: the build order of the scenes the scripts name, and the start (Intro).
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    public static class Game
    {
        public static readonly string[] BuildOrder = { "Intro", "Menu", "Persistent", "InGame", "Opening", "Level1", "Level2", "Prototype" };

        /// <summary>A fresh engine, the build list, and Intro loaded.</summary>
        public static void Start()
        {
            Engine.Reset();
            Engine.ReloadOnReset(typeof(TheData).Assembly);
            Engine.SetExecutionOrder(typeof(CameraController), -100);
            Engine.AddScene("Intro", Scenes.Intro);
            Engine.AddScene("Menu", Scenes.Menu);
            Engine.AddScene("Persistent", Scenes.Persistent);
            Engine.AddScene("InGame", Scenes.InGame);
            Engine.AddScene("Opening", Scenes.Opening);
            Engine.AddScene("Level1", Scenes.Level1);
            Engine.AddScene("Level2", Scenes.Level2);
            Engine.AddScene("Prototype", Scenes.Prototype);
            SceneManager.LoadScene("Intro");
        }
    }
}
