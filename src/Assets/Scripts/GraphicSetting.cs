/*
 * Stores a quality level and a screen mode as custom enums and lets callers step each one forward
 * or back with wraparound at both ends. Apply pushes both stored values to Unity's QualitySettings
 * and Screen, so changes made by the step methods take effect only once Apply is called.
 */
using System;
using UnityEngine;

[Serializable]
public class GraphicSetting
{
    [SerializeField]
    CustomQualityLevel m_qualityLevel;

    [SerializeField]
    CustomFullScreenMode m_screenMode;

    public void Apply()
    {
        // The enum's integer value is used directly as the index into the project's quality
        // levels.
        QualitySettings.SetQualityLevel((int)m_qualityLevel);
        // Windowed is mapped by name, while every other mode is cast, so its integer value is read
        // as a FullScreenMode value.
        if (m_screenMode == CustomFullScreenMode.Windowed)
        {
            Screen.fullScreenMode = FullScreenMode.Windowed;
        }
        else
            Screen.fullScreenMode = (FullScreenMode)m_screenMode;
    }

    public void SetQualityLevel(CustomQualityLevel qualityLevel)
    { m_qualityLevel = qualityLevel; }
    public CustomQualityLevel GetQualityLevel()
    { return m_qualityLevel; }
    public void IncreaseQualityLevel()
    {
        m_qualityLevel = (CustomQualityLevel)((int)m_qualityLevel + 1);
        // Stepping past the last real level lands on the Size sentinel, which wraps back to Low.
        if (m_qualityLevel == CustomQualityLevel.Size)
            m_qualityLevel = CustomQualityLevel.Low;
    }
    public void DecreaseQualityLevel()
    {
        m_qualityLevel = (CustomQualityLevel)((int)m_qualityLevel - 1);
        // Stepping below the first level gives a negative value, which wraps to Ultra.
        if (m_qualityLevel < 0)
            m_qualityLevel = CustomQualityLevel.Ultra;
    }

    public void SetScreenMode(CustomFullScreenMode screenMode)
    { m_screenMode = screenMode; }
    public CustomFullScreenMode GetFullScreenMode()
    { return m_screenMode; }
    public void IncreaseScreenMode()
    {
        m_screenMode = (CustomFullScreenMode)((int)m_screenMode + 1);
        // Size marks the end of the modes and wraps forward to ExclusiveFullScreen.
        if (m_screenMode == CustomFullScreenMode.Size)
            m_screenMode = CustomFullScreenMode.ExclusiveFullScreen;
    }
    public void DecreaseScreenMode()
    {
        m_screenMode = (CustomFullScreenMode)((int)m_screenMode - 1);
        // Going below zero wraps backward to Windowed.
        if (m_screenMode < 0)
            m_screenMode = CustomFullScreenMode.Windowed;
    }
}
