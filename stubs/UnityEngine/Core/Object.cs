// Stand-in for UnityEngine.Object (Unity engine), plain, for running the game without Unity.
// A destroyed object compares equal to null. Destroy takes effect at the end of the frame,
// DestroyImmediate at once. Instantiate clones a whole GameObject tree (see Cloner).
using System;

namespace UnityEngine
{
    public class Object
    {
        private static int lastId;

        [NonSerialized] internal string m_Name;
        [NonSerialized] internal bool m_Destroyed;
        [NonSerialized] private int m_Id;

        public Object()
        {
            m_Id = ++lastId;
        }

        // A component shares its GameObject's name, as in Unity.
        public string name
        {
            get
            {
                Component c = this as Component;
                if (c != null && (object)c.m_GameObject != null)
                    return c.m_GameObject.m_Name;
                return m_Name;
            }
            set
            {
                Component c = this as Component;
                if (c != null && (object)c.m_GameObject != null)
                    c.m_GameObject.m_Name = value;
                else
                    m_Name = value;
            }
        }

        // Instantiate of an object that is not a GameObject or component: a plain copy.
        internal Object Copy()
        {
            Object copy = (Object)MemberwiseClone();
            copy.m_Id = ++lastId;
            return copy;
        }

        public int GetInstanceID()
        {
            return m_Id;
        }

        private static bool IsNull(Object o)
        {
            return (object)o == null || o.m_Destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x);
            bool yNull = IsNull(y);
            if (xNull || yNull)
                return xNull && yNull;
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
            if (other != null && !(other is Object))
                return false;
            return this == (Object)other;
        }

        public override int GetHashCode()
        {
            return m_Id;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        // Takes effect at the end of the frame, or t seconds of scaled time later.
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj))
                return;
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj))
                return;
            Engine.DestroyNow(obj);
        }

        // Keeps the root GameObject (of the object or component) across SceneManager.LoadScene.
        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNull(target))
                return;
            GameObject go = target as GameObject;
            if ((object)go == null && target is Component)
                go = ((Component)target).m_GameObject;
            if ((object)go == null)
                return;
            if ((object)go.m_Transform.m_Parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.m_KeepOnLoad = true;
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Clone(original, null);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent);
        }
    }
}
