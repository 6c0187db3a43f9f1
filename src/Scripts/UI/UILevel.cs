/*
 * Level-select panel that builds one button per LevelButton entry at Start. Each button is placed
 * either at its manual position or on a three-column grid, gets its sprite, highlight sprite and
 * label, and on click fades in and loads the level named by its label. Each frame, moving the
 * mouse clears the UI selection, and moving the left stick with nothing selected restores
 * m_lastSelected. Cancel returns to the previous panel.
 */
using System.Collections.Generic;
using Interlude;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UILevel : MonoBehaviour
{
    [Header("Panel")]
    [SerializeField] GameObject m_previousPanel;

    [Header("Data")]
    [SerializeField] GameObject m_parentPanel;
    [SerializeField] GameObject m_levelButtonPrefab;
    [SerializeField] Vector3 m_firstPosition;
    [SerializeField] Vector3 m_decalVector;

    [SerializeField] List<LevelButton> m_levelButtonList = new List<LevelButton>();
    List<GameObject> m_buttonList = new List<GameObject>();

    private GameObject m_lastSelected;

    void LoadLevel(string name)
    {
        StartCoroutine(TheScreenEffect.PlayAfterFadeIn(name));
    }

    void Start()
    {
        for (int i = 0; i < m_levelButtonList.Count; ++i)
        {
            GameObject button = Instantiate(m_levelButtonPrefab, m_parentPanel.transform);

            Vector3 pos = new Vector3();
            if (m_levelButtonList[i].m_useManualPos)
                pos = m_levelButtonList[i].m_pos;
            else
                pos = m_firstPosition + new Vector3(m_decalVector.x * (i % 3), m_decalVector.y * (i / 3), 0); //x is in fact y
            
            button.GetComponent<RectTransform>().anchoredPosition = pos;

            Image buttonimage = button.gameObject.GetComponent<Image>();
            buttonimage.sprite = m_levelButtonList[i].m_sourceImage;
            // Sizes the button to its sprite's pixel dimensions.
            buttonimage.SetNativeSize();

            Button buttonButton = button.gameObject.GetComponent<Button>();
            // spriteState is a struct, so it is copied, edited and assigned back.
            SpriteState ss = buttonButton.spriteState;
            ss.highlightedSprite = m_levelButtonList[i].m_highlighted;
            buttonButton.spriteState = ss;

            TextMeshProUGUI buttonText = button.GetComponentInChildren<TextMeshProUGUI>();
            buttonText.text = m_levelButtonList[i].m_name;

            /* Create listerner */
            string name = m_levelButtonList[i].m_name;
            buttonButton.onClick.AddListener(delegate { LoadLevel(name); });

            /* Add to the buttonlist */
            m_buttonList.Add(button);
        }
        // Needs at least one entry, since index 0 of an empty list throws
        // ArgumentOutOfRangeException.
        m_lastSelected = m_buttonList[0];
    }

    void Update()
    {
        /* Mouse Animation */
        if (Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0)
        {
            // Mouse movement drops the keyboard/gamepad selection so that hover highlighting takes
            // over.
            EventSystem.current.SetSelectedGameObject(null);

        }
        if (EventSystem.current.currentSelectedGameObject == null)
        {
            if (TheInput.GetAxis("HJoyLeft") != 0 || TheInput.GetAxis("VJoyLeft") != 0)
            {
                // Stick input with nothing selected restores focus so that gamepad navigation can
                // resume.
                EventSystem.current.SetSelectedGameObject(m_lastSelected);
            }
        }

        /* Previous */
        if (TheInput.CancelDown())
        {
            /* To Undo the bug of EventSystem.current.currentSelectedGameObject */
            EventSystem.current.SetSelectedGameObject(null);

            m_previousPanel.SetActive(true);
            gameObject.SetActive(false);
        }
    }
}
