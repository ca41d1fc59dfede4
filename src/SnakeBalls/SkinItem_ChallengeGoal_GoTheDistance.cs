using UnityEngine;

namespace SnakeBalls
{
    /// <summary>
    /// Climb until BallSnake.DistanceTraveled reaches distance.
    /// </summary>
    [AddComponentMenu("SnakeBalls/SkinItem_ChallengeGoal_GoTheDistance")]
    public class SkinItem_ChallengeGoal_GoTheDistance : SkinItem_ChallengeGoal
    {
        public int distance;

        private float distanceTraveled;

        public override string GetProgressText()
        {
            return Mathf.Min((int)this.distanceTraveled, this.distance) + "/" + this.distance;
        }

        protected override void CheckGoal()
        {
            // Read only while the run goes on: after a game over the snake has no head to measure.
            if (this.Running)
            {
                this.distanceTraveled = Mathf.Max(0, BallSnake.Instance.DistanceTraveled);
            }

            if (this.distanceTraveled >= this.distance)
            {
                this.Succeed();
            }
        }
    }
}
