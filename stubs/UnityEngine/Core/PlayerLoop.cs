// Plain stand-in for the Unity engine: the player loop, script messages by reflection, deferred destroys and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
    internal sealed class Messages
    {
        private static readonly Dictionary<Type, Messages> s_ByType = new Dictionary<Type, Messages>();
        private static readonly Dictionary<(Type, string, bool), MethodInfo> s_Methods = new Dictionary<(Type, string, bool), MethodInfo>();

        internal MethodInfo Start;
        internal MethodInfo Update;
        internal MethodInfo FixedUpdate;
        internal MethodInfo LateUpdate;

        internal static Messages For(Type type)
        {
            Messages m;
            if (!s_ByType.TryGetValue(type, out m))
            {
                m = new Messages
                {
                    Start = Find(type, "Start", false),
                    Update = Find(type, "Update", false),
                    FixedUpdate = Find(type, "FixedUpdate", false),
                    LateUpdate = Find(type, "LateUpdate", false)
                };
                s_ByType[type] = m;
            }
            return m;
        }

        internal static MethodInfo Find(Type type, string name, bool hasArg)
        {
            MethodInfo found;
            if (s_Methods.TryGetValue((type, name, hasArg), out found))
            {
                return found;
            }
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
            {
                MethodInfo fallback = null;
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    ParameterInfo[] ps = m.GetParameters();
                    int required = 0;
                    foreach (ParameterInfo p in ps)
                    {
                        if (!p.HasDefaultValue)
                        {
                            required++;
                        }
                    }
                    int given = hasArg ? 1 : 0;
                    if (required <= given && given <= ps.Length)
                    {
                        found = m;
                        break;
                    }
                    if (hasArg && ps.Length == 0)
                    {
                        fallback = fallback ?? m;
                    }
                }
                found = found ?? fallback;
                if (found != null)
                {
                    break;
                }
            }
            s_Methods[(type, name, hasArg)] = found;
            return found;
        }

        internal static Action Bind(MonoBehaviour target, MethodInfo m)
        {
            if (m == null)
            {
                return null;
            }
            if (m.ReturnType == typeof(void) && m.GetParameters().Length == 0)
            {
                return (Action)m.CreateDelegate(typeof(Action), target);
            }
            return () => Invoke(target, m, null);
        }

        internal static object Invoke(Object target, MethodInfo m, object arg)
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new object[ps.Length];
            try
            {
                for (int i = 0; i < ps.Length; i++)
                {
                    Type pt = ps[i].ParameterType;
                    if (i == 0 && arg != null)
                    {
                        args[i] = Convert(arg, pt);
                    }
                    else if (ps[i].HasDefaultValue)
                    {
                        args[i] = ps[i].DefaultValue;
                    }
                    else
                    {
                        args[i] = pt.IsValueType ? Activator.CreateInstance(pt) : null;
                    }
                }
                return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        private static object Convert(object arg, Type type)
        {
            if (type.IsInstanceOfType(arg))
            {
                return arg;
            }
            Type t = Nullable.GetUnderlyingType(type) ?? type;
            if (t.IsEnum)
            {
                return Enum.ToObject(t, System.Convert.ToInt64(arg, CultureInfo.InvariantCulture));
            }
            return System.Convert.ChangeType(arg, t, CultureInfo.InvariantCulture);
        }
    }

    internal static class Loop
    {
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> PendingDestroy = new List<Object>();
        private static readonly List<MonoBehaviour> s_PendingAwake = new List<MonoBehaviour>();
        private static readonly List<KeyValuePair<string, AsyncOperation>> s_PendingLoads = new List<KeyValuePair<string, AsyncOperation>>();
        private static readonly List<bool> s_PendingAdditive = new List<bool>();
        internal static int SuspendDepth;
        internal static int PrefabDepth;
        internal static int Phase;
        internal static bool AnyDestroyed;
        internal static string LoadedScene = "";

        internal static void Send(Object target, string message)
        {
            MethodInfo m = Messages.Find(target.GetType(), message, false);
            if (m == null)
            {
                return;
            }
            // Any message whose method returns an IEnumerator is run as a coroutine here, Awake
            // included, while Unity doesn't run Awake as a coroutine.
            IEnumerator routine = Messages.Invoke(target, m, null) as IEnumerator;
            MonoBehaviour mb = target as MonoBehaviour;
            if (routine != null && mb != null)
            {
                mb.StartCoroutine(routine);
            }
        }

        internal static void Awaken(MonoBehaviour b)
        {
            if (SuspendDepth > 0)
            {
                if (!b.m_PendingAwake)
                {
                    b.m_PendingAwake = true;
                    s_PendingAwake.Add(b);
                }
                return;
            }
            if (b.IsDestroyed || !b.m_GameObject.activeInHierarchy)
            {
                return;
            }
            if (!b.m_Awoken)
            {
                b.m_Awoken = true;
                b.m_Messages = Messages.For(b.GetType());
                b.m_Update = Messages.Bind(b, b.m_Messages.Update);
                b.m_FixedUpdate = Messages.Bind(b, b.m_Messages.FixedUpdate);
                b.m_LateUpdate = Messages.Bind(b, b.m_Messages.LateUpdate);
                Behaviours.Add(b);
                Send(b, "Awake");
            }
            if (b.m_Enabled && !b.m_OnEnableCalled && !b.IsDestroyed && b.m_GameObject.activeInHierarchy)
            {
                b.m_OnEnableCalled = true;
                Send(b, "OnEnable");
            }
        }

        internal static void Disable(MonoBehaviour b)
        {
            if (b.m_OnEnableCalled)
            {
                b.m_OnEnableCalled = false;
                Send(b, "OnDisable");
            }
        }

        internal static void EnabledChanged(MonoBehaviour b)
        {
            if (b.m_Enabled)
            {
                if (b.m_Awoken)
                {
                    Awaken(b);
                }
            }
            else
            {
                Disable(b);
            }
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (was && !now)
            {
                Deactivate(go);
            }
            else if (!was && now)
            {
                Activate(go);
            }
        }

        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    Awaken(mb);
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf)
                {
                    Activate(child.m_GameObject);
                }
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    Disable(mb);
                    Coroutines.StopAll(mb);
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf)
                {
                    Deactivate(child.m_GameObject);
                }
            }
        }

        internal static void Suspend()
        {
            SuspendDepth++;
        }

        internal static void Resume()
        {
            if (--SuspendDepth > 0)
            {
                return;
            }
            while (s_PendingAwake.Count > 0)
            {
                MonoBehaviour[] pending = s_PendingAwake.ToArray();
                s_PendingAwake.Clear();
                foreach (MonoBehaviour b in pending)
                {
                    b.m_PendingAwake = false;
                    Awaken(b);
                }
            }
        }

        private static void RunStart(MonoBehaviour b)
        {
            b.m_Started = true;
            if (b.m_Messages.Start == null)
            {
                return;
            }
            IEnumerator routine = Messages.Invoke(b, b.m_Messages.Start, null) as IEnumerator;
            if (routine != null)
            {
                b.StartCoroutine(routine);
            }
        }

        internal static void Frame()
        {
            Time.BeginFrame();
            Phase++;
            int n = Behaviours.Count;
            for (int i = 0; i < n; i++)
            {
                MonoBehaviour b = Behaviours[i];
                if (!b.m_Started && b.isActiveAndEnabled)
                {
                    RunStart(b);
                }
            }
            while (Time.NextFixedStep())
            {
                Phase++;
                n = Behaviours.Count;
                for (int i = 0; i < n; i++)
                {
                    MonoBehaviour b = Behaviours[i];
                    if (b.m_Started && b.m_FixedUpdate != null && b.isActiveAndEnabled)
                    {
                        Hook(b.m_FixedUpdate);
                    }
                }
                Hook(EngineHooks.FixedStep, Time.fixedDeltaTime);
                Coroutines.Resume(Coroutines.Wait.FixedUpdate);
            }
            Time.EndFixedSteps();
            Phase++;
            n = Behaviours.Count;
            for (int i = 0; i < n; i++)
            {
                MonoBehaviour b = Behaviours[i];
                if (!b.isActiveAndEnabled)
                {
                    continue;
                }
                if (!b.m_Started)
                {
                    RunStart(b);
                }
                if (b.m_Update != null && b.isActiveAndEnabled)
                {
                    Hook(b.m_Update);
                }
            }
            Hook(EngineHooks.FrameUpdate);
            Phase++;
            Coroutines.Resume(Coroutines.Wait.Frame);
            Phase++;
            n = Behaviours.Count;
            for (int i = 0; i < n; i++)
            {
                MonoBehaviour b = Behaviours[i];
                if (b.m_Started && b.m_LateUpdate != null && b.isActiveAndEnabled)
                {
                    Hook(b.m_LateUpdate);
                }
            }
            Phase++;
            Coroutines.Resume(Coroutines.Wait.EndOfFrame);
            FlushDestroys();
            LoadPendingScenes();
            Compact();
        }

        internal static void Hook(Action hook)
        {
            try
            {
                if (hook != null)
                {
                    hook();
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private static void Hook(Action<float> hook, float arg)
        {
            try
            {
                if (hook != null)
                {
                    hook(arg);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static void FlushDestroys()
        {
            while (PendingDestroy.Count > 0)
            {
                Object[] pending = PendingDestroy.ToArray();
                PendingDestroy.Clear();
                foreach (Object o in pending)
                {
                    o.DestroyQueued = false;
                    Object.DestroyNow(o);
                }
            }
        }

        private static void Compact()
        {
            if (!AnyDestroyed)
            {
                return;
            }
            AnyDestroyed = false;
            Object.s_Live.RemoveAll(o => o.IsDestroyed);
            Behaviours.RemoveAll(b => b.IsDestroyed);
        }

        internal static AsyncOperation QueueLoad(string name, bool additive)
        {
            if (string.IsNullOrEmpty(name) || !SceneRegistry.Has(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            AsyncOperation op = new AsyncOperation();
            s_PendingLoads.Add(new KeyValuePair<string, AsyncOperation>(name, op));
            s_PendingAdditive.Add(additive);
            return op;
        }

        internal static void FlushPendingLoads()
        {
            LoadPendingScenes();
        }

        private static void LoadPendingScenes()
        {
            if (s_PendingLoads.Count == 0)
            {
                return;
            }
            KeyValuePair<string, AsyncOperation>[] loads = s_PendingLoads.ToArray();
            bool[] additive = s_PendingAdditive.ToArray();
            s_PendingLoads.Clear();
            s_PendingAdditive.Clear();
            for (int i = 0; i < loads.Length; i++)
            {
                LoadNow(loads[i].Key, additive[i]);
                loads[i].Value.m_Done = true;
            }
        }

        internal static void LoadNow(string name, bool additive)
        {
            if (!additive)
            {
                foreach (Object o in Object.s_Live.ToArray())
                {
                    GameObject go = o as GameObject;
                    if (go != null && !go.IsDestroyed && ReferenceEquals(go.m_Transform.m_Parent, null) && !go.m_Persistent && !go.m_Dormant)
                    {
                        Object.DestroyNow(go);
                    }
                }
                FlushDestroys();
                Hook(EngineHooks.SceneUnloaded);
                LoadedScene = name;
            }
            Suspend();
            try
            {
                SceneRegistry.Build(name);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                // Each scene load also writes a "scene" line to the player's output, which Unity
                // does not do.
                HeadlessPlayer.WriteLine("scene " + name);
                Resume();
            }
            Compact();
        }

        internal static void Reset()
        {
            foreach (Object o in Object.s_Live)
            {
                o.IsDestroyed = true;
            }
            Object.s_Live.Clear();
            Behaviours.Clear();
            PendingDestroy.Clear();
            s_PendingAwake.Clear();
            s_PendingLoads.Clear();
            s_PendingAdditive.Clear();
            SuspendDepth = 0;
            PrefabDepth = 0;
            AnyDestroyed = false;
            LoadedScene = "";
            Coroutines.Clear();
        }
    }
}
