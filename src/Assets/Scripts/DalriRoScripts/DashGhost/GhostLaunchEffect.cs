/*
 * Caches the ParticleSystem on the same GameObject during Awake and does nothing more with it.
 */
using UnityEngine;

public class GhostLaunchEffect : MonoBehaviour
{
    ParticleSystem m_ps;
    void Awake()
    {
        m_ps = GetComponent<ParticleSystem>();
    }
}
