/*
 * Lets keyboard or gamepad drive a list of volume sliders: vertical input moves the highlight with
 * wraparound, and held horizontal input nudges the highlighted slider by 0.01 at most once per
 * m_repeatDelay seconds. InitAudio fills each slider from the setting at the same position.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AudioSubPanel : MonoBehaviour
{
    private int m_index = 0;
    
    [SerializeField]
    private List<CustomSlider> m_selectorSliderList = new List<CustomSlider>();
    
    [SerializeField]
    private float m_repeatDelay = 0.5f;

    /// <summary>
    /// Countdown until the next held horizontal step; 0 means the next press acts at once.
    /// </summary>
    private float m_timerDelay = 0f;

    public CustomSlider GetAudioSlider(string name)
    {
        foreach (var slider in m_selectorSliderList)
        {
            if (slider.GetTitle() == name)
            {
                return slider;
            }
        }
        return null;
    }

    void Increment()
    {
        m_selectorSliderList[m_index].UnSelect();
        ++m_index;
        // Wraps past the last slider: with 3 sliders, index 2 becomes 3 % 3 = 0.
        m_index %= m_selectorSliderList.Count;
        m_selectorSliderList[m_index].Select();
    }

    void Decrement()
    {
        m_selectorSliderList[m_index].UnSelect();
        --m_index;
        if (m_index < 0)
        {
            // Wraps before the first slider: with 3 sliders, -1 becomes 3 + -1 = 2.
            m_index = m_selectorSliderList.Count + m_index;
        }
        m_selectorSliderList[m_index].Select();
    }

    public void InitAudio(List<AudioSetting> settings)
    {        
        for (int i = 0; i < m_selectorSliderList.Count; ++i)
        {   
            float volume = settings[i].GetVolume();        
            float maxVolume = settings[i].GetMaxVolume();
            // Maps volumes from maxVolume - 80 up to maxVolume onto 0..1: volume -20 with
            // maxVolume 0 gives (-20 + 80) / 80 = 0.75.
            float sliderValue = (volume + (80 - maxVolume))/80;
            
            m_selectorSliderList[i].SetTitle(settings[i].GetName());
            m_selectorSliderList[i].SetValue(sliderValue);
        }
    }

    void IncreamentAudio()
    {
        m_selectorSliderList[m_index].IncreamentValue(0.01f);
    }

    void DecreamentAudio()
    {
        m_selectorSliderList[m_index].DecreamentValue(0.01f);
    }

    void Update()
    {
        if (Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0)
        {
            m_selectorSliderList[m_index].UnSelect();
        }
        
        if (TheInput.GetAxis("HJoyLeft") != 0 || TheInput.GetAxis("VJoyLeft") != 0)
        {
            m_selectorSliderList[m_index].Select();
        }

        if (TheInput.VerticalMotionInUI() < 0)
        {
            Increment();               
        }
        if (TheInput.VerticalMotionInUI() > 0)
        {
            Decrement();
        }

        if (TheInput.HorizontalMotionInUI() < 0)
        {
            m_timerDelay -= Time.unscaledDeltaTime;
            if (m_timerDelay <= 0f)
            {   
                m_timerDelay = m_repeatDelay;
                DecreamentAudio();
            }
        }
        else if (TheInput.HorizontalMotionInUI() > 0)
        {   
            m_timerDelay -= Time.unscaledDeltaTime;
            if (m_timerDelay <= 0f)
            {   
                m_timerDelay = m_repeatDelay;
                IncreamentAudio();
            }
        }
        else
        {
            // Releasing the input resets the countdown, so the next press steps immediately;
            // holding keeps stepping every m_repeatDelay seconds of unscaled time.
            m_timerDelay = 0f;
        }
    }
}
