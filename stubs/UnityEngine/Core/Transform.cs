// Stand-in for UnityEngine.Transform (Unity engine), plain, for running the game without Unity.
// Local position, rotation and scale; world values follow the parents (no shear). Children keep their
// sibling order; for root objects the order is the scene's.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform m_Parent;
        [NonSerialized] internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;

        internal Transform()
        {
        }

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_LocalRotation.eulerAngles; }
            set { m_LocalRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return (object)m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = (object)m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return (object)m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = (object)m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return (object)m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
        }

        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 p = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, position);
            return (object)m_Parent == null ? p : m_Parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 p = (object)m_Parent == null ? position : m_Parent.InverseTransformPoint(position);
            p = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
            return new Vector3(Divide(p.x, m_LocalScale.x), Divide(p.y, m_LocalScale.y), Divide(p.z, m_LocalScale.z));
        }

        private static float Divide(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        // worldPositionStays keeps the world position, rotation and scale; false keeps the local ones.
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if ((object)parent == (object)m_Parent || m_Destroyed)
                return;
            for (Transform t = parent; (object)t != null; t = t.m_Parent)
            {
                if ((object)t == this)
                    return;
            }
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            if ((object)m_Parent != null)
                m_Parent.m_Children.Remove(this);
            else
                Engine.RemoveRoot(m_GameObject);
            m_Parent = parent;
            if ((object)parent != null)
                parent.m_Children.Add(this);
            else
                Engine.AddRoot(m_GameObject);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = (object)parent == null ? Vector3.one : parent.lossyScale;
                m_LocalScale = new Vector3(Divide(scale.x, ps.x), Divide(scale.y, ps.y), Divide(scale.z, ps.z));
            }
            Engine.Refresh(m_GameObject);
        }

        public int childCount { get { return m_Children.Count; } }

        public Transform GetChild(int index)
        {
            // An index outside 0 to childCount - 1 throws the List's ArgumentOutOfRangeException
            // here, where Unity throws a UnityException saying the child is out of bounds.
            return m_Children[index];
        }

        public int GetSiblingIndex()
        {
            return (object)m_Parent != null ? m_Parent.m_Children.IndexOf(this) : Engine.RootIndex(m_GameObject);
        }

        public void SetSiblingIndex(int index)
        {
            if ((object)m_Parent == null)
            {
                Engine.MoveRoot(m_GameObject, index);
                return;
            }
            List<Transform> list = m_Parent.m_Children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        // Path of child names separated by '/', each step among the direct children.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in t.m_Children)
                {
                    if (child.m_GameObject.m_Name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if ((object)next == null)
                    return null;
                t = next;
            }
            return t;
        }

        public IEnumerator GetEnumerator()
        {
            // The children are copied before the loop starts, so reparenting or reordering
            // children inside a foreach neither skips nor repeats any of them here; Unity's
            // enumerator reads each child by index as it goes, so there such changes can skip
            // children.
            return m_Children.ToArray().GetEnumerator();
        }
    }
}
