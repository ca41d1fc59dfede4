using UnityEngine;

namespace GameFramework
{
    /// <summary>
    /// A component that follows the Game's runs. It registers with the Game when it wakes and
    /// leaves when destroyed; override the hooks instead of Awake and OnDestroy.
    /// </summary>
    public class GameBehaviour : MonoBehaviour
    {
        #region Fields

        private int loadCount;
        private bool firstLevelStart;

        #endregion

        #region Properties

        /// <summary>
        /// True while this behaviour is on its first load (the first run it takes part in).
        /// </summary>
        protected bool FirstLevelStart { get { return firstLevelStart; } }

        #endregion

        #region Hooks

        protected virtual void OnAwake()
        {
        }

        protected virtual void OnAwakeEnd()
        {
        }

        protected virtual void OnLoadGame()
        {
        }

        #endregion

        #region Methods

        internal void LoadGame()
        {
            firstLevelStart = loadCount == 0;
            loadCount++;
            OnLoadGame();
        }

        #endregion

        #region MonoBehaviour Callbacks

        protected void Awake()
        {
            Game.Register(this);
            OnAwake();
        }

        protected void OnDestroy()
        {
            Game.Unregister(this);
            OnAwakeEnd();
        }

        #endregion
    }
}
