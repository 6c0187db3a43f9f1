/*
 * In-game HUD that opens the pause panel on the pause input and shows an interaction prompt. It
 * collects every scene MonoBehaviour implementing IInteractable at Start and again before each
 * master scene change. Each frame it shows the action text of the first interactable that reports
 * itself available, and hides the prompt during cutscenes.
 */
using System.Collections.Generic;
using System.Linq;
using Interlude;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIGame : MonoBehaviour
{
    [Header("Panel")]
    [SerializeField] GameObject m_pausePanel;

    [SerializeField] GameObject m_infoObject;
    [SerializeField] TextMeshProUGUI m_infoTextMesh;
    
    private bool m_active;

    private List<IInteractable> m_interactablesObject = new List<IInteractable>();

    private void Start()
    {
        m_interactablesObject = FindObjectsOfType<MonoBehaviour>().OfType<IInteractable>().ToList();
    }

    void Awake()
    {
        // Subscribed in Awake and removed in OnDestroy, so a destroyed HUD is not called on later
        // scene changes.
        TheScenes.beforeTakeMaster += OnSceneLoaded;
    }

    void OnDestroy()
    {
        TheScenes.beforeTakeMaster -= OnSceneLoaded;
    }
    private void OnSceneLoaded(Scene scene)
    {
        m_interactablesObject = FindObjectsOfType<MonoBehaviour>().OfType<IInteractable>().ToList();
    }


    void Pause()
    {
        if (TheInput.PauseDown())
        {
            ToolBox.gameIsPaused = true;
            // A timeScale of 0 freezes scaled time; the HUD then deactivates itself, so its Update
            // stops until the pause panel reactivates it.
            Time.timeScale = 0;
            m_pausePanel.SetActive(true);
            gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        Pause();

        if (ToolBox.gameIsInCutScene)
        {
            m_infoObject.SetActive(false);
            m_infoTextMesh.gameObject.SetActive(false);
        }
        else
        {
            // The prompt is hidden by default each frame and is shown only for the first available
            // interactable in list order.
            m_infoObject.SetActive(false);
            m_infoTextMesh.gameObject.SetActive(false);
            m_active = false;
            foreach (IInteractable interactable in m_interactablesObject)
            {
                if (interactable.IsInteractable())
                {
                    m_infoObject.SetActive(true);
                    m_infoTextMesh.gameObject.SetActive(true);
                    m_infoTextMesh.text = interactable.GetAction();
                    m_active = true;
                    break;
                }
            }
        }
    }
}
