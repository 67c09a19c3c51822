// Plain stand-in for the Unity engine: Component, Behaviour, MonoBehaviour and ScriptableObject.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        [ThreadStatic]
        internal static GameObject s_Constructing;

        internal GameObject m_GameObject;

        public Component()
        {
            m_GameObject = s_Constructing;
        }

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.m_Transform; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

        internal virtual string ShownText { get { return null; } }

        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

        /// <summary>
        /// A message that no component handles is dropped silently here, whereas Unity's
        /// SendMessage, which requires a receiver by default, logs an error.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            SendMessageInternal(methodName, value);
        }

        internal bool SendMessageInternal(string method, object arg)
        {
            bool any = false;
            foreach (Component c in m_GameObject.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.IsDestroyed)
                {
                    continue;
                }
                System.Reflection.MethodInfo m = Messages.Find(mb.GetType(), method, arg != null);
                if (m == null)
                {
                    continue;
                }
                any = true;
                IEnumerator routine = Messages.Invoke(mb, m, arg) as IEnumerator;
                if (routine != null)
                {
                    mb.StartCoroutine(routine);
                }
            }
            return any;
        }

        internal virtual void DestroyComponent()
        {
            m_GameObject.m_Components.Remove(this);
            IsDestroyed = true;
        }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb != null)
                {
                    Loop.EnabledChanged(mb);
                }
            }
        }

        public bool isActiveAndEnabled { get { return m_Enabled && !IsDestroyed && m_GameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_OnEnableCalled;
        internal bool m_Started;
        internal bool m_PendingAwake;
        internal Messages m_Messages;
        internal Action m_Update;
        internal Action m_FixedUpdate;
        internal Action m_LateUpdate;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (!m_GameObject.activeInHierarchy || IsDestroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            if (!m_GameObject.activeInHierarchy || IsDestroyed)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            System.Reflection.MethodInfo m = Messages.Find(GetType(), methodName, value != null);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine = Messages.Invoke(this, m, value) as IEnumerator;
            return routine != null ? Coroutines.Start(this, routine) : Coroutines.Finished();
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }

        internal override void DestroyComponent()
        {
            if (m_OnEnableCalled)
            {
                m_OnEnableCalled = false;
                Loop.Send(this, "OnDisable");
            }
            Coroutines.StopAll(this);
            if (m_Awoken)
            {
                Loop.Send(this, "OnDestroy");
            }
            base.DestroyComponent();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            Loop.Send(so, "Awake");
            Loop.Send(so, "OnEnable");
            return so;
        }
    }
}
