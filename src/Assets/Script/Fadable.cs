/*
 * Fades a sprite's alpha linearly from full to zero over a set time: Begin starts a countdown,
 * Update lowers it each frame and rewrites the alpha, and End stops the fade and records that a
 * fade has happened.
 */
using UnityEngine;

public class Fadable : MonoBehaviour
{
    [SerializeField] SpriteRenderer s_spr;
    [SerializeField] private float m_fadeTime = .5f;
    float m_time;
    bool m_isFading;
    bool m_hasFadedOnce;
    public float FadeTime { get { return m_fadeTime; }
                            set { m_fadeTime = value; if (m_fadeTime < 0) m_fadeTime = 0; } }
    public bool IsFading { get { return m_isFading; } }
    public bool HasFadedOnce { get { return m_hasFadedOnce; } }

    void Awake()
    {}

    void Start()
    {}

    void Update()
    {
        if (IsFading)
        {
            m_time -= Time.deltaTime;
            UpdateAlpha();

            if (m_time <= 0)
                End();
        }
    }

    void UpdateAlpha()
    {
        var color = s_spr.color;
        // Alpha is the share of the fade time still left: with the default 0.5 s, 0.25 s remaining
        // gives alpha 0.5.
        color.a   = m_time / FadeTime;
        s_spr.color = color;
    }

    public void Begin()
    {
        m_isFading = true;
        m_time     = m_fadeTime;
    }

    public void End()
    {
        m_isFading     = false;
        m_hasFadedOnce = true;
        m_time = -1f;
    }

}
