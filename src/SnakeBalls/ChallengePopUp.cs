using UnityEngine;
using UnityEngine.UI;

namespace SnakeBalls
{
    /// <summary>
    /// The level popup of the challenge view: the level's number and mission, a start and a close.
    /// Opening it makes the level's goal the current one (ChallengeManager.curChallengeGoalData),
    /// which ChanllengeStartView and GameView then read.
    /// </summary>
    [AddComponentMenu("SnakeBalls/ChallengePopUp")]
    public class ChallengePopUp : MonoBehaviour
    {
        #region Fields

        public Text levelText;
        public Text missionText;

        private int challengeIndex;

        #endregion

        #region Methods

        /// <summary>
        /// challengeIndex is zero-based (the tile's sibling index); the level shows one-based.
        /// </summary>
        public void Open(int challengeIndex)
        {
            this.challengeIndex = challengeIndex;
            ChallengeManager.curChallengeGoalData = ChanllengeGoalData.Instance.goalDatas[challengeIndex];

            levelText.text = (challengeIndex + 1).ToString();
            missionText.text = ChallengeManager.curChallengeGoalData.GetMissionText();
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Starts the level (a new run in challenge mode) and goes to its start screen, where a tap
        /// starts the snake.
        /// </summary>
        public void StartButtonClick()
        {
            gameObject.SetActive(false);
            // Levels are played in snake mode; the level's load builds the board for it.
            ColorModeManager.ModeEnabled = false;
            ChallengeManager.Instance.StartCustomChallenge(challengeIndex);
            UISceneManager.Instance.SwitchScene(UISceneManager.SceneName.ChanllengeStartView, true);
        }

        public void CloseButtonClick()
        {
            gameObject.SetActive(false);
        }

        #endregion
    }
}
