using UnityEngine;

namespace GameFramework
{
    /// <summary>
    /// Feeds the finger to its controlled button each frame: the first touch on a phone, the left
    /// mouse button otherwise.
    /// </summary>
    [AddComponentMenu("GameFramework/TouchButtonController")]
    public class TouchButtonController : MonoBehaviour
    {
        public TouchButton controlledButton;

        /// <summary>
        /// True while a finger (or the left mouse button) is down; position in screen pixels.
        /// </summary>
        internal static bool ReadFinger(out Vector2 position)
        {
            if (Input.touchCount > 0)
            {
                Touch touch = Input.GetTouch(0);
                position = touch.position;
                return touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled;
            }

            position = Input.mousePosition;
            return Input.GetMouseButton(0);
        }

        private void Update()
        {
            Vector2 position;
            bool down = ReadFinger(out position);

            if (down && !controlledButton.Pressed)
                controlledButton.Press(position);
            else if (down)
                controlledButton.Move(position);
            else if (controlledButton.Pressed)
                controlledButton.Release();
        }
    }
}
