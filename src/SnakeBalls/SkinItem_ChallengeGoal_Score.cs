/*
 * Succeeds once the run's score reaches the target. currentScore copies ScoreManager's score when
 * the goal starts and again on every score change event. The base Update calls CheckGoal each
 * frame until the goal is decided. This goal has no failure condition of its own.
 */
using GameFramework.SimpleGame;
using UnityEngine;

namespace SnakeBalls
{
    /// <summary>
    /// Reach score points in the run (also the BestScore levels, played faster).
    /// </summary>
    [AddComponentMenu("SnakeBalls/SkinItem_ChallengeGoal_Score")]
    public class SkinItem_ChallengeGoal_Score : SkinItem_ChallengeGoal
    {
        public int score;

        private int currentScore;

        public override string GetProgressText()
        {
            // The shown score is capped at the target: with score 30 and currentScore 42 the text
            // is "30/30".
            return Mathf.Min(this.currentScore, this.score) + "/" + this.score;
        }

        protected override void CheckGoal()
        {
            if (this.currentScore >= this.score)
            {
                this.Succeed();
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
            // This reads the score the run already has, since the event only fires when the score
            // changes.
            this.currentScore = ScoreManager.Instance.Score;
        }

        private void OnScoreChange()
        {
            this.currentScore = ScoreManager.Instance.Score;
        }
    }
}
