// Stand-in for UnityEngine.UI.Button (Unity engine): a click (IPointerClickHandler) calls the onClick
// listeners when the Button is enabled and its GameObject active in the hierarchy. Listeners added from
// code belong to this Button: a clone (Instantiate) starts with none, as in Unity.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Button : UIBehaviour, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [NonSerialized] private ButtonClickedEvent clicked;

        public ButtonClickedEvent onClick
        {
            get
            {
                if (clicked == null)
                {
                    clicked = new ButtonClickedEvent();
                }
                return clicked;
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled)
            {
                onClick.Invoke();
            }
        }
    }
}
