// Plain stand-in for the Unity engine: GameObject with its ordered components, activation and lookups.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_Dormant;
        internal bool m_Persistent;
        private string m_Tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            Init(name, typeof(Transform));
        }

        public GameObject(string name, params Type[] components)
        {
            Init(name, Array.IndexOf(components, typeof(RectTransform)) >= 0 ? typeof(RectTransform) : typeof(Transform));
            foreach (Type t in components)
            {
                if (!typeof(Transform).IsAssignableFrom(t))
                {
                    AddComponent(t);
                }
            }
        }

        internal GameObject(string name, Type transformType, bool dormant)
        {
            m_Name = name;
            m_Dormant = dormant;
            m_Transform = (Transform)Attach(transformType);
        }

        private void Init(string name, Type transformType)
        {
            m_Name = name;
            m_Dormant = Loop.PrefabDepth > 0;
            m_Transform = (Transform)Attach(transformType);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }

        /// <summary>
        /// Any string is taken as a tag here, and null becomes "Untagged"; Unity throws for a tag
        /// that is not defined in its tag manager.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value ?? "Untagged"; } }

        public bool activeSelf { get { return m_ActiveSelf; } }

        internal bool ActiveInTree
        {
            get
            {
                return m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.ActiveInTree);
            }
        }

        public bool activeInHierarchy { get { return !IsDestroyed && ActiveInTree && !IsDormant; } }

        internal bool IsDormant
        {
            get
            {
                Transform root = m_Transform.root;
                return root.m_GameObject.m_Dormant;
            }
        }

        public void SetActive(bool value)
        {
            // A destroyed object is ignored silently here, while Unity throws a
            // MissingReferenceException when a destroyed GameObject is used.
            if (value == m_ActiveSelf || IsDestroyed)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            Loop.ActiveChanged(this, was);
        }

        internal Component Attach(Type type)
        {
            GameObject previous = Component.s_Constructing;
            Component.s_Constructing = this;
            try
            {
                Component c = (Component)Activator.CreateInstance(type, true);
                c.m_GameObject = this;
                m_Components.Add(c);
                return c;
            }
            finally
            {
                Component.s_Constructing = previous;
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            // Only the first type of each RequireComponent attribute is added here, while Unity
            // adds all of the types the attribute names.
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(rc.m_Type0) == null)
                {
                    AddComponent(rc.m_Type0);
                }
            }
            if (componentType == typeof(Transform))
            {
                return m_Transform;
            }
            if (componentType == typeof(RectTransform))
            {
                if (!(m_Transform is RectTransform))
                {
                    m_Transform.ReplaceWith((RectTransform)Attach(componentType));
                }
                return m_Transform;
            }
            Component c = Attach(componentType);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                Loop.Awaken(mb);
            }
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in m_Components)
            {
                if (c is T)
                {
                    found.Add((T)(object)c);
                }
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            Collect(found, includeInactive, true);
            return found.Count > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            Collect(found, includeInactive, false);
            return found.ToArray();
        }

        private bool Collect<T>(List<T> found, bool includeInactive, bool first)
        {
            if (!includeInactive && !ActiveInTree)
            {
                return false;
            }
            foreach (Component c in m_Components)
            {
                if (c is T)
                {
                    found.Add((T)(object)c);
                    if (first)
                    {
                        return true;
                    }
                }
            }
            foreach (Transform child in m_Transform.m_Children)
            {
                if (child.m_GameObject.Collect(found, includeInactive, first) && first)
                {
                    return true;
                }
            }
            return false;
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in AllLive<GameObject>())
            {
                // Only whole names match here, while Unity also reads a name that contains '/' as
                // a path through the hierarchy.
                if (go.m_Name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in AllLive<GameObject>())
            {
                // An undefined tag just finds nothing here, while Unity throws for a tag that is
                // not defined.
                if (go.m_Tag == tag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        internal void DestroyTree()
        {
            if (activeInHierarchy)
            {
                Loop.Deactivate(this);
            }
            SendDestroy();
            if (m_Transform.m_Parent != null)
            {
                m_Transform.m_Parent.m_Children.Remove(m_Transform);
                m_Transform.m_Parent = null;
            }
            MarkDestroyed();
        }

        private void SendDestroy()
        {
            foreach (Component c in m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.m_Awoken && !mb.IsDestroyed)
                {
                    Loop.Send(mb, "OnDestroy");
                }
            }
            foreach (Transform child in m_Transform.m_Children.ToArray())
            {
                child.m_GameObject.SendDestroy();
            }
        }

        private void MarkDestroyed()
        {
            IsDestroyed = true;
            foreach (Component c in m_Components)
            {
                c.IsDestroyed = true;
            }
            foreach (Transform child in m_Transform.m_Children)
            {
                child.m_GameObject.MarkDestroyed();
            }
        }
    }
}
