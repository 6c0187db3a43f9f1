/*
 * On start, adds an AudioSource that loops the assigned clip through the Ambiant mixer group as
 * fully 3D sound with logarithmic distance falloff.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class AmbiantEmitter : MonoBehaviour
{
    [SerializeField]
    AudioClip m_clip = null;

    AudioSource m_audioSource = null;

    void Start()
    {
        m_audioSource = gameObject.AddComponent<AudioSource>();
        m_audioSource.clip = m_clip;
        m_audioSource.outputAudioMixerGroup = TheAudioMixer.FindGroup("Ambiant");
        m_audioSource.loop = true;
        m_audioSource.spatialize = true;
        m_audioSource.spatialBlend = 1.0f;
        m_audioSource.rolloffMode = AudioRolloffMode.Logarithmic;
        m_audioSource.Play();
    }
}
