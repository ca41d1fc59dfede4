/*
 * Runs the challenge mode through static flags and events. StartCustomChallenge sets the flags,
 * raises onChallengeEnd for any previous run, stores the index, enables the spawner, restarts the
 * game and sends analytics. NotifyChallengeCompleted ends a run once. On success it saves
 * completion and clears blocks, bars and ball items. Either outcome then waits
 * challengeCompletionDelay seconds before ending the game and switching to the challenge view. A
 * confirmed game over during a challenge leaves the same way at once.
 */
using System;
using DG.Tweening;
using GameFramework.SimpleGame;
using UniSkin;
using UnityEngine;

namespace SnakeBalls
{
	[AddComponentMenu("SnakeBalls/ChallengeManager")]
	public class ChallengeManager : MonoBehaviour
	{
        /// <summary>
        /// Cleared by completion, game-over confirmation and LeaveChallenges;
        /// NotifyChallengeCompleted and OnGameOverConfirmed return early while it is false, so each
        /// run ends at most once.
        /// </summary>
        private static bool customChallengeInProgress;

		#region Events

		public static Action onChallengeStart;
		public static Action<bool> onChallengeCompleted;
		public static Action onChallengeCompletedEnd;
		public static Action onChallengeEnd;

		#endregion

		#region Inspector Configured fields

		public Spawner spawner;
		public SkinSelector noChallengeSelector;
        /// <summary>
        /// Seconds passed to Invoke between the completion notice and the end handler.
        /// </summary>
        public float challengeCompletionDelay = 3f;

		#endregion

		#region Fields

        /// <summary>
        /// Zero-based; analytics names and level strings use index + 1.
        /// </summary>
        public static int curChallengeIndex;
		private static ChallengeManager instance;

		public string shopName = "Challenges";

        /// <summary>
        /// Stays true after a run ends; only LeaveChallenges, through StartNoChallenge, clears it.
        /// </summary>
        public static bool CustomChallengeModel;
        /// <summary>
        /// Both end handlers set this before calling GameOver, so it already holds the result
        /// during that call.
        /// </summary>
        public static bool CompletedChallenge;      //是否完成挑战

        public static ChanllengeGoalData.GoalData curChallengeGoalData;    //当前挑战目标
        #endregion


        #region Properties
        public static ChallengeManager Instance
		{
			get
			{
				return ChallengeManager.instance;
			}
		}

		public static bool CustomChallengeInProgress
		{
			get
			{
                return ChallengeManager.customChallengeInProgress;
			}
		}
        #endregion

        #region Methods

        /// <summary>
        /// Only resets the two static flags.
        /// </summary>
        public void LeaveChallenges()
		{
			this.StartNoChallenge();
		}

		/// <summary>
		/// The flags are set before StartChallenge, so onChallengeEnd listeners and the restart
		/// already see challenge mode.
		/// </summary>
		public void StartCustomChallenge(int challengeIndex)
		{
            customChallengeInProgress = true;

            ChallengeManager.CustomChallengeModel = true;
            this.StartChallenge(challengeIndex);
		}
        #endregion
        #region Custom Methods

        /// <summary>
        /// Clearing the in-progress flag makes repeat calls do nothing until a new challenge
        /// starts.
        /// </summary>
        public void NotifyChallengeCompleted(bool success)
		{
            Debug.Log("NotifyChallengeCompleted:" + success);
            if (!ChallengeManager.customChallengeInProgress)
			{
				return;
			}

            ChallengeManager.customChallengeInProgress = false;
            GameView.Instance.ShowChanllengeSuccess(success);
            if (success)
            {
                ChallengeCompletionSave.SetChallengeCompleted(ChallengeManager.curChallengeIndex);
                // Kill(true) raises no kill event and starts no fury. Each loop runs from the end,
                // so the index stays valid if an item leaves its list when pooled.
                for (int i = BlockManager.Instance.Blocks.Count - 1; i >= 0; i--)
                {
                    BlockManager.Instance.Blocks[i].Kill(true);
                }
                for (int i = BarManager.Instance.Bars.Count - 1; i >= 0; i--)
                {
                    BarManager.Instance.Bars[i].DestroyPoolInstance();
                }
                for (int i = BallItemManager.Instance.BallItems.Count - 1; i >= 0; i--)
                {
                    BallItemManager.Instance.BallItems[i].DestroyPoolInstance();
                }
                // The spawner is disabled on both outcomes; it is re-enabled only by
                // StartChallenge.
                this.spawner.enabled = false;
                // Invoke finds the method by its name string, so renaming ChallengeSuccessEnd
                // would break this call without a compile error.
                Invoke("ChallengeSuccessEnd", challengeCompletionDelay);
            }
            else
            {
                this.spawner.enabled = false;
                Invoke("ChallengeFailedEnd", challengeCompletionDelay);
            }

            // Listeners run right away, before the delayed end handler fires.
            if (ChallengeManager.onChallengeCompleted != null)
			{
				ChallengeManager.onChallengeCompleted(success);
			}
		}

