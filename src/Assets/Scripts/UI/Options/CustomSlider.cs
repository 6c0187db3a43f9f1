/*
 * Option row wrapping a UI Slider with a title, a separate text label and a highlight image; the
 * step methods change the slider's value directly.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CustomSlider : MonoBehaviour
{
    [Header("Reference")]
    [SerializeField]
    private TextMeshProUGUI m_titleText = null;                
    [SerializeField]
    private TextMeshProUGUI m_currentPercent = null;
    [SerializeField]
    private Slider m_slider = null;

    [SerializeField]
    private Image m_image = null;

    [SerializeField]
    private Sprite m_unselectSprite = null;

    [SerializeField]
    private Sprite m_selectSprite = null;

    public void SetTitle(string title)
    {
        m_titleText.text = title;
    }

    public string GetTitle()
    {
        return m_titleText.text;
    }

    public void SetText(string text)
    {
        // Only sets the label; the slider's value is not touched, so callers keep the two in step.
        m_currentPercent.text = text;
    }

    public void SetValue(float value)
    {
        m_slider.value = value;
    }

    public float GetValue()
    {
        return m_slider.value;
    }

    public void IncreamentValue(float value)
    {
        // The Slider clamps to its own min and max, so repeated steps stop at the ends.
        m_slider.value += value;
    }

    public void DecreamentValue(float value)
    {
        m_slider.value -= value;
    }

    public void InvokeValueChanged()
    {
        // Listeners receive float.MinValue rather than the slider's value, so they must read the
        // value themselves.
        m_slider.onValueChanged.Invoke(float.MinValue);
    }

    public void Select()
    {
        m_image.sprite = m_selectSprite;
    }

    public void UnSelect()
    {
        m_image.sprite = m_unselectSprite;
    }
}
