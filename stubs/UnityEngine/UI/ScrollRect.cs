// Stand-in for UnityEngine.UI.ScrollRect (Unity engine): keeps the normalized scroll position and raises
// onValueChanged when it changes. A drag moves it with the finger: the content slides by the pointer's
// movement over the part of the content wider (taller) than the viewport, clamped to 0..1, no inertia.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        public RectTransform content;
        // The visible area; null = this object's own RectTransform, as in Unity.
        public RectTransform viewport;

        // Listeners added from code are not copied to a clone, as in Unity.
        [NonSerialized] private ScrollRectEvent changed;
        // Starts at the top left, where Unity places new content.
        private Vector2 position = new Vector2(0f, 1f);
        private Vector2 dragStartPointer;
        private Vector2 dragStartPosition;
        private bool dragging;

        public ScrollRectEvent onValueChanged
        {
            get
            {
                if (changed == null)
                {
                    changed = new ScrollRectEvent();
                }
                return changed;
            }
        }

        public Vector2 normalizedPosition
        {
            get { return position; }
            set
            {
                if (value.x != position.x || value.y != position.y)
                {
                    position = value;
                    onValueChanged.Invoke(position);
                }
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return position.x; }
            set { normalizedPosition = new Vector2(value, position.y); }
        }

        public float verticalNormalizedPosition
        {
            get { return position.y; }
            set { normalizedPosition = new Vector2(position.x, value); }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            dragging = true;
            dragStartPointer = eventData.position;
            dragStartPosition = position;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!dragging)
            {
                return;
            }
            RectTransform view = viewport != null ? viewport : GetComponent<RectTransform>();
            if (content == null || view == null)
            {
                return;
            }
            Vector2 moved = eventData.position - dragStartPointer;
            float spanX = content.rect.width - view.rect.width;
            float spanY = content.rect.height - view.rect.height;
            // Content dragged left shows its right part (x grows); dragged up shows its lower part (y falls).
            float x = spanX > 0 ? Mathf.Clamp01(dragStartPosition.x - moved.x / spanX) : position.x;
            float y = spanY > 0 ? Mathf.Clamp01(dragStartPosition.y - moved.y / spanY) : position.y;
            normalizedPosition = new Vector2(x, y);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            dragging = false;
        }
    }
}
