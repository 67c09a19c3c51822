// Plain stand-in for the Unity engine: Instantiate's deep clone, with serialised-field copy and reference remapping.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const BindingFlags Fields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static Object Instantiate(Object original)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject go = original as GameObject;
            Component comp = original as Component;
            if (go == null && comp == null)
            {
                // Only GameObjects, components and ScriptableObjects can be copied here; any other
                // Object type throws, whereas Unity's Instantiate also copies assets such as
                // materials.
                if (!(original is ScriptableObject))
                {
                    throw new ArgumentException("Can't instantiate " + original.GetType().Name);
                }
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject source = go ?? comp.m_GameObject;
            GameObject clone = CloneTree(source, map);
            foreach (KeyValuePair<object, object> pair in map)
            {
                Behaviour b = pair.Key as Behaviour;
                if (b != null)
                {
                    ((Behaviour)pair.Value).m_Enabled = b.m_Enabled;
                }
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            Transform t = clone.m_Transform;
            t.m_LocalPosition = source.m_Transform.position;
            t.m_LocalRotation = source.m_Transform.rotation;
            t.m_LocalScale = source.m_Transform.m_LocalScale;
            clone.m_Name = source.m_Name + "(Clone)";
            if (clone.activeInHierarchy)
            {
                Loop.Activate(clone);
            }
            return go != null ? clone : (Object)map[comp];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject g = new GameObject(source.m_Name, source.m_Transform.GetType(), false);
            g.m_ActiveSelf = source.m_ActiveSelf;
            g.tag = source.tag;
            map[source] = g;
            map[source.m_Transform] = g.m_Transform;
            g.m_Transform.CopyPose(source.m_Transform);
            RectTransform rt = source.m_Transform as RectTransform;
            if (rt != null)
            {
                ((RectTransform)g.m_Transform).m_SizeDelta = rt.m_SizeDelta;
            }
            foreach (Component c in source.m_Components)
            {
                if (!(c is Transform))
                {
                    map[c] = g.Attach(c.GetType());
                }
            }
            foreach (Transform child in source.m_Transform.m_Children)
            {
                GameObject childClone = CloneTree(child.m_GameObject, map);
                childClone.m_Transform.m_Parent = g.m_Transform;
                g.m_Transform.m_Children.Add(childClone.m_Transform);
            }
            return g;
        }

        private static bool IsEngine(Type t)
        {
            return t.Assembly == typeof(Object).Assembly;
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            CopyFields(source, target, map, 0);
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> map, int depth)
        {
            for (Type t = source.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                && t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                bool engine = IsEngine(t);
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || (!engine && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))))
                    {
                        continue;
                    }
                    object copy;
                    if (CopyValue(f.GetValue(source), map, engine, depth, out copy))
                    {
                        f.SetValue(target, copy);
                    }
                }
            }
        }

        private static bool CopyValue(object value, Dictionary<object, object> map, bool engine, int depth, out object result)
        {
            result = value;
            if (value == null)
            {
                return true;
            }
            Type vt = value.GetType();
            if (value is Object)
            {
                object mapped;
                if (map.TryGetValue(value, out mapped))
                {
                    result = mapped;
                }
                return true;
            }
            // A delegate is copied here as the same reference. Unity's serialisation skips
            // delegates, so a clone there keeps whatever its own construction set.
            if (vt.IsPrimitive || vt.IsEnum || value is string || value is Delegate || depth > 10)
            {
                return true;
            }
            Array array = value as Array;
            if (array != null)
            {
                // Arrays of more than one dimension get a shallow copy here. Unity does not
                // serialise them, so its clone keeps the field as its own construction set it.
                if (array.Rank != 1)
                {
                    result = array.Clone();
                    return true;
                }
                Array copy = Array.CreateInstance(vt.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object item;
                    CopyValue(array.GetValue(i), map, engine, depth + 1, out item);
                    copy.SetValue(item, i);
                }
                result = copy;
                return true;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(vt);
                foreach (object element in (IList)value)
                {
                    object item;
                    CopyValue(element, map, engine, depth + 1, out item);
                    list.Add(item);
                }
                result = list;
                return true;
            }
            bool own = IsEngine(vt) || (!vt.Assembly.Equals(typeof(object).Assembly) && vt.IsDefined(typeof(SerializableAttribute), false));
            if (!own)
            {
                return engine;
            }
            if (vt.IsValueType)
            {
                result = value;
                if (!IsEngine(vt))
                {
                    CopyFields(value, result, map, depth + 1);
                }
                return true;
            }
            try
            {
                result = Activator.CreateInstance(vt, true);
            }
            catch (MissingMethodException)
            {
                result = value;
                return engine;
            }
            CopyFields(value, result, map, depth + 1);
            return true;
        }
    }
}
