/*
 * Moves one ball through its Rigidbody in FixedUpdate, from either swipe or stick input. The
 * vertical speed is smoothed toward a forward speed, and the horizontal position is smoothed
 * toward a target that is clamped to a maximum amplitude. Setting Active to true only re-enables
 * the component. While inactive, FixedUpdate destroys the Rigidbody, turns off the sphere collider
 * and disables the component, so follower balls carry no physics. OnEnable rebuilds the Rigidbody
 * and listens for stick presses, and OnDown re-anchors the static drag origin, which every
 * instance shares. BallSnake reads Position_Visual and VerticalVelocity from the head ball to lay
 * out the trail and orient it.
 */
using GameFramework;
using System;
using UnityEngine;

namespace SnakeBalls
{
    [AddComponentMenu("SnakeBalls/Ball_MovementController")]
    public class Ball_MovementController : MonoBehaviour
    {
        public Action onChangeDirection;

        // Component
        public Ball ball;
        /// <summary>
        /// Null while the ball is inactive. It is destroyed in FixedUpdate and recreated in
        /// OnEnable.
        /// </summary>
        public Rigidbody rigidbodyComponent;

        // Static
        private static float dragStartHorizontalPosition;

        // Private and protected
        private float currentHorizontalSmoothVelocity;
        /// <summary>
        /// SmoothDamp state for the vertical speed. It is reset to zero in OnEnable so a re-enabled
        /// ball starts without leftover momentum.
        /// </summary>
        private float currentVerticalSmoothVelocity;

        /// <summary>
        /// The last smoothed x target. maxSpeedRectification compares it with the body's real x to
        /// measure how far the body lagged behind the command.
        /// </summary>
        private float lastCommand_NextHorizontal;
        private float currentVerticalVelocity;

        /// <summary>
        /// Only the setter can turn this on. Turning it off takes effect at the next FixedUpdate,
        /// which tears down the physics.
        /// </summary>
        private bool active;

        // property
        public bool Active { get { return active; } set { active = value; if (active) this.enabled = true; } }

        /// <summary>
        /// Writes both the Rigidbody and the transform, so a teleported ball shows at its new place
        /// at once instead of after the next physics step.
        /// </summary>
        public Vector3 Position_Physical
        {
            get
            {
                return rigidbodyComponent.position;
            }

            set
            {
                rigidbodyComponent.position = value;
                transform.position = value;
            }
        }

        /// <summary>
        /// The transform position, which Rigidbody interpolation smooths between physics steps.
        /// This is the position the snake's trail is drawn from.
        /// </summary>
        public Vector3 Position_Visual
        {
            get
            {
                return transform.position;
            }
        }

        public float VerticalVelocity
        {
            get { return currentVerticalVelocity; }
        }

        // Unity messages :
        void OnEnable()
        {
            // The Rigidbody is destroyed on deactivation, so every re-enable must create it again.
            if (rigidbodyComponent == null)
                rigidbodyComponent = gameObject.AddComponent<Rigidbody>();

            // Gravity is off and rotation is frozen because the velocity is fully scripted.
            // Continuous dynamic detection keeps fast moves from passing through thin colliders.
            rigidbodyComponent.freezeRotation = true;
            rigidbodyComponent.useGravity = false;
            rigidbodyComponent.interpolation = RigidbodyInterpolation.Interpolate;
            rigidbodyComponent.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;

            // Turned back on because deactivation turned the collider off.
            ball.sphereCollider.enabled = true;

            GameStick.onDown += OnDown;

            //Reset defaults
            lastCommand_NextHorizontal = Position_Visual.x;
            currentVerticalSmoothVelocity = 0;
            rigidbodyComponent.velocity = Vector3.zero;
            currentVerticalVelocity = 0;
        }

        void OnDisable()
        {
            GameStick.onDown -= OnDown;
        }

        void FixedUpdate()
        {
            // DestroyImmediate and nulling the field make the Rigidbody gone within this step. The
            // null check keeps later calls from destroying it twice.
            if (!active)
            {
                if (rigidbodyComponent != null)
                {
                    DestroyImmediate(rigidbodyComponent);
                    rigidbodyComponent = null;

                    ball.sphereCollider.enabled = false;
                }

                // Disabling stops FixedUpdate until Active is set to true again.
                this.enabled = false;
                return;
            }

            UpdateMovement();
        }

