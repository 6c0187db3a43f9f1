/*
 * On start, hands the assigned clip to TheSounds.PlayMusic and skips this when no clip is set.
 */
using UnityEngine;

public class MusicPlayer : MonoBehaviour
{
    [SerializeField]
    AudioClip m_music;

    void Start()
    {
        if (m_music != null)
        {
            TheSounds.PlayMusic(m_music);
        }
    }

    void Update()
    {

    }
}
