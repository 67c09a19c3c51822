// Plain stand-in for the Unity engine: Animator (parameters kept; clips given by the scene builders play on the virtual clock and send their animation events).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private sealed class Clip
        {
            public string trigger;
            public float length;
            public (float time, string method, object arg)[] events;
        }

        private Clip[] m_Clips = new Clip[0];
        [NonSerialized]
        private readonly Dictionary<string, int> m_Integers = new Dictionary<string, int>();
        [NonSerialized]
        private readonly List<string> m_Triggers = new List<string>();
        [NonSerialized]
        private Clip m_Playing;
        [NonSerialized]
        private float m_Time;
        [NonSerialized]
        private int m_NextEvent;

        public Animator()
        {
            LiveList<Animator>.Add(this);
            AnimatorDriver.Start();
        }

        // Not Unity API: gives the animator the clip that the trigger starts. Each event calls the
        // named method (with its argument, or none when null) on the object's scripts when the
        // clip's time reaches it, as an animation event does.
        public void AddClip(string trigger, float length, params (float time, string method, object arg)[] events)
        {
            (float time, string method, object arg)[] sorted = ((float time, string method, object arg)[])events.Clone();
            Array.Sort(sorted, (a, b) => a.time.CompareTo(b.time));
            List<Clip> clips = new List<Clip>(m_Clips);
            clips.RemoveAll(c => c.trigger == trigger);
            clips.Add(new Clip { trigger = trigger, length = length, events = sorted });
            m_Clips = clips.ToArray();
        }

        /// <summary>
        /// Unlike Unity, where a trigger only acts through the controller's transitions, here the
        /// name is queued (set again, it moves to the back) until Advance finds a clip added under
        /// that name.
        /// </summary>
        public void SetTrigger(string name)
        {
            m_Triggers.Remove(name);
            m_Triggers.Add(name);
        }

        /// <summary>
        /// The value is stored, but nothing in this stub reads it, so unlike Unity, where integer
        /// parameters can drive a controller's transitions, setting it never starts or stops a
        /// clip.
        /// </summary>
        public void SetInteger(string name, int value)
        {
            m_Integers[name] = value;
        }

        /// <summary>
        /// Stands in for Unity's controller update: each frame at most one queued trigger, the
        /// latest with a clip, restarts that clip from zero, then events whose time has been
        /// reached are sent in order.
        /// </summary>
        internal void Advance(float deltaTime)
        {
            for (int i = m_Triggers.Count - 1; i >= 0; i--)
            {
                Clip clip = Array.Find(m_Clips, c => c.trigger == m_Triggers[i]);
                if (clip != null)
                {
                    m_Triggers.RemoveAt(i);
                    m_Playing = clip;
                    m_Time = 0f;
                    m_NextEvent = 0;
                    break;
                }
            }
            Clip playing = m_Playing;
            if (playing == null)
            {
                return;
            }
            m_Time += deltaTime;
            while (m_NextEvent < playing.events.Length && playing.events[m_NextEvent].time <= m_Time)
            {
                (float time, string method, object arg) e = playing.events[m_NextEvent++];
                if (e.time <= playing.length)
                {
                    SendMessageInternal(e.method, e.arg);
                }
                if (IsDestroyed || m_Playing != playing)
                {
                    return;
                }
            }
            if (m_Time >= playing.length)
            {
                m_Playing = null;
            }
        }
    }

    internal static class AnimatorDriver
    {
        static AnimatorDriver()
        {
            EngineHooks.FrameUpdate += Update;
        }

        public static void Start()
        {
        }

        private static void Update()
        {
            foreach (Animator animator in LiveList<Animator>.Active())
            {
                if (animator.enabled && !animator.IsDestroyed)
                {
                    animator.Advance(Time.deltaTime);
                }
            }
        }
    }
}
