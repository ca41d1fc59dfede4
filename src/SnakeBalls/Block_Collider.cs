/*
 * Forwards ball contacts on a block's collider to the game logic, on entry and on every stay
 * frame. It counts a contact only when the first normal's y is positive and larger in magnitude
 * than its x. It also needs a Ball_Collider whose ball CanHit, then tells BallMovementManager, the
 * ball and the block, in that order.
 */
using UnityEngine;

namespace SnakeBalls
{
    [AddComponentMenu("SnakeBalls/Block_Collider")]
    public class Block_Collider : MonoBehaviour
    {
        #region Fields

        public Block block;

        #endregion

        #region MonoBehaviour Callbacks
        private void OnCollisionEnter(Collision collision)
        {
            this.UpdateCollision(collision);
        }

        private void OnCollisionStay(Collision collision)
        {
            this.UpdateCollision(collision);
        }

        private void UpdateCollision(Collision collision)
        {
            Vector3 normal = collision.contacts[0].normal;
            // Example: normal (0.3, 0.9) passes; (0.9, 0.3) and (0, -1) are rejected.
            if (normal.y <= 0 || Mathf.Abs(normal.x) >= Mathf.Abs(normal.y))
            {
                return;
            }
            Ball_Collider collider = collision.collider.GetComponent<Ball_Collider>();
            if (collider == null)
            {
                return;
            }

            if (collider.ball.CanHit)
            {
				BallMovementManager.Instance.NotifyBallHitBlock(this.block);
				collider.ball.Hit(this.block);
                this.block.Hit(collider.ball);
            }
        }

        #endregion
    }
}
