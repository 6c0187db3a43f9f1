/*
 * Keyboard and gamepad control for graphics options built from CustomButton rows: vertical input
 * moves a wrapping highlight, and a fresh horizontal press fires the highlighted row's previous or
 * next button, one step per press.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GraphicSubPanel : MonoBehaviour
{   
    private int m_index = 0;

    [SerializeField]
    private List<CustomButton> m_selectorButtonList = new List<CustomButton>();

    public CustomButton GetGraphicButton(string name)
    {
        foreach (var button in m_selectorButtonList)
        {
            if (button.GetTitle() == name)
            {
                return button;
            }
        }
        return null;
    }

    /// <summary>
    /// Row 0 shows the screen mode and row 1 the quality level; the titles set here are the names
    /// GetGraphicButton matches, and the list needs at least two rows.
    /// </summary>
    public void InitGraphics(GraphicSetting setting)
    {
        m_selectorButtonList[0].SetCurrent( setting.GetFullScreenMode().ToString() );
        m_selectorButtonList[0].SetTitle("ScreenMode");
        m_selectorButtonList[1].SetCurrent( setting.GetQualityLevel().ToString() );
        m_selectorButtonList[1].SetTitle("Quality");
    }

    void Increment()
    {
        m_selectorButtonList[m_index].UnSelect();
        ++m_index;
        m_index %= m_selectorButtonList.Count;
        m_selectorButtonList[m_index].Select();
    }

    void Decrement()
    {
        m_selectorButtonList[m_index].UnSelect();
        --m_index;
        if (m_index < 0)
        {
            m_index = m_selectorButtonList.Count + m_index;
        }
        m_selectorButtonList[m_index].Select();
    }

    void Update()
    {   
        if (Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0)
        {
            // Mouse movement hides the highlight and left-stick movement shows it again on the
            // same row.
            m_selectorButtonList[m_index].UnSelect();
        }
        
        if (TheInput.GetAxis("HJoyLeft") != 0 || TheInput.GetAxis("VJoyLeft") != 0)
        {
            m_selectorButtonList[m_index].Select();
        }

        if (TheInput.VerticalMotionInUI() < 0)
        {
            Increment();               
        }
        if (TheInput.VerticalMotionInUI() > 0)
        {
            Decrement();
        }

        // Uses the Down variant, so holding the input does not repeat, unlike the slider panels.
        if (TheInput.HorizontalMotionDownInUI() < 0)
        {
            m_selectorButtonList[m_index].InvokePreviousButton();
        }
        if (TheInput.HorizontalMotionDownInUI() > 0)
        {
            m_selectorButtonList[m_index].InvokeNextButton();
        }
    }
}