		#endregion

		#region MonoBehaviour Callbacks
		private void Awake()
		{
			if (ChallengeManager.instance == null)
			{
				ChallengeManager.instance = this;
			}
			else
			{
				Debug.LogWarning("A singleton can only be instantiated once!");
				UnityEngine.Object.Destroy(base.gameObject);
			}
		}

		private void Start()
		{
            // Paired with the removal in OnDestroy, so a destroyed manager is not left subscribed
            // to the static event.
            global::GameFramework.SimpleGame.ContinueManager.onGameOverConfirmed += this.OnGameOverConfirmed;
		}

		private void OnDestroy()
		{
			if (ChallengeManager.instance == this)
			{
				ChallengeManager.instance = null;
			}
            global::GameFramework.SimpleGame.ContinueManager.onGameOverConfirmed -= this.OnGameOverConfirmed;
		}

		private void OnGameOverConfirmed()
		{
            // Game overs outside a running challenge are ignored.
            if (!ChallengeManager.customChallengeInProgress)
			{
				return;
			}
            Debug.Log("OnGameOverConfirmed");

            Umeng.GA.FinishLevel("level" + (curChallengeIndex + 1)); //-------------------关卡结束

            ChallengeManager.customChallengeInProgress = false;
            UISceneManager.Instance.SwitchScene(UISceneManager.SceneName.ChanllengeView, true);

            ChallengePopUpManager.Instance.popUp.Open(ChallengeManager.curChallengeIndex);
            GameFramework.Game.Instance.CallManualLoadGameEnd(); //调用结束游戏 LoadGameEnd
        }

		#endregion

        /// <summary>
        /// Failure path: clears CompletedChallenge, ends the game, switches to the challenge view
        /// and reopens this challenge's pop-up.
        /// </summary>
        private void ChallengeFailedEnd()
        {
            Debug.Log("ChallengeFailedEnd");
            ChallengeManager.CompletedChallenge = false;

            GameFramework.Game.Instance.GameOver();
            UISceneManager.Instance.SwitchScene(UISceneManager.SceneName.ChanllengeView, true);

            ChallengePopUpManager.Instance.popUp.Open(ChallengeManager.curChallengeIndex);
            global::GameFramework.Game.Instance.CallManualLoadGameEnd(); //调用结束游戏 LoadGameEnd
        }

        /// <summary>
        /// Success path: sends analytics, ends the game, shows an interstitial if one is ready and
        /// ads are not disabled, then switches view. Unlike failure, it neither reopens the pop-up
        /// nor calls CallManualLoadGameEnd.
        /// </summary>
        private void ChallengeSuccessEnd()
        {
            Debug.Log("ChallengeSuccessEnd");

            TJSDKBase.Instance.AnalyzeEvent("challenge" + (curChallengeIndex + 1));
            Umeng.GA.FinishLevel("level" + (curChallengeIndex + 1)); //-------------------关卡结束

            ChallengeManager.CompletedChallenge = true;
            GameFramework.Game.Instance.GameOver();
            if (TJSDKBase.Instance.IsInsertReady() && !PrefData.IsNoAD())
            {
                TJSDKBase.Instance.ShowInsert();
            }

            UISceneManager.Instance.SwitchScene(UISceneManager.SceneName.ChanllengeView, true);
        }

