/*
 * Pause panel that resumes play, opens options or returns to the menu scene. Continue runs the
 * resume as a coroutine that waits for the end of the frame and resets the input axes before
 * clearing the pause flag, restoring time scale and showing the game HUD again. Each frame it
 * handles mouse and left-stick selection the same way as the other menus.
 */
using System.Collections;
using Interlude;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIPause : MonoBehaviour
{
    [Header("Panel")]
    [SerializeField] GameObject m_gamePanel;
    [SerializeField] GameObject m_optionPanel;

    [Header("Data")]
    [SerializeField] GameObject m_firstSelected;


    public void Continue()
    {
        StartCoroutine(LauchContinue());
    }

    IEnumerator LauchContinue()
    {
        // Resetting input after the frame ends clears the press that triggered the resume before
        // gameplay reads input again.
        yield return new WaitForEndOfFrame();
        Input.ResetInputAxes();

        ToolBox.gameIsPaused = false;

        Time.timeScale = 1;
        m_gamePanel.SetActive(true);
        gameObject.SetActive(false);
    }

    public void Option()
    {
        m_optionPanel.SetActive(true);
        gameObject.SetActive(false);
    }

    public void MainMenu()
    {
        // timeScale is global and persists across scene loads, so pause is undone before loading
        // the menu.
        ToolBox.gameIsPaused = false;

        Time.timeScale = 1;
        TheScenes.LoadMaster("Menu");
    }

    void Start()
    {
        // Activates the options panel when the pause panel starts.
        m_optionPanel.SetActive(true);
    }

    void Update()
    {
        if (TheInput.PauseDown())
        {
            // Pressing pause again while paused resumes play.
            Continue();
        }

        /* Mouse Animation */
        if (Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0)
        {
            EventSystem.current.SetSelectedGameObject(null);

        }
        if (EventSystem.current.currentSelectedGameObject == null)
        {
            if (TheInput.GetAxis("HJoyLeft") != 0 || TheInput.GetAxis("VJoyLeft") != 0)
            {
                EventSystem.current.SetSelectedGameObject(m_firstSelected);
            }
        }
    }
}
