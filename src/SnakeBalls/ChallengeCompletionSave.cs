/*
 * Stores per-challenge completion flags in PlayerPrefs under "ChallengeCompleted_" plus the index,
 * e.g. "ChallengeCompleted_3". A stored 1 means completed, and a missing key reads as not
 * completed.
 */
using UnityEngine;

namespace SnakeBalls
{
    public static class ChallengeCompletionSave
    {
        #region Fields
        static string challengeCompleted_keySave = "ChallengeCompleted";
        #endregion

        #region Methods

        public static bool GetChallengeCompleted(int index)
        {
            return PlayerPrefs.GetInt(GetChallengeCompletedKeySave(index), 0) == 1;
        }

        public static void SetChallengeCompleted(int index)
        {
            PlayerPrefs.SetInt(GetChallengeCompletedKeySave(index), 1);
        }

        private static string GetChallengeCompletedKeySave(int index)
        {
            return challengeCompleted_keySave + "_" + index;
        }

        #endregion

    }
}
