/*
 * Main menu panel with public handlers that start the configured scene after a fade, open the
 * options, level or credits panel by activating it and deactivating this one, or quit. Each frame,
 * mouse movement clears the UI selection, and left-stick input with nothing selected restores
 * m_firstSelected.
 */
using Interlude;
using UnityEngine;
using UnityEngine.EventSystems;

public class UIMenu : MonoBehaviour
{
    [Header("Panel")]
    [SerializeField] GameObject m_optionPanel;
    [SerializeField] GameObject m_levelPanel;
    [SerializeField] GameObject m_creditsPanel;

    [Header("Data")]
    [SerializeField] GameObject m_firstSelected;
    [SerializeField] string m_sceneToLauch;

    public void Play()
    {
        StartCoroutine(TheScreenEffect.PlayAfterFadeIn(m_sceneToLauch));
    }

    public void Options()
    {
        m_optionPanel.SetActive(true);
        gameObject.SetActive(false);
    }

    public void Level()
    {
        // Clears the selection before switching, so the level panel starts with nothing selected.
        EventSystem.current.SetSelectedGameObject(null);
        m_levelPanel.SetActive(true);
        gameObject.SetActive(false);
    }

    public void Credits()
    {
        m_creditsPanel.SetActive(true);
        gameObject.SetActive(false);
    }

    public void Quit()
    {
        Application.Quit();
    }

    void Start()
    {
        // Activates the options panel when the menu starts.
        m_optionPanel.SetActive(true);
    }

    private void Update()
    {
        /* Mouse Animation */
        if (Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0)
        {
            EventSystem.current.SetSelectedGameObject(null);

        }
        if (EventSystem.current.currentSelectedGameObject == null)
        {
            if(TheInput.GetAxis("HJoyLeft") != 0 || TheInput.GetAxis("VJoyLeft") != 0)
            {
                EventSystem.current.SetSelectedGameObject(m_firstSelected);
            }
        }
    }
}
