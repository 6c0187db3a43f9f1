/*
 * Option row with a title, a current-value label, next and previous buttons, and a highlight image
 * whose sprite Select and UnSelect swap.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CustomButton : MonoBehaviour
{
    [Header("Reference")]
    [SerializeField]
    private TextMeshProUGUI m_titleText = null;
    
    [SerializeField]
    private TextMeshProUGUI m_currentText = null;
    
    [SerializeField]
    private Button m_nextButton = null;
    
    [SerializeField]
    private Button m_previousButton = null;


    [SerializeField]
    private Image m_image = null;

    [SerializeField]
    private Sprite m_unselectSprite = null;
    [SerializeField]
    private Sprite m_selectSprite = null;


    public void SetCurrent(string name)
    {
        m_currentText.text = name;
    }

    public void SetTitle(string name)
    {
        m_titleText.text = name;
    }

    /// <summary>
    /// The title text doubles as the key that lookups such as GraphicSubPanel.GetGraphicButton
    /// match against.
    /// </summary>
    public string GetTitle()
    {
        return m_titleText.text;
    }

    public void Select()
    {
        m_image.sprite = m_selectSprite;
    }

    public void UnSelect()
    {
        m_image.sprite = m_unselectSprite;
    }

    public void InvokeNextButton()
    {
        // Fires the next button's click listeners as if it were clicked, letting keyboard or
        // gamepad input reuse them.
        m_nextButton.onClick.Invoke();
    }

    public void InvokePreviousButton()
    {
        m_previousButton.onClick.Invoke();
    }
}
