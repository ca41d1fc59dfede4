using UnityEngine;

namespace GameFramework
{
    /// <summary>
    /// The finger as swipes: CurrentDirection is the unit direction of the last swipe (up until
    /// the first one). A swipe is a finger travel of at least MinSwipeCentimeters while down.
    /// </summary>
    [AddComponentMenu("GameFramework/GameSwipe")]
    public class GameSwipe : MonoBehaviour
    {
        private const float MinSwipeCentimeters = 0.5f;

        private static GameSwipe instance;

        private Vector3 currentDirection = Vector3.up;
        private bool fingerDown;
        private Vector2 swipeStart;

        public static GameSwipe Instance { get { return instance; } }

        public Vector3 CurrentDirection { get { return currentDirection; } }

        private void Update()
        {
            Vector2 position;
            bool down = TouchButtonController.ReadFinger(out position);

            if (down && !fingerDown)
            {
                swipeStart = position;
            }
            else if (down)
            {
                Vector2 travel = position - swipeStart;
                // Pixels to cm: pixels / dpi inches, 2.54 cm an inch.
                if (travel.magnitude / Screen.dpi * 2.54f >= MinSwipeCentimeters)
                {
                    currentDirection = travel.normalized;
                    // The next swipe is measured from here, so turns follow the finger.
                    swipeStart = position;
                }
            }

            fingerDown = down;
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

        private void OnDestroy()
        {
            if (instance == this)
                instance = null;
        }
    }
}
