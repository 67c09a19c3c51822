// Plain stand-in for the Unity engine: AudioSource, AudioClip, AudioListener (nothing is heard; play time runs on the virtual clock).
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        private float m_Length;

        private AudioClip()
        {
        }

        // A blank clip of lengthSamples / frequency seconds.
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.m_Length = frequency > 0 ? lengthSamples / (float)frequency : 0f;
            return clip;
        }

        public float length { get { return m_Length; } }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;
        [NonSerialized]
        private bool m_Playing;
        [NonSerialized]
        private float m_StartedAt;
        [NonSerialized]
        private float m_Time;

        private float Elapsed
        {
            get { return Time.realtimeSinceStartup - m_StartedAt; }
        }

        public bool isPlaying
        {
            get
            {
                if (!m_Playing || clip == null || !isActiveAndEnabled)
                {
                    return false;
                }
                if (!loop && Elapsed >= clip.length)
                {
                    m_Playing = false;
                    m_Time = 0f;
                }
                return m_Playing;
            }
        }

        public float time
        {
            get
            {
                if (!isPlaying)
                {
                    return m_Time;
                }
                float t = Elapsed;
                return loop && clip.length > 0f ? t % clip.length : t;
            }
            set
            {
                if (isPlaying)
                {
                    m_StartedAt = Time.realtimeSinceStartup - value;
                }
                else
                {
                    m_Time = value;
                }
            }
        }

        public void Play()
        {
            m_Playing = true;
            m_StartedAt = Time.realtimeSinceStartup - m_Time;
            m_Time = 0f;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Time = 0f;
        }

        /// <summary>
        /// Both overloads have empty bodies, so unlike Unity nothing plays, and isPlaying and time
        /// are left as they were.
        /// </summary>
        public void PlayOneShot(AudioClip clip)
        {
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }
    }

    public class AudioListener : Behaviour
    {
    }
}
