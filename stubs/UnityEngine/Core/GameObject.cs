// Stand-in for UnityEngine.GameObject (Unity engine), plain, for running the game without Unity.
// A new GameObject is a root of the scene. Its Transform becomes a RectTransform when a UI component
// (see Engine.NeedsRectTransform) or a RectTransform is added.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
        [NonSerialized] internal Transform m_Transform;
        [NonSerialized] internal bool m_ActiveSelf = true;
        [NonSerialized] internal string m_Tag = "Untagged";
        [NonSerialized] internal bool m_KeepOnLoad;
        // An asset (a prefab loaded by Resources): outside the scene, it never runs; its clones do.
        [NonSerialized] internal bool m_IsAsset;

        public int layer;

        public GameObject()
            : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            Build(name, false);
            Engine.AddRoot(this);
        }

        public GameObject(string name, params Type[] components)
            : this(name)
        {
            foreach (Type t in components)
                AddComponent(t);
        }

        // For Instantiate: a detached object that is not yet in the scene.
        internal GameObject(string name, bool rect)
        {
            Build(name, rect);
        }

        private void Build(string name, bool rect)
        {
            m_Name = name;
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!m_ActiveSelf || m_Destroyed)
                    return false;
                Transform p = m_Transform.m_Parent;
                return (object)p == null ? !m_IsAsset : p.m_GameObject.activeInHierarchy;
            }
        }

        public string tag
        {
            get { return m_Tag; }
            set { m_Tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return m_Tag == tag;
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed)
                return;
            m_ActiveSelf = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return Engine.AddComponent(this, componentType);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T && !c.m_Destroyed)
                    return (T)(object)c;
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                    return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in m_Components)
            {
                if (c is T && !c.m_Destroyed)
                    found.Add((T)(object)c);
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        // Depth first: this object, then its children in order; inactive ones only if asked.
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return default(T);
            T own = GetComponent<T>();
            if (own != null)
                return own;
            foreach (Transform child in m_Transform.m_Children)
            {
                T found = child.m_GameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null)
                    return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            CollectInChildren(found, includeInactive);
            return found.ToArray();
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> found = new List<Component>();
            foreach (Component c in GetComponentsInChildren<Component>(includeInactive))
            {
                if (type.IsInstanceOfType(c))
                    found.Add(c);
            }
            return found.ToArray();
        }

        private void CollectInChildren<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return;
            found.AddRange(GetComponents<T>());
            foreach (Transform child in m_Transform.m_Children)
                child.m_GameObject.CollectInChildren(found, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
            {
                if (!t.m_GameObject.activeInHierarchy)
                    continue;
                T found = t.m_GameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        // The first active GameObject with that tag, searching the scene in hierarchy order.
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject root in Engine.Roots())
            {
                GameObject found = FindTagged(root, tag);
                if ((object)found != null)
                    return found;
            }
            return null;
        }

        private static GameObject FindTagged(GameObject go, string tag)
        {
            if (!go.activeInHierarchy)
                return null;
            if (go.m_Tag == tag)
                return go;
            foreach (Transform child in go.m_Transform.m_Children)
            {
                GameObject found = FindTagged(child.m_GameObject, tag);
                if ((object)found != null)
                    return found;
            }
            return null;
        }

        // Calls the method of that name on every component of this object (one argument, or none).
        public void SendMessage(string methodName, object value)
        {
            if (!Engine.SendMessage(this, methodName, value))
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null);
        }
    }
}
