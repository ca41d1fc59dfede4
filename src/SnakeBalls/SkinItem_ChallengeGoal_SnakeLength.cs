/*
 * Succeeds once the snake has snakeLength balls. currentLength copies BallSnake's ball count when
 * the goal starts and again on every length change event. The base Update calls CheckGoal each
 * frame until the goal is decided. Nothing here fails the goal, so a shrinking snake only delays
 * success.
 */
using UnityEngine;

namespace SnakeBalls
{
    /// <summary>
    /// Grow the snake to snakeLength balls.
    /// </summary>
    [AddComponentMenu("SnakeBalls/SkinItem_ChallengeGoal_SnakeLength")]
    public class SkinItem_ChallengeGoal_SnakeLength : SkinItem_ChallengeGoal
    {
        public int snakeLength;

        private int currentLength;

        public override string GetProgressText()
        {
            // The shown length is capped at the target: with snakeLength 20 and 23 balls the text
            // is "20/20".
            return Mathf.Min(this.currentLength, this.snakeLength) + "/" + this.snakeLength;
        }

        protected override void CheckGoal()
        {
            if (this.currentLength >= this.snakeLength)
            {
                this.Succeed();
            }
        }

        private void OnEnable()
        {
            BallSnake.onSnakeLengthChange += this.OnSnakeLengthChange;
        }

        private void OnDisable()
        {
            BallSnake.onSnakeLengthChange -= this.OnSnakeLengthChange;
        }

        private void Start()
        {
            // This reads the length the snake starts with, since the event only fires when the
            // length changes.
            this.currentLength = BallSnake.Instance.BallCount;
        }

        private void OnSnakeLengthChange()
        {
            this.currentLength = BallSnake.Instance.BallCount;
        }
    }
}
