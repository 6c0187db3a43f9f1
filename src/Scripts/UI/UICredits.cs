/*
 * Credits panel that, on cancel input, reactivates the menu panel and deactivates itself.
 */
using Interlude;
using UnityEngine;
using UnityEngine.EventSystems;

public class UICredits : MonoBehaviour
{
    [Header("Panel")]
    [SerializeField] GameObject m_menuPanel;

    private void Update()
    {
        if (TheInput.CancelDown())
        {
            m_menuPanel.SetActive(true);
            gameObject.SetActive(false);
        }
    }
}
