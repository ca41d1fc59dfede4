using GameFramework;
using System;
using UnityEngine;

namespace SnakeBalls
{
    /// <summary>
    /// Fury starts when a fury block is broken and lasts furyTime seconds of game time (a second
    /// fury block restarts the count). While it lasts, every ball wears furyColor
    /// (BallSnake_FuryColorController) and hits are invincible (BallMovementManager.Invincible):
    /// a block breaks at once for its whole value and the snake keeps its head.
    /// </summary>
    [AddComponentMenu("SnakeBalls/FuryManager")]
    public class FuryManager : MonoBehaviour
    {
        public static Action onFuryStart;
        public static Action onFuryStop;

        public Color furyColor = new Color(1f, 0.42f, 0.1f);
        public float furyTime = 5f;
        public bool useVibrationWhenInFury = true;
        public int vibrationBlockMinValue = 10; // Blocks from this start value vibrate when broken in fury.

        // Private
        private static FuryManager instance;

        private bool furyInProgress;
        private float furyTimeLeft;

        // Properties
        public static FuryManager Instance { get { return instance; } }

        /// <summary>
        /// No fury in colour mode, where a hit must match the block's colour.
        /// </summary>
        public static bool FuryAvailable
        {
            get { return instance != null && instance.enabled && !ColorModeManager.ModeEnabled; }
        }

        public bool FuryInProgress { get { return furyInProgress; } }

        // Methods
        public void StartFury()
        {
            if (!FuryAvailable)
                return;

            furyTimeLeft = furyTime;

            if (furyInProgress)
                return;

            furyInProgress = true;

            if (onFuryStart != null)
                onFuryStart();
        }

        private void StopFury()
        {
            furyInProgress = false;

            if (onFuryStop != null)
                onFuryStop();
        }

        private void OnLoadGame()
        {
            // A new run never starts in fury.
            if (furyInProgress)
                StopFury();
        }

        // Unity messages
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

        void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
                Game.onLoadGame -= OnLoadGame;
            }
        }

        void Update()
        {
            if (!furyInProgress)
                return;

            // Scaled time, so a pause holds the fury.
            furyTimeLeft -= Time.deltaTime;
            if (furyTimeLeft <= 0)
                StopFury();
        }
    }
}
