/*
 * Covers the front end from boot. Play.Start begins in the Intro scene. ToMenu also runs 330
 * frames so the menu has faded in. The tests check the intro's fade timeline by sampling the
 * screen alpha each frame, then the menu's sounds and panel switching, the Play button's scene
 * change, and the level-select grid.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Interlude.Tests.Play;

namespace Interlude.Tests
{
    public class MenuTests
    {
        [Fact]
        public void IntroFadesOutHoldsFadesInThenLoadsMenu()
        {
            Start();
            Image screen = Get<Image>("Intro/Canvas/Screen");
            var alphas = new System.Collections.Generic.List<float>();
            // Samples the screen alpha once per frame while Intro is still loaded, for at most 600
            // frames. The for's increment steps the engine after each sample.
            for (int i = 0; i < 600 && SceneManager.GetSceneByName("Intro").IsValid(); i++, Engine.Step()) alphas.Add(screen.color.a);
            // Finds the index of the first fully transparent frame. If that frame never comes, the
            // index is -1, Take yields nothing and the next assert fails.
            int black = alphas.FindIndex(a => a <= 0f);
            // A part-transparent value before the fully transparent frame shows the fade is
            // gradual and not a cut.
            Assert.Contains(alphas.Take(black), a => a > 0.1f && a < 0.9f);
            // The transparent stretch must last 55 to 65 frames before the screen turns opaque
            // again.
            Assert.InRange(alphas.Skip(black).TakeWhile(a => a <= 0f).Count(), 55, 65);
            Assert.True(alphas.Last() >= 0.99f);
            // Sorted by name so load order does not matter. Only Menu and Persistent may remain
            // loaded.
            Assert.Equal(new[] { "Menu", "Persistent" }, SceneManager.LoadedScenes().Select(s => s.name).OrderBy(n => n));
        }

        [Fact]
        public void MenuFadesInPlaysMusicAndPanelsOpen()
        {
            ToMenu();
            Assert.True(Get<Image>("Menu/Canvas/Screen").color.a <= 0f);
            Assert.Contains("Play MenuMusic on Master/Music volume 1.00", Output);
            Do("hover Menu/Canvas/Menu/Credits");
            Assert.Contains("Play ButtonPass on Master/UI volume 1.00", Output);
            Do("click Menu/Canvas/Menu/Credits", "frames 1");
            Assert.Contains("Play ButtonClick on Master/UI volume 1.00", Output);
            Assert.False(Find("Menu/Canvas/Menu").activeSelf);
            Assert.True(Find("Menu/Canvas/Credits").activeSelf);
            Do("tap Escape", "frames 1");
            Assert.True(Find("Menu/Canvas/Menu").activeSelf);
            Assert.False(Find("Menu/Canvas/Credits").activeSelf);
            Do("axis HJoyLeft 1", "frames 2");
            // Moving the left stick must leave the Play button selected.
            Assert.Equal("Play", EventSystem.current.currentSelectedGameObject.name);
            Do("click Menu/Canvas/Menu/Quit");
            Assert.True(Application.isQuitting);
        }

        [Fact]
        public void PlayFadesOutAndLoadsTheOpening()
        {
            ToMenu();
            Do("click Menu/Canvas/Menu/Play", "frames 60");
            // Not sorted here, so Opening must come before Persistent in the loaded order.
            Assert.Equal(new[] { "Opening", "Persistent" }, SceneManager.LoadedScenes().Select(s => s.name));
        }

        [Fact]
        public void LevelSelectPlacesOneButtonPerEntryAndLoadsIt()
        {
            ToMenu();
            Do("click Menu/Canvas/Menu/Levels", "frames 1");
            var buttons = Find("Menu/Canvas/Levels/Grid").GetComponentsInChildren<Button>();
            // The grid must hold exactly two buttons, labelled in this order.
            Assert.Equal(new[] { "Level1", "Level2" }, buttons.Select(b => b.GetComponentInChildren<TMPro.TextMeshProUGUI>().text));
            Assert.Equal(new Vector2(-200, 100), buttons[0].GetComponent<RectTransform>().anchoredPosition);
            Assert.Equal(new Vector2(0, -300), buttons[1].GetComponent<RectTransform>().anchoredPosition);
            // The index picks the second cloned button, so Level2 loads and the menu unloads.
            Do("click Menu/Canvas/Levels/Grid/LevelButton(Clone)[1]", "frames 60");
            Assert.True(SceneManager.GetSceneByName("Level2").IsValid());
            Assert.False(SceneManager.GetSceneByName("Menu").IsValid());
        }

        [Fact]
        public void LevelSelectEscapeGoesBack()
        {
            ToMenu();
            Do("click Menu/Canvas/Menu/Levels", "frames 1", "tap Escape", "frames 1");
            Assert.True(Find("Menu/Canvas/Menu").activeSelf);
            Assert.False(Find("Menu/Canvas/Levels").activeSelf);
        }
    }
}
