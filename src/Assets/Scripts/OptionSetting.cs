/*
 * Groups the graphic setting and a list of named audio settings into one serializable object.
 * Lookups find an audio setting by name, and Apply pushes the graphics first and then each audio
 * channel in list order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class OptionSetting
{
    [SerializeField]
    List<AudioSetting> m_audioSettingList = new List<AudioSetting>();
    internal List<AudioSetting> AudioSettingList { get => m_audioSettingList; set => m_audioSettingList = value; }

    [SerializeField]
    GraphicSetting m_graphicSetting = new GraphicSetting();
    internal GraphicSetting GraphicSetting { get => m_graphicSetting; set => m_graphicSetting = value; }

    public AudioSetting GetAudioSetting(string name)
    {
        foreach (AudioSetting setting in m_audioSettingList)
            if (setting.GetName() == name)
                return setting;
        // Returns null when no setting has this name; with duplicate names, the first one in list
        // order wins.
        return null;
    }

    public void Apply()
    {
        m_graphicSetting.Apply();

        foreach (AudioSetting setting in m_audioSettingList)
            setting.Apply();
    }
}
