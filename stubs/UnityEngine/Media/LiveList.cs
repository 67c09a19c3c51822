// Plain stand-in for the Unity engine: the live built-in components of one kind (cameras, animators, colliders, bodies).
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class LiveList<T> where T : Component
    {
        private static readonly List<T> s_All = new List<T>();

        static LiveList()
        {
            EngineHooks.Reset += () =>
            {
                lock (s_All)
                {
                    s_All.Clear();
                }
            };
        }

        public static void Add(T item)
        {
            lock (s_All)
            {
                s_All.Add(item);
            }
        }

        // Components of active, non-dormant objects, in creation order.
        public static List<T> Active()
        {
            List<T> result = new List<T>();
            lock (s_All)
            {
                s_All.RemoveAll(c => c.IsDestroyed);
                foreach (T c in s_All)
                {
                    GameObject go = c.gameObject;
                    if ((object)go != null && !go.IsDormant && go.activeInHierarchy)
                    {
                        result.Add(c);
                    }
                }
            }
            return result;
        }
    }
}