        void UpdateMovement()
        {
            // Before the game starts the velocity is left untouched, which is zero right after
            // OnEnable.
            if (!Game.Instance.IsGameStarted)
                return;

            Vector3 velocity = rigidbodyComponent.velocity;

            if (BallMovementManager.Instance.useSwipe)
            {
                // In swipe mode the whole velocity, vertical speed included, comes from the swipe
                // direction, and the smoothing below is skipped.
                velocity = GameSwipe.Instance.CurrentDirection * BallMovementManager.Instance.swipeVelocityMax;
            }
            else
            {
                if (GameStick.Instance.touchButtonController.controlledButton.Pressed)
                {
                    var currentHorizontalSnakePosition = rigidbodyComponent.position.x;

                    // ----Code de correction pour le maxSpeedRectification----
                    if (BallMovementManager.Instance.maxSpeedRectification)
                    {
                        // If the body ended at x 0.8 after a command of 1.0, the delta is -0.2 and
                        // the drag origin moves by -0.2. The finger's target then follows the body
                        // instead of building up distance it cannot reach.
                        var maxSpeedRectifDelta =
                            currentHorizontalSnakePosition - lastCommand_NextHorizontal;
                        dragStartHorizontalPosition += maxSpeedRectifDelta;
                    }
                    // --------------------------------------------------------------

                    var nextHorizontal =
                        dragStartHorizontalPosition +
                        GameStick.Instance.Horizontal * BallMovementManager.Instance.HorizontalCentimeterToWorldUnit;

                    // Relative control: the stick offset over the amplitude is clamped to [-1,1]
                    // and then scaled. For example, offset 0.5, amplitude 1, speed 10 and a 0.02
                    // step move the target 0.1 from the current x.
                    if (BallMovementManager.Instance.normalStickControl)
                    {
                        nextHorizontal = currentHorizontalSnakePosition +
                                         Mathf.Clamp(GameStick.Instance.Horizontal / BallMovementManager.Instance.normalStickHorizontalAmplitudeInCentimeter, -1, 1) *
                                         BallMovementManager.Instance.normalStickHorizontalSpeed * Time.deltaTime;
                    }


                    // Vérification de la vélocité horizontale.
                    var HorizontalAmplitudeMax = BallMovementManager.Instance.HorizontalAmplitudeMax;
                    var absoluteNextHorizontal = Mathf.Abs(nextHorizontal);

                    // With a maximum of 2 and a target of 2.5, the difference is -0.5. The target
                    // becomes 2, and the drag origin also shifts by -0.5, so dragging past the
                    // edge builds no slack to unwind.
                    if (absoluteNextHorizontal > HorizontalAmplitudeMax)
                    {
                        // On vérifie la valeur indiquée par l'utilisateur et on l'équilibre en fonction de la valeur limite acceptée.

                        var difference = (HorizontalAmplitudeMax - absoluteNextHorizontal) * Mathf.Sign(nextHorizontal);

                        // On capitalise la différence
                        nextHorizontal += difference;

                        // On modifie le curseur (à défaut: contraction du joystick) en conséquence
                        dragStartHorizontalPosition += difference;
                    }

                    // Déchalage de la velocity[Horizontal] en fonction de la valeur bornée strictement.
                    var nextHorizontalLerp = Mathf.SmoothDamp(
                        currentHorizontalSnakePosition,
                        nextHorizontal,
                        ref currentHorizontalSmoothVelocity, BallMovementManager.Instance.HorizontalSmoothTime);
                    // Stored for the next step's maxSpeedRectification.
                    lastCommand_NextHorizontal = nextHorizontalLerp;

                    // Transition de la velocity[Horizontal] en fonction du lerp judicieusement placé.
                    velocity.x = (nextHorizontalLerp - currentHorizontalSnakePosition) / Time.deltaTime;

                    // Optional cap on the horizontal speed derived from the smoothed target.
                    if (BallMovementManager.Instance.limitHorizontalSpeed)
                        velocity.x = Mathf.Clamp(velocity.x, -BallMovementManager.Instance.HorizontalSpeedMax, BallMovementManager.Instance.HorizontalSpeedMax);
                }
                else
                {
                    // Releasing the stick stops sideways motion at once.
                    velocity.x = 0;
                }


                var currentVerticalSnakeVelocity =
                    rigidbodyComponent.velocity.y; // Il s'agit ici que de la velocity actuelle relative à l'axe des ordonnées
                // The base speed is then lowered as sideways speed grows. For example, weight 0.5,
                // threshold 10 and x velocity 5 give a factor of 1 - 0.5 * 0.5 = 0.75.
                var nextVertical =
                    BallMovementManager.Instance.VerticalSpeed;

                // Ajustement de la valeur de la velocity[Vertical] en fonction de l'amplitude de la velocity[Horizontal], permettant d'éviter des velocities with Insane transitions (latéralement en certaines occasions).
                nextVertical *= 1 - BallMovementManager.Instance.verticalToHorizontalWeight * Mathf.Clamp01(Mathf.Abs(velocity.x / BallMovementManager.Instance.verticalToHorizontalTreshold));


                var nextVerticalLerp = Mathf.SmoothDamp(
                    currentVerticalSnakeVelocity,
                    nextVertical,
                    ref currentVerticalSmoothVelocity, BallMovementManager.Instance.VerticalSmoothTime);

                velocity.y = nextVerticalLerp;

                // Kept so the head's orientation uses the smoothed vertical speed rather than the
                // raw Rigidbody value.
                currentVerticalVelocity =
                    nextVerticalLerp;
            }

            rigidbodyComponent.velocity = velocity;
        }

        void OnDown()
        {
            // Inactive balls have no Rigidbody, so only a moving ball re-anchors the shared drag
            // origin.
            if (rigidbodyComponent == null)
                return;

            // --- Recalcule de la position du curseur ---
            // A new touch re-anchors the drag on the head's current x, so the head never jumps
            // when the finger goes down.
            dragStartHorizontalPosition = rigidbodyComponent.position.x;
            // Matching the visual x makes the first rectification delta after a press close to
            // zero.
            lastCommand_NextHorizontal = Position_Visual.x;
        }
    }

}
