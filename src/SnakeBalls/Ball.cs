using UniPool;
using UnityEngine;
using UnityEngine.UI;

namespace SnakeBalls
{
    /// <summary>
    /// One ball of the snake, taken from BallFactory's pool. In snake mode its value is its place
    /// from the head (0 at the head); in colour mode it is an index into ColorModeManager.colors,
    /// and -1 marks the uncoloured main ball. Only the snake's head can hit blocks.
    /// </summary>
    [AddComponentMenu("SnakeBalls/Ball")]
    public class Ball : PoolInstance
    {
        // Components
        public Ball_MovementController movementController;
        public SphereCollider sphereCollider;
        public BallImage ballImage; // Turned by BallSnake to face the way the snake goes.
        public Image imageComponent; // Tinted with the ball's colour.

        // Private
        [SerializeField]
        private int value;

        private BallSnake ballSnake;
        private bool colorOverridden;

        // Properties

        /// <summary>
        /// The colour is refreshed only when the value really changes; ForceSetValue always does.
        /// </summary>
        public int Value
        {
            get { return value; }
            set
            {
                if (this.value != value)
                {
                    this.value = value;
                    OnValueChange();
                }
            }
        }

        public BallSnake BallSnake
        {
            get { return ballSnake; }
            set { ballSnake = value; }
        }

        /// <summary>
        /// World radius of the collider, for example 0.375 at scale 1.
        /// </summary>
        public float Radius { get { return sphereCollider.radius * transform.lossyScale.y; } }

        public bool CanHit { get { return ballSnake != null && ballSnake.CanHit(this); } }

        /// <summary>
        /// In colour mode a value names a colour; -1 (the main ball) and values from another mode
        /// keep the skin's own colour.
        /// </summary>
        private Color ValueColor
        {
            get
            {
                if (ColorModeManager.ModeEnabled && value >= 0 && value < ColorModeManager.Instance.ColorCount)
                    return ColorModeManager.Instance.colors[value];

                return Color.white;
            }
        }

        // Methods
        public void ForceSetValue(int value)
        {
            this.value = value;
            OnValueChange();
        }

        /// <summary>
        /// A block was hit from below by this ball. The snake drops it (the next ball leads) and it
        /// goes back to the pool, unless the hit is invincible (fury or a challenge): then the
        /// block breaks and the snake keeps its head.
        /// </summary>
        public void Hit(Block block)
        {
            if (BallMovementManager.Instance.Invincible)
                return;

            if (ballSnake.Hit(this, block))
                DestroyPoolInstance();
        }

        /// <summary>
        /// Shows the given colour until ResetColor, whatever the value (fury colour).
        /// </summary>
        public void OverrideColor(Color color)
        {
            colorOverridden = true;
            imageComponent.color = color;
        }

        public void ResetColor()
        {
            colorOverridden = false;
            imageComponent.color = ValueColor;
        }

        private void OnValueChange()
        {
            if (!colorOverridden)
                imageComponent.color = ValueColor;
        }

        // Unity messages

        /// <summary>
        /// A ball taken again from the pool drops any colour left from its previous use.
        /// </summary>
        private void OnEnable()
        {
            ResetColor();
        }
    }
}
