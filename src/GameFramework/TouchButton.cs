using System;
using UnityEngine;

namespace GameFramework
{
    /// <summary>
    /// A button held by a finger. Pressed while the finger stays down; it keeps where the finger
    /// went down and where it is now (screen pixels). Its TouchButtonController presses it.
    /// </summary>
    [AddComponentMenu("GameFramework/TouchButton")]
    public class TouchButton : MonoBehaviour
    {
        /// <summary>
        /// Raised when the finger goes down, once Pressed and the positions are set.
        /// </summary>
        public Action onPress;

        public bool Pressed { get; private set; }
        public Vector2 PressPosition { get; private set; }
        public Vector2 Position { get; private set; }

        public void Press(Vector2 position)
        {
            Pressed = true;
            PressPosition = position;
            Position = position;

            if (onPress != null)
                onPress();
        }

        public void Move(Vector2 position)
        {
            Position = position;
        }

        public void Release()
        {
            Pressed = false;
        }
    }
}
