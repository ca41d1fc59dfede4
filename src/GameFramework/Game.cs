using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameFramework
{
    /// <summary>
    /// The run's state machine, one in the scene. Start loads the first run; a loaded run waits
    /// for StartGame, ends with GameOver (ContinueGame undoes it), and Restart loads a new one.
    /// Every GameBehaviour hears the loads in the order it registered (its Awake order).
    /// </summary>
    [AddComponentMenu("GameFramework/Game")]
    public class Game : MonoBehaviour
    {
        #region Events

        public static Action onLoadGame;
        public static Action onGameOver;

        #endregion

        #region Fields

        // Static so behaviours that wake before the Game can register.
        private static readonly List<GameBehaviour> behaviours = new List<GameBehaviour>();
        private static Game instance;

        private bool isGameLoaded;
        private bool isGameStarted;
        private bool isPause;
        private bool isGameOver;

        #endregion

        #region Properties

        public static Game Instance { get { return instance; } }

        public bool IsGameLoaded { get { return isGameLoaded; } }
        public bool IsGameStarted { get { return isGameStarted; } }
        public bool IsPause { get { return isPause; } }
        public bool IsGameOver { get { return isGameOver; } }

        #endregion

        #region Methods

        /// <summary>
        /// The loaded run begins: the snake starts climbing.
        /// </summary>
        public void StartGame()
        {
            isGameStarted = true;
        }

        /// <summary>
        /// Ends the run once; a second call while over does nothing.
        /// </summary>
        public void GameOver()
        {
            if (isGameOver)
                return;

            isGameOver = true;
            isGameStarted = false;

            if (onGameOver != null)
                onGameOver();
        }

        /// <summary>
        /// Undoes the game over: the same run goes on.
        /// </summary>
        public void ContinueGame()
        {
            isGameOver = false;
            isGameStarted = true;
        }

        /// <summary>
        /// Toggles the pause; time stands still while paused.
        /// </summary>
        public void PauseGame()
        {
            isPause = !isPause;
            Time.timeScale = isPause ? 0 : 1;
        }

        /// <summary>
        /// Ends the current load, if any, and loads a new run that waits for StartGame.
        /// </summary>
        public void Restart()
        {
            if (isGameLoaded)
                CallManualLoadGameEnd();

            LoadGame();
        }

        /// <summary>
        /// Ends the current load: no run is loaded or started until the next load. Nothing happens
        /// when no run is loaded.
        /// </summary>
        public void CallManualLoadGameEnd()
        {
            if (!isGameLoaded)
                return;

            isGameLoaded = false;
            isGameStarted = false;
        }

        internal static void Register(GameBehaviour behaviour)
        {
            behaviours.Add(behaviour);
        }

        internal static void Unregister(GameBehaviour behaviour)
        {
            behaviours.Remove(behaviour);
        }

        private void LoadGame()
        {
            isGameLoaded = true;
            isGameStarted = false;
            isGameOver = false;
            // A new run never starts paused.
            if (isPause)
            {
                isPause = false;
                Time.timeScale = 1;
            }

            // A copy, since a behaviour may create or destroy others while loading.
            foreach (var behaviour in behaviours.ToArray())
                behaviour.LoadGame();

            if (onLoadGame != null)
                onLoadGame();
        }

        #endregion

        #region MonoBehaviour Callbacks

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

        private void Start()
        {
            if (instance == this)
                LoadGame();
        }

        private void OnDestroy()
        {
            if (instance == this)
                instance = null;
        }

        #endregion
    }
}
