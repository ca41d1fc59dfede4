/*
 * Makes a block's number count up over time until the block is first hit, wrapping within
 * 1..maxBlockValue. On the first frame after enabling, it rewinds the value by the increments that
 * would pass while the block falls to the snake. Example: bottom 5 units above the snake top,
 * VerticalSpeed 2.5 and valueIncrementSpeed 10 give 2 s, so an offset of -20.
 */
using UnityEngine;

namespace SnakeBalls
{
    [AddComponentMenu("SnakeBalls/BlockValueAnimator")]
    public class BlockValueAnimator : MonoBehaviour
    {
        #region Fields

        public Block block;
        public float valueIncrementSpeed = 10;

        private float timeElapsed;
        private bool firstUpdate;

        #endregion

        #region MonoBehaviour Callbacks
        private void OnEnable()
        {
            this.firstUpdate = true;
        }

        void Update()
        {
            if (this.firstUpdate)
            {
                this.firstUpdate = false;

                float diff = this.block.BottomY- BallSnake.Instance.TopY;
                float time = diff / BallMovementManager.Instance.VerticalSpeed;

                this.OffsetValue((int)(-time * this.valueIncrementSpeed));
            }

            if (this.block.HasBeenHit)
            {
                return;
            }

            this.timeElapsed += Time.deltaTime;

            // Whole increments are applied and the remainder kept. At speed 10 one step takes 0.1
            // s, so 0.25 s elapsed gives 2 steps and leaves 0.05 s.
            float timePerIncrement = 1 / this.valueIncrementSpeed;
            if (this.timeElapsed >= timePerIncrement)
            {
                int increment = Mathf.FloorToInt(this.timeElapsed / timePerIncrement);
                this.timeElapsed -= increment * timePerIncrement;

                this.OffsetValue(increment);
            }
        }

        private void OffsetValue(int offset)
        {
            int value = this.block.Value;
            value += offset;

            // Wraps into 1..max. With max 10, value 12 gives Repeat(11,10)=1, so 2; value 0 gives
            // Repeat(-1,10)=9, so 10.
            value = (int)Mathf.Repeat(value - 1, SpawnManager.Instance.maxBlockValue) + 1;
            this.block.Value = value;
        }

        #endregion
    }
}
