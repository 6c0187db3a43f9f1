/*
 * Level exit trigger: a collider tagged Player fires the static onTriggerNextLevel event and sets
 * m_loading, and Update then starts a 1.5 s fade and loads m_nextLevelName through
 * TheScenes.LoadMaster once the fade has finished.
 */
using System;
using UnityEngine;

public class LoadNextLevel : MonoBehaviour
{
    [SerializeField] string m_nextLevelName;

    private BoxCollider m_trigger;

    private bool m_loading = false;
    private bool m_faded = false;

    public static Action onTriggerNextLevel;

    void Awake()
    {
        m_trigger = GetComponent<BoxCollider>();
        // The empty handler keeps the static event non-null, so the call in OnTriggerEnter does
        // not throw when nothing else has subscribed.
        onTriggerNextLevel += () => { };
    }

	void Update()
	{
        // m_faded separates the frame that starts the fade from the frames that wait for it to
        // end.
        if (m_loading)
        {
            if (!m_faded)
            {
                TheScreenEffect.FadeIn(ToolBox.screenImg, 1.5f);
                m_faded = true;
            }
            else
			{
                if (!TheScreenEffect.IsFading())
                    TheScenes.LoadMaster(m_nextLevelName);
            }
        }
	}

	void OnTriggerEnter(Collider other)
	{
        if (other.tag == "Player")
        {
            m_loading = true;
            onTriggerNextLevel();
        }
    }
}
