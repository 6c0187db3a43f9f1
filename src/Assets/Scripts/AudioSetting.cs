/*
 * Holds one named audio channel's volume and maximum volume, both serialized, and pushes the
 * volume to the audio mixer through TheAudioMixer.
 */
using System;
using UnityEngine;

[Serializable]
public class AudioSetting
{
    [SerializeField]
    string m_name;
    [SerializeField]
    float m_volume;
    [SerializeField]
    float m_maxVolume;

    public void Apply()
    {
        // The mixer parameter name is the setting name with "Volume" appended, so a setting named
        // "Music" drives "MusicVolume".
        TheAudioMixer.SetAudioMixerVolume(m_name + "Volume", m_volume);
    }

    public void SetVolume(float volume)
    { m_volume = volume; }
    public float GetVolume()
    { return m_volume; }
    public float GetMaxVolume()
    { return m_maxVolume; }
    public void IncreamentVolume(float value)
    { m_volume += value; }
    public void DecreamentValue(float value)
    { m_volume -= value; }
    public string GetName()
    { return m_name; }
}
