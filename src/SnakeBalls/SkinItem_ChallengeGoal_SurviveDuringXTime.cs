/*
 * Succeeds once the base class's RunTime, which only grows while the game is started, reaches
 * time. Nothing here fails the goal.
 */
using UnityEngine;

namespace SnakeBalls
{
    /// <summary>
    /// Stay alive for time seconds of running game.
    /// </summary>
    [AddComponentMenu("SnakeBalls/SkinItem_ChallengeGoal_SurviveDuringXTime")]
    public class SkinItem_ChallengeGoal_SurviveDuringXTime : SkinItem_ChallengeGoal
    {
        public int time;

        public override string GetProgressText()
        {
            // RunTime is cut down to whole seconds, so 9.8 of 10 shows "9/10".
            return Mathf.Min((int)this.RunTime, this.time) + "/" + this.time;
        }

        protected override void CheckGoal()
        {
            if (this.RunTime >= this.time)
            {
                this.Succeed();
            }
        }
    }
}
