using GameFramework;
using GameFramework.SimpleGame;
using UnityEngine;

namespace SnakeBalls
{
    /// <summary>
    /// Settings and run state of the head's movement, read by Ball_MovementController. The snake
    /// climbs at VerticalSpeed, which starts each run at the initial speed and grows while the
    /// game runs. The finger steers: GameStick.Horizontal (centimetres) times
    /// HorizontalCentimeterToWorldUnit, with the head kept within ±HorizontalAmplitudeMax.
    /// </summary>
    [AddComponentMenu("SnakeBalls/BallMovementManager")]
    public class BallMovementManager : MonoBehaviour
    {
        // Swipe control
        public bool useSwipe;
        public float swipeVelocityMax = 10f;

        // Stick control
        public bool maxSpeedRectification;
        public bool normalStickControl;
        public float normalStickHorizontalAmplitudeInCentimeter = 1f;
        public float normalStickHorizontalSpeed = 10f;

        /// <summary>
        /// 1 moves the head as far on screen as the finger moved.
        /// </summary>
        [SerializeField]
        private float horizontalSensitivity = 1f;
        [SerializeField]
        private float horizontalAmplitudeMax = 5f;
        [SerializeField]
        private float horizontalSmoothTime = 0.05f;
        public bool limitHorizontalSpeed = true;
        [SerializeField]
        private float horizontalSpeedMax = 15f; // 0.3 units a physics step, less than the head's radius plus half a bar: no passing through.

        // Vertical
        [SerializeField]
        private float initialSpeed = 6f;
        [SerializeField]
        private float verticalAcceleration = 0.05f; // Units per second, each second of play.
        [SerializeField]
        private float verticalSpeedMax = 12f;
        [SerializeField]
        private float verticalSmoothTime = 0.1f;
        public float verticalToHorizontalWeight = 0.3f;
        public float verticalToHorizontalTreshold = 20f;

        // Debug
        public bool disableGameOverAtDeath;

        // Private
        private static BallMovementManager instance;

        private float initialSpeed_save;
        private float verticalSpeed;
        private bool invincible;

        // Properties
        public static BallMovementManager Instance { get { return instance; } }

        /// <summary>
        /// World units per centimetre of finger travel, from the screen's dpi and the camera's
        /// view: on a 1080x1920 screen at 440 dpi with 19.2 units of height, 1 cm is 173 pixels
        /// and 1.73 units.
        /// </summary>
        public float HorizontalCentimeterToWorldUnit
        {
            get
            {
                float pixelsPerCentimeter = Screen.dpi / 2.54f;
                float worldUnitsPerPixel = 2 * Camera.main.orthographicSize / Screen.height;

                return horizontalSensitivity * pixelsPerCentimeter * worldUnitsPerPixel;
            }
        }

        public float HorizontalAmplitudeMax { get { return horizontalAmplitudeMax; } }
        public float HorizontalSmoothTime { get { return horizontalSmoothTime; } }
        public float HorizontalSpeedMax { get { return horizontalSpeedMax; } }
        public float VerticalSpeed { get { return verticalSpeed; } }
        public float VerticalSmoothTime { get { return verticalSmoothTime; } }

        /// <summary>
        /// Set by a challenge for its whole run; fury makes hits invincible while it lasts.
        /// </summary>
        public bool Invincible
        {
            get { return invincible || (FuryManager.Instance != null && FuryManager.Instance.FuryInProgress); }
            set { invincible = value; }
        }

        // Methods
        public float GetInitialSpeed()
        {
            return initialSpeed;
        }

        public void SetInitialSpeed(float speed)
        {
            initialSpeed = speed;
            verticalSpeed = speed;
        }

        /// <summary>
        /// A ball hit a block from below. Each hit scores one. An invincible hit scores the block's
        /// whole value in Block.Hit instead, and in colour mode only a hit that breaks the block
        /// (head of the block's colour) scores.
        /// </summary>
        public void NotifyBallHitBlock(Block block)
        {
            if (ColorModeManager.ModeEnabled)
            {
                Ball mainBall = BallManager.Instance.MainBall;
                if (mainBall != null && mainBall.Value == block.Value)
                    ScoreManager.Instance.AddScore(1);
            }
            else if (!Invincible)
            {
                ScoreManager.Instance.AddScore(1);
            }
        }

        private void OnLoadGame()
        {
            // Challenges change these for one run only.
            initialSpeed = initialSpeed_save;
            verticalSpeed = initialSpeed;
            invincible = false;
        }

        // Unity messages
        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
                initialSpeed_save = initialSpeed;
                verticalSpeed = initialSpeed;
                Game.onLoadGame += OnLoadGame;
            }
            else
            {
                Debug.LogWarning("A singleton can only be instantiated once!");
                Destroy(gameObject);
            }
        }

        void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
                Game.onLoadGame -= OnLoadGame;
            }
        }

        void Update()
        {
            if (!Game.Instance.IsGameStarted)
                return;

            verticalSpeed = Mathf.Min(verticalSpeed + verticalAcceleration * Time.deltaTime, Mathf.Max(verticalSpeedMax, initialSpeed));
        }
    }
}
