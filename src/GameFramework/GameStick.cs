using System;
using UnityEngine;

namespace GameFramework
{
    /// <summary>
    /// The finger as a sideways stick: Horizontal is how far the finger has moved sideways since
    /// it went down, in centimetres on the screen. onDown is raised each time a finger goes down.
    /// </summary>
    [AddComponentMenu("GameFramework/GameStick")]
    public class GameStick : MonoBehaviour
    {
        public static Action onDown;

        public TouchButtonController touchButtonController;

        private static GameStick instance;

        public static GameStick Instance { get { return instance; } }

        /// <summary>
        /// Sideways travel in cm (inches = pixels / dpi, cm = inches * 2.54), right positive; 0
        /// while no finger is down.
        /// </summary>
        public float Horizontal
        {
            get
            {
                TouchButton button = touchButtonController.controlledButton;
                if (!button.Pressed)
                    return 0;

                float pixels = button.Position.x - button.PressPosition.x;
                return pixels / Screen.dpi * 2.54f;
            }
        }

        private void OnPress()
        {
            if (onDown != null)
                onDown();
        }

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                Debug.LogWarning("A singleton can only be instantiated once!");
                Destroy(gameObject);
            }
        }

        // Start, not Awake: the references are set by then.
        private void Start()
        {
            if (instance == this)
                touchButtonController.controlledButton.onPress += OnPress;
        }

        private void OnDestroy()
        {
            if (instance != this)
                return;

            instance = null;
            if (touchButtonController != null && touchButtonController.controlledButton != null)
                touchButtonController.controlledButton.onPress -= OnPress;
        }
    }
}
