// Stand-in for Unity's audio: silent clips with a length, sources that play them in time, and a mixer of group paths
// and exposed parameters. Each Play prints one line.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Audio;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }
        /// <summary>
        /// Channels and stream are ignored, and the clip holds no samples, only a name and a length
        /// in seconds (22050 samples at 44100 gives 0.5); Unity's clip also holds its sample data.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public AudioMixerGroup outputAudioMixerGroup;
        float m_volume = 1f;
        /// <summary>Kept within 0..1.</summary>
        public float volume { get { return m_volume; } set { m_volume = Mathf.Clamp01(value); } }
        public bool loop;
        public bool spatialize;
        public float spatialBlend;
        public AudioRolloffMode rolloffMode;
        public float time;
        bool m_playing;

        public bool isPlaying => m_playing && !m_destroyed;

        public void Play()
        {
            time = 0f;
            m_playing = clip != null;
            Engine.Print($"Play {clip?.name ?? "(no clip)"} on {outputAudioMixerGroup?.path ?? "(no group)"} volume {volume:0.00}");
        }
        public void Stop() { m_playing = false; time = 0f; }
        public void Pause() { m_playing = false; }
        public void UnPause() { m_playing = clip != null; }

        internal static void Advance(float dt)
        {
            foreach (AudioSource s in Engine.LiveComponents().OfType<AudioSource>())
            {
                if (!s.m_playing) continue;
                s.time += dt;
                if (s.time >= s.clip.length)
                {
                    if (s.loop) s.time -= s.clip.length;
                    else s.m_playing = false;
                }
            }
        }

        public override string ToString() =>
            $"AudioSource clip={clip?.name} group={outputAudioMixerGroup?.path} volume={volume:0.00} loop={loop} playing={isPlaying}";
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; internal set; }
        public string path { get; internal set; }
    }

    /// <summary>Made by the host: group paths ("Master", "Master/Music", ...) and exposed float parameters.</summary>
    public class AudioMixer : Object
    {
        readonly List<AudioMixerGroup> m_groups = new List<AudioMixerGroup>();
        readonly Dictionary<string, float> m_parameters = new Dictionary<string, float>();

        /// <summary>
        /// Unity gives AudioMixer no public constructor, since mixers are editor assets; here the
        /// host lists the group paths and adds parameters with Expose.
        /// </summary>
        public AudioMixer(string name, params string[] groupPaths)
        {
            this.name = name;
            foreach (string p in groupPaths)
                m_groups.Add(new AudioMixerGroup { name = p.Split('/').Last(), path = p, audioMixer = this });
        }

        public void Expose(string parameter, float value) { m_parameters[parameter] = value; }

        /// <summary>The group at that path first, then the groups under it.</summary>
        public AudioMixerGroup[] FindMatchingGroups(string subPath) =>
            m_groups.Where(g => g.path == subPath).Concat(m_groups.Where(g => g.path.StartsWith(subPath + "/"))).ToArray();

        public bool SetFloat(string name, float value)
        {
            if (!m_parameters.ContainsKey(name)) return false;
            m_parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => m_parameters.TryGetValue(name, out value);
    }
}
