// Stand-in for UnityEngine.RectTransform, RectTransformUtility, Canvas, CanvasGroup and RenderMode (Unity
// engine), plain, for running the game without Unity. A root Canvas in ScreenSpaceOverlay mode (the
// default) covers the screen: its RectTransform sits at the screen centre with the screen's size and
// scale 1, so world x/y under it are screen pixels, as in Unity.
using System;

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    public sealed class RectTransform : Transform
    {
        internal Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        internal Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        internal Vector2 m_SizeDelta = new Vector2(100f, 100f);

        internal RectTransform()
        {
        }

        public Vector2 anchorMin
        {
            get { return m_AnchorMin; }
            set { m_AnchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return m_AnchorMax; }
            set { m_AnchorMax = value; }
        }

        public Vector2 pivot
        {
            get { return m_Pivot; }
            set { m_Pivot = value; }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        // The pivot's position relative to the anchor point in the parent's rectangle.
        public Vector2 anchoredPosition
        {
            get
            {
                Vector2 a = AnchorPoint();
                return new Vector2(m_LocalPosition.x - a.x, m_LocalPosition.y - a.y);
            }
            set
            {
                Vector2 a = AnchorPoint();
                m_LocalPosition = new Vector3(value.x + a.x, value.y + a.y, m_LocalPosition.z);
            }
        }

        // The rectangle in local space, around the pivot.
        public Rect rect
        {
            get
            {
                Vector2 s = Size();
                return new Rect(-m_Pivot.x * s.x, -m_Pivot.y * s.y, s.x, s.y);
            }
        }

        internal Vector2 Size()
        {
            RectTransform p = m_Parent as RectTransform;
            if ((object)p == null)
                return m_SizeDelta;
            Vector2 ps = p.Size();
            return new Vector2(ps.x * (m_AnchorMax.x - m_AnchorMin.x) + m_SizeDelta.x,
                ps.y * (m_AnchorMax.y - m_AnchorMin.y) + m_SizeDelta.y);
        }

        private Vector2 AnchorPoint()
        {
            RectTransform p = m_Parent as RectTransform;
            if ((object)p == null)
                return Vector2.zero;
            Vector2 ps = p.Size();
            float ax = m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x;
            float ay = m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y;
            return new Vector2((ax - p.m_Pivot.x) * ps.x, (ay - p.m_Pivot.y) * ps.y);
        }

        // Whether a screen point (overlay canvas: pixels = world x/y) falls inside the rectangle.
        internal bool Contains(Vector2 screenPoint)
        {
            Vector3 local = InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, position.z));
            Vector2 s = Size();
            float x0 = -m_Pivot.x * s.x;
            float y0 = -m_Pivot.y * s.y;
            return local.x >= x0 && local.x <= x0 + s.x && local.y >= y0 && local.y <= y0 + s.y;
        }
    }

    public static class RectTransformUtility
    {
        // Screen-space overlay: the screen point (pixels) in the rectangle's local space.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 local = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
            localPoint = new Vector2(local.x, local.y);
            return true;
        }

    }

    public sealed class Canvas : Behaviour
    {
        private RenderMode mode = RenderMode.ScreenSpaceOverlay;

        public Camera worldCamera;
        public int sortingOrder;

        public RenderMode renderMode
        {
            get { return mode; }
            set
            {
                mode = value;
                Cover();
            }
        }

        private void OnEnable()
        {
            Cover();
        }

        // A root overlay canvas covers the screen; the frame loop keeps it so, as Unity drives it.
        internal void Cover()
        {
            RectTransform rt = transform as RectTransform;
            if (mode != RenderMode.ScreenSpaceOverlay || (object)rt == null || (object)rt.m_Parent != null)
                return;
            rt.m_LocalPosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            rt.m_LocalRotation = Quaternion.identity;
            rt.m_LocalScale = Vector3.one;
            rt.m_AnchorMin = Vector2.zero;
            rt.m_AnchorMax = Vector2.zero;
            rt.m_Pivot = new Vector2(0.5f, 0.5f);
            rt.m_SizeDelta = new Vector2(Screen.width, Screen.height);
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}
