/*
 * Makes the camera's y follow the main ball's visual position through SmoothDamp, keeping the
 * vertical offset measured on the first level start. Later loads snap back to the start position
 * and zero the velocity, so no momentum carries over from the last run. x and z are never changed,
 * and nothing moves while there is no main ball.
 */
using GameFramework;
using UnityEngine;

namespace SnakeBalls
{
    [AddComponentMenu("SnakeBalls/CameraFollowController")]
    public class CameraFollowController : GameBehaviour
    {
        #region Fields

        public float smoothTime = 0.5f;
        private Ball ball;
        private float currentVelocity;
        private float offset;

        private Vector3 initialPosition;
        #endregion

        #region GameBehaviour Callbacks

        protected override void OnLoadGame()
        {
            if (this.FirstLevelStart)
            {
                // Measured only on the first start; later runs reuse this offset and
                // initialPosition.
                this.offset = this.transform.position.y - BallManager.Instance.MainBall.movementController.Position_Visual.y;
                this.initialPosition = this.transform.position;
            }

            else
            {
                this.transform.position = this.initialPosition;

                this.currentVelocity = 0;
            }
        }

        #endregion

        #region MonoBehaviour Callbacks
        private void LateUpdate()
        {
            this.UpdateFollow(Time.deltaTime);
        }

        private void UpdateFollow(float deltaTime)
        {
            if (BallManager.Instance.MainBall == null)
            {
                return;
            }
            Vector3 targetPosition = BallManager.Instance.MainBall.movementController.Position_Visual;

            Vector3 position = this.transform.position;
            // Damps the camera's y, minus the offset, toward the ball's y, then adds the offset
            // back. With max speed infinite, only smoothTime limits the motion.
            position.y = Mathf.SmoothDamp(position.y - this.offset, targetPosition.y, ref this.currentVelocity, this.smoothTime, float.PositiveInfinity, deltaTime) + this.offset;

            this.transform.position = position;
        }

        #endregion
    }
}
