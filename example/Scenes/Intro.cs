// Intro: Global brings in Persistent; IntroFade fades the screen out and in, then Menu loads.
using UnityEngine;
using static Example.Build;

namespace Example
{
    public static partial class Scenes
    {
        public static void Intro()
        {
            Obj("Global").Add<Global>();
            Obj("SceneConfig").Add<SceneConfig>("takeMasterOnStart", true);
            GameObject canvas = Obj("Canvas");
            ScreenImage(canvas).Add<IntroFade>("color", Color.black, "displayTime", 1f, "fadeOutSpeed", 1f, "fadeInSpeed", 1f, "startDelay", 0.5f);
        }
    }
}
