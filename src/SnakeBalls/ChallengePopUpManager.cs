using UnityEngine;

namespace SnakeBalls
{
    /// <summary>
    /// Gives the challenge tiles, the end screen and ChallengeManager the level popup of the open
    /// challenge view. Each new challenge view wakes its own and takes the place of the last.
    /// </summary>
    [AddComponentMenu("SnakeBalls/ChallengePopUpManager")]
    public class ChallengePopUpManager : MonoBehaviour
    {
        #region Fields

        private static ChallengePopUpManager instance;

        public ChallengePopUp popUp;

        #endregion

        #region Properties

        public static ChallengePopUpManager Instance
        {
            get
            {
                return instance;
            }
        }

        #endregion

        #region MonoBehaviour Callbacks

        private void Awake()
        {
            instance = this;
        }

        private void OnDestroy()
        {
            // A view closed after the next one woke leaves that one in place.
            if (instance == this)
            {
                instance = null;
            }
        }

        #endregion
    }
}
