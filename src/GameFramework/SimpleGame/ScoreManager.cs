using System;
using UnityEngine;

namespace GameFramework.SimpleGame
{
    /// <summary>
    /// The run's score and the best score ever made. The score goes back to 0 with every new run
    /// (Game.onLoadGame); the best is kept in PlayerPrefs "BestScore" as soon as it is beaten.
    /// onScoreChange is raised on every change of the score.
    /// </summary>
    [AddComponentMenu("GameFramework/SimpleGame/ScoreManager")]
    public class ScoreManager : MonoBehaviour
    {
        private const string BestScoreKey = "BestScore";

        public static Action onScoreChange;

        private static ScoreManager instance;

        private int score;

        public static ScoreManager Instance { get { return instance; } }

        public int Score { get { return score; } }

        public int BestScore { get { return PlayerPrefs.GetInt(BestScoreKey, 0); } }

        public void AddScore(int n)
        {
            SetScore(score + n);
        }

        /// <summary>
        /// Adds points won at a place in the world (the ball that scored them).
        /// </summary>
        public void AddScoreT(int n, Transform at)
        {
            AddScore(n);
        }

        private void SetScore(int value)
        {
            if (value == score)
                return;

            score = value;
            if (score > BestScore)
                PlayerPrefs.SetInt(BestScoreKey, score);

            if (onScoreChange != null)
                onScoreChange();
        }

        private void OnLoadGame()
        {
            SetScore(0);
        }

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
                Game.onLoadGame += OnLoadGame;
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
            {
                instance = null;
                Game.onLoadGame -= OnLoadGame;
            }
        }
    }
}
