/*
 * Shows a sign object for a given number of seconds: Show resets the timer and activates it, and
 * Update hides it once the delay passes.
 */
using UnityEngine;

public class Sign : MonoBehaviour
{
    float m_time;
    float m_delay;


    void Start()
    {
        Hide();
    }

    void Update()
    {
        m_time += Time.deltaTime;

        if (m_time >= m_delay)
            Hide();
    }

    public void Show(float time)
    {
        m_time  = 0f;
        m_delay = time;
        Activate();
    }

    public void Activate() { gameObject.SetActive(true);  }
    public void Hide()     { gameObject.SetActive(false); m_time = 0f; m_delay = 0f;}
}
