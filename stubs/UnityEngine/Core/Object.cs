// Plain stand-in for the Unity engine: Object, the base of engine objects, with Unity's fake null, Instantiate, Destroy and the Find queries.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal static readonly List<Object> s_Live = new List<Object>();

        internal string m_Name = "";
        internal bool IsDestroyed;
        internal bool DestroyQueued;

        public Object()
        {
            s_Live.Add(this);
        }

        public string name
        {
            get
            {
                Component c = this as Component;
                return c != null && !ReferenceEquals(c.m_GameObject, null) ? c.m_GameObject.m_Name : m_Name;
            }
            set
            {
                Component c = this as Component;
                if (c != null && !ReferenceEquals(c.m_GameObject, null))
                {
                    c.m_GameObject.m_Name = value;
                }
                else
                {
                    m_Name = value;
                }
            }
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.IsDestroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x);
            bool yNull = IsNull(y);
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (other != null && ReferenceEquals(o, null))
            {
                return false;
            }
            return this == o;
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Instantiate(original);
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Instantiate(original);
        }

        public static void Destroy(Object obj)
        {
            if (IsNull(obj) || obj.DestroyQueued)
            {
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
                return;
            }
            obj.DestroyQueued = true;
            Loop.PendingDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.IsDestroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            Component c = obj as Component;
            if (go != null)
            {
                go.DestroyTree();
            }
            else if (c != null)
            {
                c.DestroyComponent();
            }
            else
            {
                obj.IsDestroyed = true;
            }
            Loop.AnyDestroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            Component c = target as Component;
            if (go == null && c != null)
            {
                go = c.gameObject;
            }
            if (go != null && go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
            }
            else if (go != null)
            {
                go.m_Persistent = true;
            }
        }

        private static bool Findable(Object o, Type type)
        {
            if (o.IsDestroyed || !type.IsInstanceOfType(o))
            {
                return false;
            }
            GameObject go = o as GameObject;
            Component c = o as Component;
            if (c != null)
            {
                go = c.m_GameObject;
            }
            return go == null ? c == null : go.activeInHierarchy;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            for (int i = 0; i < s_Live.Count; i++)
            {
                if (Findable(s_Live[i], type))
                {
                    return s_Live[i];
                }
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            for (int i = 0; i < s_Live.Count; i++)
            {
                if (Findable(s_Live[i], typeof(T)))
                {
                    found.Add((T)s_Live[i]);
                }
            }
            return found.ToArray();
        }

        internal static IEnumerable<T> AllLive<T>() where T : Object
        {
            List<T> found = new List<T>();
            for (int i = 0; i < s_Live.Count; i++)
            {
                T o = s_Live[i] as T;
                if (ReferenceEquals(o, null) || o.IsDestroyed)
                {
                    continue;
                }
                GameObject go = o as GameObject ?? (o is Component ? ((Component)(Object)o).m_GameObject : null);
                if (go == null || !go.IsDormant)
                {
                    found.Add(o);
                }
            }
            return found;
        }
    }
}
