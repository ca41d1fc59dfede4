using UnityEngine;
using UnityEngine.UI;

namespace SnakeBalls
{
    /// <summary>
    /// Shows the progress of the level's goal in the game view.
    /// </summary>
    [AddComponentMenu("SnakeBalls/SkinItemApplicator_ChallengeProgressionCounter")]
    public class SkinItemApplicator_ChallengeProgressionCounter : MonoBehaviour
    {
        public SkinItem_ChallengeGoal goal;
        public Text progressionText;

        /// <summary>
        /// Late, so the text shows the goal as this frame's Update left it.
        /// </summary>
        private void LateUpdate()
        {
            if (this.goal != null)
            {
                this.progressionText.text = this.goal.GetProgressText();
            }
        }
    }
}
