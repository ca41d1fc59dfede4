/*
 * Tints every ball of the snake with the fury color while a fury lasts. The fury events are
 * subscribed for the object's whole lifetime and switch the component's enabled flag, so Update
 * repaints the balls only during a fury. When the fury stops, the balls' colors are reset before
 * the component disables itself.
 */
using GameFramework;
using UnityEngine;

namespace SnakeBalls
{
    [AddComponentMenu("SnakeBalls/BallSnake_FuryColorController")]
    public class BallSnake_FuryColorController : MonoBehaviour
    {
        // Components
        public BallSnake snake;

        // Properties
        private bool Activate { set { this.enabled = value; } }

        // Unity messages :
        void Awake()
        {
            FuryManager.onFuryStart += OnFuryStart;
            FuryManager.onFuryStop += OnFuryStop;

            // Starts disabled, so Update does nothing until the first fury starts.
            Activate = false;
        }

        void OnDestroy()
        {
            FuryManager.onFuryStart -= OnFuryStart;
            FuryManager.onFuryStop -= OnFuryStop;
        }

        void Update()
        {
            UpdateColor();
        }

        // Event
        void OnFuryStart()
        {
            Activate = true;

            UpdateColor();
        }

        void OnFuryStop()
        {
            ResetColor();

            Activate = false;
        }

        // Method
        void UpdateColor()
        {
            var color = FuryManager.Instance.furyColor;

            // Repainted every frame, so balls added while the fury lasts are tinted too.
            for (int i = 0; i < snake.BallCount; i++)
            {
                var ball = snake.Balls[i];
                ball.OverrideColor(color);
            }
        }

        void ResetColor()
        {
            foreach (var ball in snake.Balls)
                ball.ResetColor();
        }
    }

}
