/*
 * Plays one-shot sounds and music by adding AudioSource components to the singleton's GameObject.
 * One-shot sources go into a ring of 16 slots: each new clip takes the next slot and destroys the
 * source already there, and Update frees slots whose sources have stopped. Music uses one separate
 * source that is replaced on each new track. The FadeIn and FadeOut coroutines ramp a source's
 * volume over a given time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class TheSounds : Singleton<TheSounds>
{
    public const int MaxNbSounds = 16;
    int m_nextIndex = 0;
    AudioSource[] m_sources = new AudioSource[MaxNbSounds];
    AudioSource m_music = null;
    TheSounds() : base(CtorArg) { }

    //Ajouter dynamiquemeent des components
    public static AudioSource AddSource(AudioClip clip = null, AudioMixerGroup mixerGroup = null)
    {
        AudioSource _source = goSingle.AddComponent<AudioSource>();
        _source.clip = clip;
        _source.outputAudioMixerGroup = mixerGroup;
        return _source;
    }
    public static AudioSource AddSource(AudioClip clip = null, string mixeGroupPath = "")
    {
        return AddSource(clip, TheAudioMixer.FindGroup(mixeGroupPath));
    }
    public static void PlayClip(AudioClip clip, AudioMixerGroup group, float volume = 1.0f)
    {
        AudioSource _source = AddSource(clip, group);
        // The source enters the ring before it plays, so when all 16 slots are busy the oldest
        // managed sound is cut off.
        ManageSource(_source);
        _source.volume = volume;
        _source.Play();
    }
    public static void PlayClip(AudioClip clip, string mixeGroupPath = "", float volume = 1.0f)
    {
        PlayClip(clip, TheAudioMixer.FindGroup(mixeGroupPath), volume);
    }
    public static System.Collections.IEnumerator FadeOut(AudioSource source, float fadeTime)
    {
        float startVolume = source.volume;
        while (source.volume > 0.0f)
        {
            // Each frame lowers the volume by a share of the starting volume: from 0.8 over 2 s at
            // 60 fps, each step is about 0.0067, so the fade ends near 2 s.
            source.volume -= startVolume * Time.deltaTime / fadeTime;
            yield return null;
        }
        source.Stop();
        // Restores the starting level after stopping, so a later Play starts at the old volume.
        source.volume = startVolume;
    }
    public static System.Collections.IEnumerator FadeIn(AudioSource source, float fadeTime)
    {
        // Always ramps from 0 to full volume, whatever level the source had before.
        float targetVolume = 1.0f;
        source.volume = 0.0f;
        while (source.volume < 1.0f)
        {
            source.volume += targetVolume * Time.deltaTime / fadeTime;
            yield return null;
        }
        source.volume = 1.0f;
    }
    /// <summary>
    /// Destroys only sources held in the ring; music and sources added directly through AddSource
    /// remain.
    /// </summary>
    public static void ClearManaged()
    {
        for (int i = 0; i < MaxNbSounds; i++)
        {
            DestroyElem(i);
        }
    }
    public static void ClearAll()
    {
        AudioSource[] sources = single.GetComponents<AudioSource>();
        foreach (AudioSource source in sources)
        {
            Destroy(source);
        }
    }
    public static AudioSource AddMusic(AudioClip clip)
    {
        // Only one music source exists at a time; the old one is destroyed even while it plays.
        if (single.m_music != null)
        {
            Destroy(single.m_music);
        }
        single.m_music = AddSource(clip, "Music");
        return single.m_music;
    }

    public static void PlayMusic(AudioClip clip, bool loop = true)
    {
        AudioSource source = AddMusic(clip);
        single.m_music.loop = loop;
        source.Play();
    }

    public static AudioSource music
    {
        get { return single.m_music; }
    }
    override protected void SingletonAwake()
    {
    }

    void Update()
    {
        for (int i = 0; i < MaxNbSounds; ++i)
        {
            if (m_sources[i] != null)
            {
                // A paused source also counts as not playing, so it is destroyed here as well.
                if (!m_sources[i].isPlaying)
                {
                    DestroyElem(i);
                }
            }
        }
    }
    static void ManageSource(AudioSource src)
    {
        // Evicts the slot at the write index first: the 17th clip reuses slot 0 and destroys the
        // first clip's source.
        DestroyElem(single.m_nextIndex);
        single.m_sources[single.m_nextIndex] = src;
        single.m_nextIndex++;
        if (single.m_nextIndex >= MaxNbSounds)
        {
            single.m_nextIndex = 0;
        }
    }
    static void DestroyElem(int _index)
    {
        if (single.m_sources[_index] != null)
        {
            Destroy(single.m_sources[_index]);
            single.m_sources[_index] = null;
        }

    }
}
