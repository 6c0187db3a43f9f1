/*
 * Switches the controls screen between a controller panel and a keyboard panel, marking the active
 * one's button with the selected sprite. A fresh horizontal press to the right shows the keyboard
 * panel and to the left shows the controller panel; mouse movement clears both highlights until
 * the next switch.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControlSubPanel : MonoBehaviour
{
    [Header("Panel")]
    [SerializeField]
    private GameObject m_controllerPanel = null;
    [SerializeField]
    private GameObject m_keyboardPanel = null;

    [Header("Button")]
    [SerializeField]
    private Image m_controllerButton = null;
    [SerializeField]
    private Image m_keyboardButton = null;
    
    [Header("Sprite")]
    [SerializeField]
    private Sprite m_unselectedSprite = null;
    [SerializeField]
    private Sprite m_selectedSprite = null;

    private bool m_isControllerPanel = true;

    void UpdatePanel()
    {
        m_controllerPanel.SetActive(m_isControllerPanel);
        m_keyboardPanel.SetActive(!m_isControllerPanel);

        m_controllerButton.sprite = m_unselectedSprite;
        m_keyboardButton.sprite = m_unselectedSprite;

        // Sprites follow each panel's activeSelf after the SetActive calls above, so the selected
        // sprite matches the panel just shown.
        if (m_controllerPanel.activeSelf)
        {
            m_controllerButton.sprite = m_selectedSprite;
        }
        if (m_keyboardPanel.activeSelf)
        {
            m_keyboardButton.sprite = m_selectedSprite;
        }
    }

    /// <summary>
    /// Passing true shows the controller panel, false the keyboard panel.
    /// </summary>
    public void SwitchPanel(bool value)
    {
        m_isControllerPanel = value;
        UpdatePanel();
    }

    void Update()
    {
        if (Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0)
        {
            m_controllerButton.sprite = m_unselectedSprite;
            m_keyboardButton.sprite = m_unselectedSprite;
        }

        if (TheInput.HorizontalMotionDownInUI() > 0)
        {
            m_isControllerPanel = false;
            UpdatePanel();
        }
        else if (TheInput.HorizontalMotionDownInUI() < 0)
        {
            m_isControllerPanel = true;
            UpdatePanel();
        }
    }
}
