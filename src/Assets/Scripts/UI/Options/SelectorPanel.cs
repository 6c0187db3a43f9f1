/*
 * Shows a wrapping carousel of three labels, previous, current and next, around an index into
 * m_data, with next and previous buttons that can be fired from code.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SelectorPanel : MonoBehaviour
{   
    [Header("Reference")]
    [SerializeField]
    private TextMeshProUGUI m_previous = null;
    [SerializeField]
    private TextMeshProUGUI m_current = null;
    [SerializeField]
    private TextMeshProUGUI m_next = null;
    [SerializeField]
    private Button m_nextButton = null;
    [SerializeField]
    private Button m_previousButton = null;

    [Header("Data")]

    [SerializeField]
    private List<string> m_data = new List<string>();



    /// <summary>
    /// With m_data [A, B, C], 0 shows C|A|B, 1 shows A|B|C and 2 shows B|C|A; m_data needs at least
    /// two entries.
    /// </summary>
    public void SetCurrent(int value)
    {
        if (value == 0)
        {
            m_previous.text = m_data[m_data.Count-1];
            m_current.text = m_data[value];
            m_next.text = m_data[value+1];
        }
        else if (value == (m_data.Count-1))
        {
            m_previous.text = m_data[value-1];
            m_current.text = m_data[value];
            m_next.text = m_data[0];
        }
        else
        {
            m_previous.text = m_data[value-1];
            m_current.text = m_data[value];
            m_next.text = m_data[value+1];
        }
    }

    public void InvokeNextButton()
    {
        m_nextButton.onClick.Invoke();
    }

    public void InvokePreviousButton()
    {
        m_previousButton.onClick.Invoke();
    }

    private void Awake()
    {
        // Starts on index 0, so the previous label shows the last entry.
        m_previous.text = m_data[m_data.Count-1];
        m_current.text = m_data[0];
        m_next.text = m_data[1];
    }
}
