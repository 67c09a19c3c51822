// Plain stand-in for the Unity engine: coroutines and the instructions they yield.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_Done;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
        internal bool Done;
        internal Coroutines.Wait Kind;
        internal int SetFrame;
        internal int SetPhase;
        internal double Until;
        internal AsyncOperation Operation;
        internal List<Coroutine> Waiters;
    }

    internal static class Coroutines
    {
        internal enum Wait { Frame, Seconds, EndOfFrame, FixedUpdate, Operation, Nested }

        private static readonly List<Coroutine> s_Running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { Owner = owner, Routine = routine };
            s_Running.Add(c);
            Step(c);
            return c;
        }

        internal static Coroutine Finished()
        {
            return new Coroutine { Done = true };
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_Running)
            {
                if (ReferenceEquals(c.Owner, owner))
                {
                    c.Done = true;
                }
            }
        }

        internal static void Clear()
        {
            s_Running.Clear();
        }

        private static void Step(Coroutine c)
        {
            if (c.Done)
            {
                return;
            }
            if (c.Owner.IsDestroyed || !c.Owner.m_GameObject.activeInHierarchy)
            {
                c.Done = true;
                return;
            }
            bool more;
            try
            {
                more = c.Routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (c.Done)
            {
                return;
            }
            if (!more)
            {
                c.Done = true;
                if (c.Waiters != null)
                {
                    foreach (Coroutine w in c.Waiters)
                    {
                        Step(w);
                    }
                }
                return;
            }
            object current = c.Routine.Current;
            c.SetFrame = Time.frameCount;
            c.SetPhase = Loop.Phase;
            c.Kind = Wait.Frame;
            if (current is WaitForSeconds)
            {
                c.Kind = Wait.Seconds;
                c.Until = Time.s_Time + ((WaitForSeconds)current).m_Seconds;
            }
            else if (current is WaitForEndOfFrame)
            {
                c.Kind = Wait.EndOfFrame;
            }
            else if (current is WaitForFixedUpdate)
            {
                c.Kind = Wait.FixedUpdate;
            }
            else if (current is AsyncOperation)
            {
                c.Kind = Wait.Operation;
                c.Operation = (AsyncOperation)current;
            }
            else if (current is Coroutine || current is IEnumerator)
            {
                Coroutine child = current as Coroutine ?? c.Owner.StartCoroutine((IEnumerator)current);
                if (child != null && !child.Done)
                {
                    c.Kind = Wait.Nested;
                    if (child.Waiters == null)
                    {
                        child.Waiters = new List<Coroutine>();
                    }
                    child.Waiters.Add(c);
                }
            }
        }

        internal static void Resume(Wait kind)
        {
            int frame = Time.frameCount;
            int phase = Loop.Phase;
            double now = Time.s_Time;
            Coroutine[] running = s_Running.ToArray();
            foreach (Coroutine c in running)
            {
                if (c.Done)
                {
                    continue;
                }
                bool due;
                switch (c.Kind)
                {
                    case Wait.Frame:
                        due = kind == Wait.Frame && c.SetFrame < frame;
                        break;
                    case Wait.Seconds:
                        due = kind == Wait.Frame && c.SetFrame < frame && now >= c.Until - 1e-6;
                        break;
                    case Wait.Operation:
                        due = kind == Wait.Frame && c.SetFrame < frame && c.Operation.m_Done;
                        break;
                    case Wait.Nested:
                        due = false;
                        break;
                    default:
                        due = c.Kind == kind && c.SetPhase < phase;
                        break;
                }
                if (due)
                {
                    Step(c);
                }
            }
            s_Running.RemoveAll(c => c.Done);
        }
    }
}
