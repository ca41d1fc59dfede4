using GameFramework.SimpleGame;
using UnityEngine;

namespace SnakeBalls
{
    /// <summary>
    /// Reach score points before time seconds of running game are over.
    /// </summary>
    [AddComponentMenu("SnakeBalls/SkinItem_ChallengeGoal_ScoreXInYTime")]
    public class SkinItem_ChallengeGoal_ScoreXInYTime : SkinItem_ChallengeGoal
    {
        public int time;
        public int score;

        private int currentScore;

        /// <summary>
        /// Score so far and the seconds left, e.g. "40/100 12s".
        /// </summary>
        public override string GetProgressText()
        {
            return Mathf.Min(this.currentScore, this.score) + "/" + this.score + " " + this.SecondsLeft(this.time) + "s";
        }

        protected override void CheckGoal()
        {
            if (this.currentScore >= this.score)
            {
                this.Succeed();
            }
            else if (this.RunTime >= this.time)
            {
                this.Fail();
            }
        }

        private void OnEnable()
        {
            ScoreManager.onScoreChange += this.OnScoreChange;
        }

        private void OnDisable()
        {
            ScoreManager.onScoreChange -= this.OnScoreChange;
        }

        private void Start()
        {
            this.currentScore = ScoreManager.Instance.Score;
        }

        /// <summary>
        /// A failed goal keeps the score it failed with, though the run goes on until the end.
        /// </summary>
        private void OnScoreChange()
        {
            if (!this.Decided)
            {
                this.currentScore = ScoreManager.Instance.Score;
            }
        }
    }
}
