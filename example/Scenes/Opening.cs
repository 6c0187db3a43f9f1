// Opening: the story typed letter by letter, then Level1.
using UnityEngine;
using static Example.Build;

namespace Example
{
    public static partial class Scenes
    {
        public static void Opening()
        {
            Obj("SceneConfig").Add<SceneConfig>("takeMasterOnStart", true);
            GameObject canvas = Obj("Canvas");
            GameObject story = Obj("Story", canvas);
            Label(story, "Text");
            Label(story, "Input", "Press any key...");
            story.Add<UI_Opening>("sceneToLaunch", "Level1");
            // The .gameObject step lands back on the object FadeScreen was added to, so
            // FadeOutOnStart sits beside FadeScreen on the object ScreenImage returned for the
            // canvas.
            ScreenImage(canvas).Add<FadeScreen>("color", Color.black).gameObject.Add<FadeOutOnStart>("speed", 1f, "delay", 0.5f);
        }
    }
}
