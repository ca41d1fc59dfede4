// Stand-in for UnityEngine.Component and UnityEngine.Behaviour (Unity engine), plain, for running the
// game without Unity. Fields marked [NonSerialized] here are engine bookkeeping that Instantiate does
// not copy.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;
        // Engine state: Awake called, OnEnable called (and no OnDisable since), Start called.
        [NonSerialized] internal bool m_Awoken;
        [NonSerialized] internal bool m_Live;
        [NonSerialized] internal bool m_Started;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return (object)m_GameObject == null ? null : m_GameObject.m_Transform; } }

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return m_GameObject.CompareTag(tag);
        }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return m_GameObject.GetComponentsInChildren(type, includeInactive); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool m_Enabled = true;

        // Enabling or disabling on an active object calls OnEnable / OnDisable at once.
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                if ((object)m_GameObject != null && !m_Destroyed)
                    Engine.RefreshComponent(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && (object)m_GameObject != null && m_GameObject.activeInHierarchy; }
        }
    }
}
