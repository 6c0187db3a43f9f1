/*
 * Opens the options screen from the menu and drives each sub-panel. The selector is a ring shown
 * as previous, current and next labels; it opens on Graphic and wraps both ways. The Graphic rows
 * cycle the screen mode and quality level, show the chosen name and apply it right away. The Audio
 * slider writes to the mixer, and the Gameplay slider sets the static mouse sensitivity. The
 * Control panel switches between keyboard and controller views, and the pad's cross axes act on
 * whichever row is selected.
 */
using UnityEngine;
using Xunit;
using static Interlude.Tests.Play;

namespace Interlude.Tests
{
    public class OptionsTests
    {
        const string Options = "Menu/Canvas/Options";

        /// <summary>
        /// Every test starts here, with the options panel open after one frame.
        /// </summary>
        static void OpenOptions()
        {
            ToMenu();
            Do("click Menu/Canvas/Menu/Options", "frames 1");
        }

        [Fact]
        public void SelectorCyclesTheSubPanelsBothWays()
        {
            OpenOptions();
            Assert.Equal("Gameplay Graphic Audio", Text(Options + "/Selector/Previous") + " " + Text(Options + "/Selector/Current") + " " + Text(Options + "/Selector/Next"));
            // From Graphic, three steps forward pass Audio and Control and wrap to Gameplay. This
            // shows the ring holds four panels.
            Do($"click {Options}/Selector/NextButton", $"click {Options}/Selector/NextButton", $"click {Options}/Selector/NextButton");
            Assert.Equal("Control Gameplay Graphic", Text(Options + "/Selector/Previous") + " " + Text(Options + "/Selector/Current") + " " + Text(Options + "/Selector/Next"));
            Assert.True(Find(Options + "/Gameplay").activeSelf);
            Do($"click {Options}/Selector/NextButton");
            Assert.True(Find(Options + "/Graphic").activeSelf);
            // Stepping back must also hide the panel being left, not only show the new one.
            Do($"click {Options}/Selector/PreviousButton");
            Assert.True(Find(Options + "/Gameplay").activeSelf);
            Assert.False(Find(Options + "/Graphic").activeSelf);
        }

        [Fact]
        public void ScreenModeAndQualityWrapShowTheirNameAndApply()
        {
            OpenOptions();
            Assert.Equal("FullScreenWindow", Text(Options + "/Graphic/ScreenMode/Current"));
            // Next goes from FullScreenWindow to Windowed. The label is the mode's enum name, and
            // the mode is applied to Screen at once.
            Do($"click {Options}/Graphic/ScreenMode/Next");
            Assert.Equal("Windowed", Text(Options + "/Graphic/ScreenMode/Current"));
            Assert.Equal(FullScreenMode.Windowed, Screen.fullScreenMode);
            Do($"click {Options}/Graphic/ScreenMode/Next");
            Assert.Equal("ExclusiveFullScreen", Text(Options + "/Graphic/ScreenMode/Current"));
            Assert.Equal(FullScreenMode.ExclusiveFullScreen, Screen.fullScreenMode);
            Do($"click {Options}/Graphic/ScreenMode/Previous");
            Assert.Equal("Windowed", Text(Options + "/Graphic/ScreenMode/Current"));

            // Quality level 3 is named Ultra. Next from it wraps to Low and Previous wraps back.
            Do($"click {Options}/Graphic/Quality/Next");
            Assert.Equal("Ultra", Text(Options + "/Graphic/Quality/Current"));
            Assert.Equal(3, QualitySettings.GetQualityLevel());
            Do($"click {Options}/Graphic/Quality/Next");
            Assert.Equal("Low", Text(Options + "/Graphic/Quality/Current"));
            Do($"click {Options}/Graphic/Quality/Previous");
            Assert.Equal("Ultra", Text(Options + "/Graphic/Quality/Current"));
        }

        [Fact]
        public void PadRightOnTheGraphicPanelCyclesTheSelectedValue()
        {
            OpenOptions();
            // The Graphic panel opens with its screen-mode row selected. Pushing right on the
            // cross acts like that row's Next button.
            Do("axis HCross 1", "frames 2");
            Assert.Equal("Windowed", Text(Options + "/Graphic/ScreenMode/Current"));
            // Each axis is reset to 0 before the next press. Down moves the selection to the
            // quality row, and right then advances it to Ultra.
            Do("axis HCross 0", "frames 1", "axis VCross -1", "frames 1", "axis VCross 0", "frames 1", "axis HCross 1", "frames 1");
            Assert.Equal("Ultra", Text(Options + "/Graphic/Quality/Current"));
        }

        [Fact]
        public void AudioSliderSetsItsMixerVolumeAndPercent()
        {
            OpenOptions();
            // One step forward from Graphic opens Audio. A slider value of 0.5 shows 50% and sets
            // MusicVolume to -40 on the mixer.
            Do($"click {Options}/Selector/NextButton", $"slide {Options}/Audio/Music/Slider 0.5");
            Assert.Equal("50%", Text(Options + "/Audio/Music/Percent"));
            Assert.Equal(-40f, TheAudioMixer.GetAudioMixerVolume("MusicVolume"));
        }

        [Fact]
        public void ControlSwitchesPanelsAndGameplaySetsSensitivity()
        {
            OpenOptions();
            // One step back from Graphic opens Gameplay. The mouse row shows the raw slider value,
            // not a percent.
            Do($"click {Options}/Selector/PreviousButton", $"slide {Options}/Gameplay/Mouse/Slider 0.25");
            Assert.Equal(0.25f, CameraFollowBehaviour.m_mouseSensitivity);
            Assert.Equal("0.25", Text(Options + "/Gameplay/Mouse/Percent"));
            Do($"click {Options}/Selector/PreviousButton", $"click {Options}/Control/KeyboardButton");
            Assert.True(Find(Options + "/Control/Keyboard").activeSelf);
            Assert.False(Find(Options + "/Control/Controller").activeSelf);
            // Pushing left on the cross swaps the keyboard view for the controller view.
            Do("axis HCross -1", "frames 2");
            Assert.True(Find(Options + "/Control/Controller").activeSelf);
            // Escape closes the whole options screen and returns to the main menu.
            Do("tap Escape", "frames 1");
            Assert.True(Find("Menu/Canvas/Menu").activeSelf);
            Assert.False(Find(Options).activeSelf);
        }
    }
}
