using System;
using UnityEngine;

namespace GameFramework.SimpleGame
{
    /// <summary>
    /// Decides what follows a game over: a continue earned by a rewarded ad (or a paid revive)
    /// takes the run up again; otherwise the game over is confirmed.
    /// </summary>
    [AddComponentMenu("GameFramework/SimpleGame/ContinueManager")]
    public class ContinueManager : MonoBehaviour
    {
        public static Action onContinue;
        public static Action onGameOverConfirmed;

        private static ContinueManager instance;

        public static ContinueManager Instance { get { return instance; } }

        /// <summary>
        /// success: the run goes on (Game.ContinueGame, then onContinue); else the game over is
        /// confirmed.
        /// </summary>
        public void OnRewardedAdEnd(bool success)
        {
            if (success)
            {
                Game.Instance.ContinueGame();

                if (onContinue != null)
                    onContinue();
            }
            else
            {
                ConfirmGameOver();
            }
        }

        public void ConfirmGameOver()
        {
            if (onGameOverConfirmed != null)
                onGameOverConfirmed();
        }

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                Debug.LogWarning("A singleton can only be instantiated once!");
                Destroy(gameObject);
            }
        }

        private void OnDestroy()
        {
            if (instance == this)
                instance = null;
        }
    }
}
