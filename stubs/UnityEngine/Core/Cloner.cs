// Stand-in for the Unity engine's object cloning behind Object.Instantiate (Unity engine), plain, for
// running the game without Unity. The whole GameObject tree is copied: names (the root gets "(Clone)"),
// active states, tags, layers, sibling order and every component, re-created (its constructor and field
// initializers run) with its fields copied as Unity serializes them. For the game's types: public and
// [SerializeField] instance fields that are not [NonSerialized] or readonly, holding value types,
// strings, UnityEngine.Object references (remapped to the clone when they point inside the tree),
// arrays and List<T> of those (new containers) and [Serializable] classes (deep copies); delegates and
// other types are not copied. For the stand-ins' own types every such instance field is copied,
// whatever its access; engine bookkeeping is marked [NonSerialized]. A UnityEvent field is copied even
// when marked [NonSerialized] (Button keeps its onClick so), as Unity serializes the event: the copy
// holds the persistent calls, their targets remapped, and no runtime listener (a readonly list that
// the copy's constructor makes anew). Awake/OnEnable then run on the clone if it is active.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private const int MaxDepth = 10;
        // The metadata flag that [NonSerialized] sets on a field.
        private const FieldAttributes NotSerialized = (FieldAttributes)0x0080;

        private static readonly Dictionary<Type, List<FieldInfo>> fieldsByType = new Dictionary<Type, List<FieldInfo>>();

        internal static Object Clone(Object original, Transform parent)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject;
            if ((object)source == null && original is Component)
                source = ((Component)original).m_GameObject;
            if ((object)source == null)
                return original.Copy();

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(source, map);
            root.m_Name = source.m_Name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                Component from = pair.Key as Component;
                if ((object)from != null)
                    CopyFields(from, (Component)pair.Value, map);
            }

            Transform src = source.m_Transform;
            Transform rt = root.m_Transform;
            if ((object)parent == null)
            {
                rt.m_LocalPosition = src.position;
                rt.m_LocalRotation = src.rotation;
                Engine.AddRoot(root);
            }
            else
            {
                // Under a parent the original's local values are kept, as in Unity.
                rt.m_Parent = parent;
                parent.m_Children.Add(rt);
            }

            Engine.Adopt(root);
            return original is GameObject ? root : map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.m_Name, source.m_Transform is RectTransform);
            go.m_ActiveSelf = source.m_ActiveSelf;
            go.m_Tag = source.m_Tag;
            go.layer = source.layer;
            map[source] = go;
            map[source.m_Transform] = go.m_Transform;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform || c.m_Destroyed)
                    continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = go;
                if (c is Behaviour)
                    ((Behaviour)copy).m_Enabled = ((Behaviour)c).m_Enabled;
                go.m_Components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.m_Transform.m_Children)
            {
                GameObject copy = CloneTree(child.m_GameObject, map);
                copy.m_Transform.m_Parent = go.m_Transform;
                go.m_Transform.m_Children.Add(copy.m_Transform);
            }
            return go;
        }

        // The fields Unity would serialize for that type, base classes included.
        private static List<FieldInfo> SerializedFields(Type type)
        {
            List<FieldInfo> list;
            if (fieldsByType.TryGetValue(type, out list))
                return list;
            list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool standIn = t.Assembly == typeof(Cloner).Assembly;
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    bool unityEvent = typeof(UnityEvent).IsAssignableFrom(f.FieldType);
                    if (((f.Attributes & NotSerialized) != 0 && !unityEvent) || f.IsInitOnly || f.IsLiteral)
                        continue;
                    if (!standIn && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
                        continue;
                    if (Copyable(f.FieldType))
                        list.Add(f);
                }
            }
            fieldsByType[type] = list;
            return list;
        }

        private static bool Copyable(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t))
                return false;
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEvent).IsAssignableFrom(t))
                return true;
            if (t.IsArray)
                return t.GetArrayRank() == 1 && Copyable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return Copyable(t.GetGenericArguments()[0]);
            return t.IsClass && !t.IsAbstract && t.Assembly != typeof(object).Assembly
                && t.IsDefined(typeof(SerializableAttribute), false);
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            CopyFields(from, to, map, 0);
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
                f.SetValue(to, Copy(f.FieldType, f.GetValue(from), map, depth));
        }

        private static object Copy(Type t, object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || t.IsValueType || t == typeof(string))
                return value;
            Object o = value as Object;
            if ((object)o != null)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            if (t.IsArray)
            {
                Type e = t.GetElementType();
                Array src = (Array)value;
                Array dst = Array.CreateInstance(e, src.Length);
                for (int i = 0; i < src.Length; i++)
                    dst.SetValue(Copy(e, src.GetValue(i), map, depth), i);
                return dst;
            }
            if (value is IList && t.IsGenericType)
            {
                Type e = t.GetGenericArguments()[0];
                IList dst = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                    dst.Add(Copy(e, item, map, depth));
                return dst;
            }
            if (depth >= MaxDepth)
                return null;
            object copy;
            try
            {
                copy = Activator.CreateInstance(value.GetType(), true);
            }
            catch (MissingMethodException)
            {
                copy = RuntimeHelpers.GetUninitializedObject(value.GetType());
            }
            CopyFields(value, copy, map, depth + 1);
            return copy;
        }
    }
}
