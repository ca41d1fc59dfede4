using GameFramework;
using UnityEngine;

namespace SnakeBalls
{
    /// <summary>
    /// Lose the whole snake within time seconds: the game over succeeds, still being alive after
    /// the time fails.
    /// </summary>
    [AddComponentMenu("SnakeBalls/SkinItem_ChallengeGoal_DieQuick")]
    public class SkinItem_ChallengeGoal_DieQuick : SkinItem_ChallengeGoal
    {
        public int time;

        /// <summary>
        /// The seconds left to die.
        /// </summary>
        public override string GetProgressText()
        {
            return this.SecondsLeft(this.time).ToString();
        }

        protected override void CheckGoal()
        {
            if (this.Running && this.RunTime > this.time)
            {
                this.Fail();
            }
        }

        private void OnEnable()
        {
            Game.onGameOver += this.OnGameOver;
        }

        private void OnDisable()
        {
            Game.onGameOver -= this.OnGameOver;
        }

        private void OnGameOver()
        {
            if (this.RunTime <= this.time)
            {
                this.Succeed();
            }
        }
    }
}
