/*
 * Sets a challenge icon's alpha to 0.5 when the challenge at its sibling index is saved as
 * completed, and to 1 otherwise, keeping the color's rgb. The check runs only in Start, so a
 * completion saved later shows once the object starts again.
 */
using GameFramework;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;

namespace SnakeBalls
{
    [AddComponentMenu("SnakeBalls/ChallengeIconCompletion")]
    [ExecuteInEditMode]
    public class ChallengeIconCompletion : MonoBehaviour
    {
        #region Fields
        /// <summary>
        /// Only the alpha of this Image's color is changed.
        /// </summary>
        public Image canvasGroup;
        public bool debug_ChallengeCompleted;

        float completedAlpha = 0.5f;
        float notCompletedAlpha = 1;
        #endregion

        #region Properties
        public bool ChallengeCompleted
        {
            get
            {
                // Reads PlayerPrefs on every access, keyed by this object's sibling index, so
                // reordering icons changes which challenge each one reflects.
                return ChallengeCompletionSave.GetChallengeCompleted(this.transform.GetSiblingIndex());
            }
        }

        #endregion


        private void Start()
        {
            this.UpdateCompletionState();
        }

        private void UpdateCompletionState()
        {
            this.UpdateCompletionState(this.ChallengeCompleted);
        }

        private void UpdateCompletionState(bool completed)
        {
            if (completed)
            {
                this.canvasGroup.color = new Color(canvasGroup.color.r, canvasGroup.color.g, canvasGroup.color.b, completedAlpha);
            }
            else
            {
                this.canvasGroup.color = new Color(canvasGroup.color.r, canvasGroup.color.g, canvasGroup.color.b, notCompletedAlpha);
            }
        }
    }
}