        private void ReturnToChallengeSelectionMenu()
        {
            this.StopCustomChallenge();
            global::GameFramework.Game.Instance.CallManualLoadGameEnd(); //调用结束游戏 LoadGameEnd
        }

        /// <summary>
        /// CompletedChallenge is reset only when onChallengeStart has a listener; with none,
        /// neither the reset nor the event happens.
        /// </summary>
        public void OnChallengeStart()
        {
            if (ChallengeManager.onChallengeStart != null)
            {
                Debug.Log("#######  OnChallengeStart");
                ChallengeManager.CompletedChallenge = false;

                ChallengeManager.onChallengeStart();
            }
        }

        private void OnChallengeEnd()
        {
            if (ChallengeManager.onChallengeEnd != null)
            {
                Debug.Log("#######  OnChallengeEnd");
                ChallengeManager.onChallengeEnd();
            }
        }

        private void StartNoChallenge()
        {
            ChallengeManager.customChallengeInProgress = false;
            ChallengeManager.CustomChallengeModel = false;
        }


        private void StopCustomChallenge()
        {
            this.EndChallenge();
            GameFramework.Game.Instance.Restart();
        }

        /// <summary>
        /// onChallengeEnd for any previous run comes first, then the index and spawner are set
        /// before Restart, so the restarted game runs with the new index.
        /// </summary>
        private void StartChallenge(int challengeIndex)
        {
            this.EndChallenge();
            ChallengeManager.curChallengeIndex = challengeIndex;
            this.spawner.enabled = true;

            GameFramework.Game.Instance.Restart();

            // The switch on the one-based number sends a per-challenge event for numbers 1 to 15
            // and none for others; the "level" events below are sent for every index.
            switch (ChallengeManager.curChallengeIndex + 1)
            {
                case 1:
                    TJSDKBase.Instance.AnalyzeEvent("FKMS_DYG_DJ");
                    break;
                case 2:
                    TJSDKBase.Instance.AnalyzeEvent("FKMS_DEG_DJ");
                    break;
                case 3:
                    TJSDKBase.Instance.AnalyzeEvent("FKMS_DSG_DJ");
                    break;
                case 4:
                    TJSDKBase.Instance.AnalyzeEvent("FKMS_DSIG_DJ");
                    break;
                case 5:
                    TJSDKBase.Instance.AnalyzeEvent("FKMS_DWG_DJ");
                    break;
                case 6:
                    TJSDKBase.Instance.AnalyzeEvent("FKMS_DLG_DJ");
                    break;
                case 7:
                    TJSDKBase.Instance.AnalyzeEvent("FKMS_DQG_DJ");
                    break;
                case 8:
                    TJSDKBase.Instance.AnalyzeEvent("FKMS_DBG_DJ");
                    break;
                case 9:
                    TJSDKBase.Instance.AnalyzeEvent("FKMS_DJG_DJ");
                    break;
                case 10:
                    TJSDKBase.Instance.AnalyzeEvent("FKMS_DSHIG_DJ");
                    break;
                case 11:
                    TJSDKBase.Instance.AnalyzeEvent("FKMS_DSYG_DJ");
                    break;
                case 12:
                    TJSDKBase.Instance.AnalyzeEvent("FKMS_DSEG_DJ");
                    break;
                case 13:
                    TJSDKBase.Instance.AnalyzeEvent("FKMS_DSSG_DJ");
                    break;
                case 14:
                    TJSDKBase.Instance.AnalyzeEvent("FKMS_DSGEG_DJ");
                    break;
                case 15:
                    TJSDKBase.Instance.AnalyzeEvent("FKMS_DSWG_DJ");
                    break;
            }
            TJSDKBase.Instance.AnalyzeEvent("level" + (curChallengeIndex + 1));
            Umeng.GA.StartLevel("level" + (curChallengeIndex + 1));
        }

        /// <summary>
        /// Raising onChallengeEnd is skipped when no listener is attached.
        /// </summary>
        private void EndChallenge()
		{
			this.OnChallengeEnd();
		}

    }
}
