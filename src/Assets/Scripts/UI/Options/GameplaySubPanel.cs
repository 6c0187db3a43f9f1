/*
 * Same navigation as the audio options, applied to sensitivity sliders: vertical input moves a
 * wrapping highlight, mouse movement hides it, left-stick movement shows it, and held horizontal
 * input steps the highlighted slider by 0.01 with a repeat delay. InitGameplay copies the camera's
 * mouse and joystick sensitivities into the first two sliders.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GameplaySubPanel : MonoBehaviour
{
    private int m_index = 0;

    [SerializeField]
    private List<CustomSlider> m_selectorSliderList = new List<CustomSlider>();
    
    [SerializeField]
    private float m_repeatDelay = 0.5f;
    
    private float m_timerDelay = 0f;

    public CustomSlider GetSensitivitySlider(string name)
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
        // With 2 sliders, index 1 steps to 2 % 2 = 0.
        m_index %= m_selectorSliderList.Count;
        m_selectorSliderList[m_index].Select();
    }

    void Decrement()
    {
        m_selectorSliderList[m_index].UnSelect();
        --m_index;
        if (m_index < 0)
        {
            // Stepping back from index 0 gives -1, then Count + -1, which is the last slider.
            m_index = m_selectorSliderList.Count + m_index;
        }
        m_selectorSliderList[m_index].Select();
    }

    void IncrementSlider()
    {
        m_selectorSliderList[m_index].IncreamentValue(0.01f);
    }

    void DecrementSlider()
    {
        m_selectorSliderList[m_index].DecreamentValue(0.01f);
    }

    public void InitGameplay()
    {
        // Slider 0 is mouse sensitivity and slider 1 joystick sensitivity, so the list must hold
        // at least two sliders.
        m_selectorSliderList[0].SetValue( CameraFollowBehaviour.m_mouseSensitivity );
        m_selectorSliderList[0].SetText( CameraFollowBehaviour.m_mouseSensitivity.ToString() );
        m_selectorSliderList[1].SetValue( CameraFollowBehaviour.m_joystickSensitivity );
        m_selectorSliderList[1].SetText( CameraFollowBehaviour.m_joystickSensitivity.ToString() );
    }

    void Update()
    {
        if (Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0)
        {
            m_selectorSliderList[m_index].UnSelect();
        }
        
        if (TheInput.GetAxis("HJoyLeft") != 0 || TheInput.GetAxis("VJoyLeft") != 0)
        {
            // Runs after the mouse check, so if the mouse and the stick both move in one frame the
            // highlight ends up shown.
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
            // Unscaled time keeps the repeat working while the time scale is zero; with
            // m_repeatDelay 0.5, a two-second hold gives about five steps of 0.01.
            m_timerDelay -= Time.unscaledDeltaTime;
            if (m_timerDelay <= 0f)
            {   
                m_timerDelay = m_repeatDelay;
                DecrementSlider();
            }
        }
        else if (TheInput.HorizontalMotionInUI() > 0)
        {   
            m_timerDelay -= Time.unscaledDeltaTime;
            if (m_timerDelay <= 0f)
            {   
                m_timerDelay = m_repeatDelay;
                IncrementSlider();
            }
        }
        else
        {
            m_timerDelay = 0f;
        }
    }
}
