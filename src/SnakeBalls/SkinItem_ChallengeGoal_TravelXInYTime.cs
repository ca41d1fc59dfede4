using UnityEngine;

namespace SnakeBalls
{
    /// <summary>
    /// Climb distance (BallSnake.DistanceTraveled) before time seconds of running game are over.
    /// </summary>
    [AddComponentMenu("SnakeBalls/SkinItem_ChallengeGoal_TravelXInYTime")]
    public class SkinItem_ChallengeGoal_TravelXInYTime : SkinItem_ChallengeGoal
    {
        public int time;
        public int distance;

        private float distanceTraveled;

        /// <summary>
        /// Distance so far and the seconds left, e.g. "120/300 25s".
        /// </summary>
        public override string GetProgressText()
        {
            return Mathf.Min((int)this.distanceTraveled, this.distance) + "/" + this.distance + " " + this.SecondsLeft(this.time) + "s";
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
            else if (this.RunTime >= this.time)
            {
                this.Fail();
            }
        }
    }
}
