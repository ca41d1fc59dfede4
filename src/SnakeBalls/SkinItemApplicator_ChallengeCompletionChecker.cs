using UnityEngine;

namespace SnakeBalls
{
    /// <summary>
    /// Reports the outcome of the level's goal to ChallengeManager, once.
    /// </summary>
    [AddComponentMenu("SnakeBalls/SkinItemApplicator_ChallengeCompletionChecker")]
    public class SkinItemApplicator_ChallengeCompletionChecker : MonoBehaviour
    {
        public SkinItem_ChallengeGoal goal;

        private bool reported;

        /// <summary>
        /// In Update, so a goal decided by the game over (DieQuick) is reported before
        /// UISceneManager, a frame after the game over, decides whether the end screen opens.
        /// </summary>
        private void Update()
        {
            if (this.reported || this.goal == null || !this.goal.Decided)
            {
                return;
            }

            this.reported = true;
            ChallengeManager.Instance.NotifyChallengeCompleted(this.goal.Succeeded);
        }
    }
}
