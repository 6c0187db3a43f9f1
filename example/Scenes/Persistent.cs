// Persistent: the singletons, as the scene file would hold them.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using static Example.Build;

namespace Example
{
    public static partial class Scenes
    {
        public static readonly string[] AudioNames = { "Master", "Music", "UI", "Action", "Ambiant" };

        public static void Persistent()
        {
            // Each group's name is the last part of its path, so each of the five AudioNames
            // matches one group, and Master/Action/Secondary (named Secondary) is the only group
            // with no setting of its own.
            var mixer = new AudioMixer("Mixer", "Master", "Master/Music", "Master/UI", "Master/Action", "Master/Action/Secondary", "Master/Ambiant");
            var audio = new List<AudioSetting>();
            foreach (string name in AudioNames)
            {
                // Each name gets an exposed parameter built as the name plus Volume (MusicVolume,
                // for example) starting at 0, and the nested Set calls fill name, volume and max
                // volume on one AudioSetting.
                mixer.Expose(name + "Volume", 0f);
                audio.Add(Set(Set(Set(new AudioSetting(), "m_name", name), "m_volume", 0f), "m_maxVolume", 0f));
            }
            var graphic = Set(Set(new GraphicSetting(), "m_qualityLevel", CustomQualityLevel.High), "m_screenMode", CustomFullScreenMode.FullScreenWindow);
            // The audio list and the graphic setting are nested into one OptionSetting, which
            // TheData receives below as its defaults.
            var options = Set(Set(new OptionSetting(), "m_audioSettingList", audio), "m_graphicSetting", graphic);

            Obj("TheAudioMixer").Add<TheAudioMixer>("m_asset", mixer);
            Obj("TheData").Add<TheData>("m_defaultOptionSetting", options);
            Obj("TheInput").Add<TheInput>("nameAxis", new List<string> { "HJoyLeft", "VJoyLeft", "HCross", "VCross", "TriggerRight" });
            Obj("TheSounds").Add<TheSounds>();
            Obj("TheScreenEffect").Add<TheScreenEffect>();
            Obj("TheLoading").Add<TheLoading>("m_loadingTime", 1f);
        }
    }
}
