/*
 * Checks the opening story and the saved data. The opening types one character per frame. Space
 * first completes the current text and enables the Input prompt, then moves to the next text, and
 * the last press loads Level1. Saving writes under the persistentDataPath that Play.Start points
 * at a temp folder. UnlockedLevel keeps its highest value, and ResetData restores both the level
 * and the audio defaults.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Interlude.Tests.Play;

namespace Interlude.Tests
{
    public class StoryAndDataTests
    {
        [Fact]
        public void OpeningTypesThreeTextsMovedOnByKeysThenAsksForLevel1()
        {
            ToMenu();
            Do("click Menu/Canvas/Menu/Play", "frames 60");
            Text text = Get<Text>("Opening/Canvas/Story/Text");
            int before = text.text.Length;
            Engine.Step(10);
            // Ten steps add exactly ten characters, one per frame.
            Assert.Equal(before + 10, text.text.Length);
            Assert.False(Get<Text>("Opening/Canvas/Story/Input").enabled);
            Do("tap Space", "frames 2");
            Assert.StartsWith("Nobody saw", text.text);
            Assert.EndsWith("human beings' life. ", text.text);
            Assert.True(Get<Text>("Opening/Canvas/Story/Input").enabled);
            Do("tap Space", "frames 2");
            Assert.StartsWith("No", text.text);
            Assert.DoesNotContain("Nobody", text.text);
            // The third tap completes the second text and the fourth moves to the third, which
            // starts with "Go".
            Do("tap Space", "frames 2", "tap Space", "frames 2");
            Assert.StartsWith("Go", text.text);
            Do("tap Space", "frames 2", "tap Space", "frames 60");
            Assert.Contains("Scene loaded: Level1", Output);
        }

        [Fact]
        public void SaveLoadAndResetKeepTheRightUnlockedLevel()
        {
            Start();
            Assert.Equal(1, TheData.UnlockedLevel);
            TheData.IncrementUnlockedLevel(3);
            // A lower value does not lower the unlocked level, so it stays at 3.
            TheData.IncrementUnlockedLevel(2);
            Assert.Equal(3, TheData.UnlockedLevel);
            Do("call TheData.Save", "call TheData.ResetData");
            Assert.Equal(1, TheData.UnlockedLevel);
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Save", "TestSave.save")));
            Do("call TheData.Load");
            Assert.Equal(3, TheData.UnlockedLevel);

            Do("call TheData.ResetData");
            TheData.OptionSetting.GetAudioSetting("Music").SetVolume(-40f);
            Do("call TheData.ResetData");
            // ResetData also restores the music volume from -40 to 0.
            Assert.Equal(0f, TheData.OptionSetting.GetAudioSetting("Music").GetVolume());
        }
    }
}
