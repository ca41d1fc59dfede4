using GameFramework;
using UniSkin;
using UnityEngine;

namespace SnakeBalls
{
    /// <summary>
    /// Common base of the challenge goals that GameView adds for a level. Each goal measures its
    /// own progress from the game's events while the run goes on, and ends either Succeeded or
    /// Failed, once: after that nothing changes. SkinItemApplicator_ChallengeProgressionCounter
    /// shows the progress, SkinItemApplicator_ChallengeCompletionChecker reports the outcome.
    /// </summary>
    public abstract class SkinItem_ChallengeGoal : SkinItemBase
    {
        #region Fields

        private bool succeeded;
        private bool failed;
        private float runTime;

        #endregion

        #region Properties

        public bool Succeeded
        {
            get
            {
                return this.succeeded;
            }
        }

        public bool Failed
        {
            get
            {
                return this.failed;
            }
        }

        public bool Decided
        {
            get
            {
                return this.succeeded || this.failed;
            }
        }

        /// <summary>
        /// The run is going: started, not over. Paused time does not count (no deltaTime).
        /// </summary>
        protected bool Running
        {
            get
            {
                return Game.Instance.IsGameStarted;
            }
        }

        /// <summary>
        /// Seconds the run has been going since the goal was added.
        /// </summary>
        protected float RunTime
        {
            get
            {
                return this.runTime;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The progress as the game view shows it, e.g. "12/30".
        /// </summary>
        public abstract string GetProgressText();

        /// <summary>
        /// Called every frame until the goal is decided.
        /// </summary>
        protected abstract void CheckGoal();

        protected void Succeed()
        {
            if (!this.Decided)
            {
                this.succeeded = true;
            }
        }

        protected void Fail()
        {
            if (!this.Decided)
            {
                this.failed = true;
            }
        }

        /// <summary>
        /// Whole seconds left of a time limit, never below 0.
        /// </summary>
        protected int SecondsLeft(int time)
        {
            return Mathf.CeilToInt(Mathf.Max(0, time - this.runTime));
        }

        #endregion

        #region MonoBehaviour Callbacks

        // Protected, not private, so the engine finds it on the derived goals.
        protected void Update()
        {
            if (this.Decided)
            {
                return;
            }

            if (this.Running)
            {
                this.runTime += Time.deltaTime;
            }
            this.CheckGoal();
        }

        #endregion
    }
}
