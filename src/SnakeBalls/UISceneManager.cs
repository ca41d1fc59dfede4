using System;
using System.Collections;
using System.Collections.Generic;
using GameFramework;
using GameFramework.SimpleGame;
using UnityEngine;

namespace SnakeBalls
{
    /// <summary>
    /// The screens of the game are UI panels, not Unity scenes. Each one is cloned from its prefab
    /// under sceneRoot when it opens and destroyed when it closes, so its Awake and Start run again
    /// on every visit. Open screens form a stack: the last one is the current screen, the ones under
    /// it stay (shown or hidden) until it closes. PKListener.State follows the current screen; the
    /// shop sets its own (ShopView.Start) and EndView sets Playing on a paid revive.
    /// </summary>
    [AddComponentMenu("SnakeBalls/UISceneManager")]
    public class UISceneManager : MonoBehaviour
    {
        public enum SceneName
        {
            StartView,
            GameView,
            EndView,
            ShopView,
            ChanllengeView,
            ChanllengeStartView
        }

        /// <summary>
        /// One open screen: its name and its clone.
        /// </summary>
        private class OpenScene
        {
            public SceneName name;
            public GameObject sceneObj;
        }

        #region Inspector Configured fields

        /// <summary>
        /// Parent of the open screens, under the canvas and below the popups (PromitView).
        /// </summary>
        public Transform sceneRoot;

        public GameObject startViewPre;
        public GameObject gameViewPre;
        public GameObject endViewPre;
        public GameObject shopViewPre;
        public GameObject chanllengeViewPre;
        public GameObject chanllengeStartViewPre;

        #endregion

        #region Fields

        private const int watchAdCoins = 10;
        private const string unlockAllPayCode = "40";

        private static UISceneManager instance;
        private static float screenScale = 1;

        private readonly List<OpenScene> openScenes = new List<OpenScene>();

        #endregion

        #region Properties

        public static UISceneManager Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// How much taller than the 1080x1920 design the screen is: 1 on the design screen. The
        /// camera keeps the width, so blocks are drawn at 1 / ScreenScale.
        /// </summary>
        public static float ScreenScale
        {
            get
            {
                return screenScale;
            }
        }

        /// <summary>
        /// The skin tile selected in the open skin lists (shop grid or end screen row).
        /// </summary>
        public Skin SelectedItem { get; set; }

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
                return;
            }

            if (Screen.width != 0)
            {
                screenScale = ((float)Screen.height / Screen.width) / (1920f / 1080f);
            }
        }

        private void OnEnable()
        {
            Game.onGameOver += OnGameOver;
            Game.onLoadGame += OnLoadGame;
        }

        private void OnDisable()
        {
            Game.onGameOver -= OnGameOver;
            Game.onLoadGame -= OnLoadGame;
        }

        private void Start()
        {
            SwitchScene(SceneName.StartView, true);
        }

        private void Update()
        {
            // GameView.ShowPause toggles the game's pause; the state follows it.
            if (IsCurScene(SceneName.GameView) &&
                (PKListener.State == GameState.Playing || PKListener.State == GameState.Pause))
            {
                PKListener.State = Game.Instance.IsPause ? GameState.Pause : GameState.Playing;
            }
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        #endregion

        #region Scenes

        public SceneName GetCurSceneName()
        {
            return openScenes[openScenes.Count - 1].name;
        }

        public GameObject GetCurSceneObj()
        {
            return openScenes[openScenes.Count - 1].sceneObj;
        }

        /// <summary>
        /// Closes the current screen, and every screen under it when closeAll, then opens scene in
        /// its place.
        /// </summary>
        public void SwitchScene(SceneName scene, bool closeAll = false)
        {
            if (closeAll)
            {
                while (openScenes.Count > 0)
                {
                    CloseCurScene();
                }
            }
            else if (openScenes.Count > 0)
            {
                CloseCurScene();
            }

            OpenSceneObj(scene);
        }

        /// <summary>
        /// Opens scene over the current screen. With overlay the current screen stays shown under
        /// it; otherwise it is hidden until scene closes.
        /// </summary>
        public void ShowScene(SceneName scene, bool overlay)
        {
            if (!overlay && openScenes.Count > 0)
            {
                GetCurSceneObj().SetActive(false);
            }

            OpenSceneObj(scene);
        }

        /// <summary>
        /// Closes the current screen and goes back to the one under it, shown again when showPre.
        /// </summary>
        public void HideScene(bool showPre)
        {
            CloseCurScene();

            if (openScenes.Count > 0)
            {
                if (showPre)
                {
                    GetCurSceneObj().SetActive(true);
                }
                SetSceneState(GetCurSceneName());
            }
        }

        /// <summary>
        /// Leaves the current screen for the one under it (the run, after a revive).
        /// </summary>
        public void BackScene()
        {
            HideScene(true);
        }

        /// <summary>
        /// Hides the screen under the current one (the run under the end screen's results).
        /// </summary>
        public void HidePreScene()
        {
            if (openScenes.Count > 1)
            {
                openScenes[openScenes.Count - 2].sceneObj.SetActive(false);
            }
        }

        /// <summary>
        /// The start screen in place of every open screen (the shop's back button), the run left as
        /// it is.
        /// </summary>
        public void ShowStartView()
        {
            SwitchScene(SceneName.StartView, true);
        }

        private bool IsCurScene(SceneName scene)
        {
            return openScenes.Count > 0 && GetCurSceneName() == scene;
        }

        private GameObject GetScenePrefab(SceneName scene)
        {
            switch (scene)
            {
                case SceneName.StartView:
                    return startViewPre;
                case SceneName.GameView:
                    return gameViewPre;
                case SceneName.EndView:
                    return endViewPre;
                case SceneName.ShopView:
                    return shopViewPre;
                case SceneName.ChanllengeView:
                    return chanllengeViewPre;
                default:
                    return chanllengeStartViewPre;
            }
        }

        /// <summary>
        /// The state is set before the clone wakes, so its Awake and OnEnable already see it.
        /// </summary>
        private void OpenSceneObj(SceneName scene)
        {
            SetSceneState(scene);

            GameObject prefab = GetScenePrefab(scene);
            GameObject sceneObj = Instantiate(prefab, sceneRoot);
            sceneObj.name = prefab.name;

            OpenScene openScene = new OpenScene();
            openScene.name = scene;
            openScene.sceneObj = sceneObj;
            openScenes.Add(openScene);

            // The prefabs are kept inactive; the clone wakes here.
            sceneObj.SetActive(true);
        }

        /// <summary>
        /// Deactivated at once so nothing of it runs or shows for the rest of the frame, then
        /// destroyed (at the end of the frame).
        /// </summary>
        private void CloseCurScene()
        {
            OpenScene openScene = openScenes[openScenes.Count - 1];
            openScenes.RemoveAt(openScenes.Count - 1);

            if (openScene.sceneObj != null)
            {
                openScene.sceneObj.SetActive(false);
                Destroy(openScene.sceneObj);
            }
        }

        private void SetSceneState(SceneName scene)
        {
            switch (scene)
            {
                case SceneName.StartView:
                case SceneName.ChanllengeView:
                case SceneName.ChanllengeStartView:
                    PKListener.State = GameState.OnStart;
                    break;
                case SceneName.GameView:
                    PKListener.State = Game.Instance.IsPause ? GameState.Pause : GameState.Playing;
                    break;
                case SceneName.EndView:
                    PKListener.State = GameState.OnEnd;
                    break;
                // The shop turns OnStart into OnStore and OnEnd into OnStoreSecond itself.
            }
        }

        #endregion

        #region Game flow

        /// <summary>
        /// 贪吃蛇模式: the start screen (or the challenge's) gives way to the run.
        /// </summary>
        public void CallStartSnake()
        {
            StartRun(false);
        }

        /// <summary>
        /// 球球模式: the same run with coloured balls.
        /// </summary>
        public void CallStartBall()
        {
            StartRun(true);
        }

        /// <summary>
        /// A new run in the same mode, straight from the results.
        /// </summary>
        public void Restart()
        {
            SaveGameTime();
            StartRun(ColorModeManager.ModeEnabled);
        }

        /// <summary>
        /// Leaves the run (or a challenge) for the start screen, a new run loaded behind it.
        /// </summary>
        public void BackToHome()
        {
            SaveGameTime();
            if (ChallengeManager.CustomChallengeModel)
            {
                ChallengeManager.Instance.LeaveChallenges();
            }

            Game.Instance.Restart();
            SwitchScene(SceneName.StartView, true);
        }

        /// <summary>
        /// Clears the board before the snake goes on after a revive. Self kills: no score, no fury.
        /// </summary>
        public void ClearAllBlock()
        {
            // Backwards, since a killed block leaves the list.
            for (int i = BlockManager.Instance.Blocks.Count - 1; i >= 0; i--)
            {
                BlockManager.Instance.Blocks[i].Kill(true);
            }
        }

        /// <summary>
        /// Free revive for a rewarded ad. onResult hears the answer first (EndView closes itself
        /// on true); on true the run then goes on where the snake died.
        /// </summary>
        public void ReviveBtnClick(Action<bool> onResult)
        {
            ShowRewardedAd(success =>
            {
                onResult(success);
                if (success)
                {
                    // The same order as EndView's paid revive.
                    PKListener.State = GameState.Playing;
                    ClearAllBlock();
                    ContinueManager.Instance.OnRewardedAdEnd(true);
                    BackScene();
                }
            });
        }

        /// <summary>
        /// A loaded run that has not started and is in the wanted mode is started as it is;
        /// otherwise a new one is loaded first.
        /// </summary>
        private void StartRun(bool colorMode)
        {
            bool reload = !Game.Instance.IsGameLoaded || Game.Instance.IsGameStarted || Game.Instance.IsGameOver ||
                          ColorModeManager.ModeEnabled != colorMode;
            ColorModeManager.ModeEnabled = colorMode;
            if (reload)
            {
                Game.Instance.Restart();
            }

            SwitchScene(SceneName.GameView, true);
            Game.Instance.StartGame();
        }

        /// <summary>
        /// The run's time is kept as a record if longer (challenges keep none).
        /// </summary>
        private void SaveGameTime()
        {
            if (!ChallengeManager.CustomChallengeModel && GameView.Instance != null)
            {
                GameView.Instance.SetGameTime();
            }
        }

        private void OnGameOver()
        {
            StartCoroutine(ShowEndViewAfterGameOver());
        }

        /// <summary>
        /// Waits a frame, so a challenge goal that the death decides (DieQuick) reports first. A
        /// challenge already decided ends through ChallengeManager, not through the end screen.
        /// </summary>
        private IEnumerator ShowEndViewAfterGameOver()
        {
            yield return null;

            if (!Game.Instance.IsGameOver || !IsCurScene(SceneName.GameView))
            {
                yield break;
            }
            if (ChallengeManager.CustomChallengeModel && !ChallengeManager.CustomChallengeInProgress)
            {
                yield break;
            }

            ShowScene(SceneName.EndView, true);
        }

        /// <summary>
        /// ChanllengeView.BackButtonClick leaves challenge mode and restarts the game: the new run
        /// loaded outside challenge mode brings the start screen back.
        /// </summary>
        private void OnLoadGame()
        {
            if (IsCurScene(SceneName.ChanllengeView) && !ChallengeManager.CustomChallengeModel)
            {
                SwitchScene(SceneName.StartView, true);
            }
        }

        #endregion

        #region SDK

        /// <summary>
        /// Ten coins for a rewarded ad, at most ShopView.watchAdTimes a day (PrefData.ADTimes).
        /// </summary>
        public void WatchAds(Action<bool> onResult)
        {
            if (PrefData.ADTimes >= ShopView.watchAdTimes)
            {
                onResult(false);
                return;
            }

            ShowRewardedAd(success =>
            {
                if (success)
                {
                    PrefData.ADTimes++;
                    PlayerPrefs.SetInt("ADTimes", PrefData.ADTimes);
                    PrefData.AddCoins(watchAdCoins);
                    PromitMsg("获取金币成功");
                }
                else
                {
                    PromitMsg("暂无广告，请稍后再试");
                }
                onResult(success);
            });
        }

        /// <summary>
        /// A successful share stops the end screen's share prompt (shareSate "true").
        /// </summary>
        public void Share()
        {
            Application.CaptureScreenshot("Sceenshot.png");
            string text = "我的最高分是" + ScoreManager.Instance.BestScore + "分，快来挑战我吧！";
            TJSDKBase.Instance.Share(text, Application.persistentDataPath + "/Sceenshot.png", "一起来玩吧", "", success =>
            {
                if (success)
                {
                    PlayerPrefs.SetString("shareSate", "true");
                }
            }, null);
        }

        /// <summary>
        /// Rating: the end screen's rate prompt is not shown again (isgame "false").
        /// </summary>
        public void Evaluate()
        {
            TJSDKBase.Instance.RateGame(BelviNia.Rate.RateApp.Channel.sougou);
            PlayerPrefs.SetString("isgame", "false");
        }

        public void ShowRank()
        {
            TJSDKBase.Instance.ReportScore("Score", ScoreManager.Instance.BestScore);
            TJSDKBase.Instance.ShowLeaderboard();
        }

        /// <summary>
        /// Pays for every skin (PrefData.UnlockAllSkin); onResult hears whether it was paid.
        /// </summary>
        public void UnlockAll(Action<bool> onResult)
        {
            TJSDKBase.Instance.PayAndroid(unlockAllPayCode, "解锁全部皮肤", "1-个", success =>
            {
                if (success)
                {
                    PrefData.UnlockAllSkin();
                    CoinPriceMin();
                    PromitMsg("购买成功，已解锁全部皮肤");
                }
                else
                {
                    PromitMsg("购买失败");
                }
                onResult(success);
            });
        }

        /// <summary>
        /// The rewarded ad if one is ready, else an interstitial, as ShopView.WatchAds does;
        /// callback(false) when there is none.
        /// </summary>
        public void ShowRewardedAd(Action<bool> callback)
        {
            if (TJSDKBase.Instance.IsIncentReady())
            {
                TJSDKBase.Instance.ShowIncent(callback, null);
            }
            else if (TJSDKBase.Instance.IsInsertReady())
            {
                TJSDKBase.Instance.ShowInsert(callback);
            }
            else
            {
                callback(false);
            }
        }

        #endregion

        #region Skins and prompts

        public void PromitMsg(string message)
        {
            PromitView._instance.Toast(message);
        }

        /// <summary>
        /// A locked coin skin the player can afford: bought only after a yes. Skin.DoubleClick makes
        /// it the current skin right after this call, so a no puts the previous one back.
        /// </summary>
        public void ConfirmBought(Skin skin)
        {
            int previousSkin = PrefData.GetCurrentSkin();
            PromitView._instance.Hint("是否花费" + skin.SkinPrice + "金币购买该皮肤？", () =>
            {
                PrefData.ReduceCoins(skin.SkinPrice);
                skin.BeBought();
                // The new skin takes the selection (board and shake) from the previous one.
                skin.OnItemSelect(skin);
            }, () =>
            {
                PrefData.UpdateCurrentSkin(previousSkin);
                if (PKListener.State == GameState.OnStore)
                {
                    BallSnake.Instance.UpdataSkin();
                }
            }, "确定", "取消");
        }

        /// <summary>
        /// Share skins are unlocked by watching a video.
        /// </summary>
        public void PromitShare()
        {
            if (!TJSDKBase.Instance.IsIncentReady())
            {
                PromitMsg("暂无视频，请稍后再试");
                return;
            }

            PromitView._instance.Hint("观看一段视频即可解锁该皮肤", () =>
            {
                TJSDKBase.Instance.ShowIncent(success =>
                {
                    if (success)
                    {
                        UnlockShareSkins();
                    }
                    else
                    {
                        PromitMsg("视频未看完，解锁失败");
                    }
                }, null);
            }, () =>
            {
                // 取消: nothing is unlocked; ClickNo has already closed the hint.
            }, "观看", "取消");
        }

        /// <summary>
        /// Brings the lock, price and board of every skin tile in the open lists (shop grid, end
        /// screen row) up to date with the saved skins and the selection.
        /// </summary>
        public void UpdateSkins()
        {
            if (ShopItems._instance != null)
            {
                UpdateSkins(ShopItems._instance.skins);
            }
            if (ShowedList._instance != null)
            {
                UpdateSkins(ShowedList._instance.skins);
            }
        }

        /// <summary>
        /// Stores the cheapest locked skin price the way ShopItems does (0 when none is locked).
        /// </summary>
        public void CoinPriceMin()
        {
            int priceMin = -1;
            for (int i = 0; i < SkinConfig.Instance.Infos.Count; i++)
            {
                SkinInfo info = SkinConfig.Instance.Infos[i];
                if (PrefData.IsLockedSkin(info.skinIndex) && (priceMin < 0 || info.skinPrice < priceMin))
                {
                    priceMin = info.skinPrice;
                }
            }

            PrefData.SetPriceMin(priceMin < 0 ? 0 : priceMin);
        }

        /// <summary>
        /// The coin packs are in the shop: opened over the end screen, in place of a menu screen.
        /// </summary>
        public void OnBuyCoinView()
        {
            SceneName cur = GetCurSceneName();
            if (cur == SceneName.ShopView || cur == SceneName.GameView)
            {
                return;
            }

            if (cur == SceneName.EndView)
            {
                ShowScene(SceneName.ShopView, true);
            }
            else
            {
                SwitchScene(SceneName.ShopView, true);
            }
        }

        private void UpdateSkins(Skin[] skins)
        {
            for (int i = 0; i < skins.Length; i++)
            {
                Skin skin = skins[i];
                skin.IsLocked = PrefData.IsLockedSkin(skin.SkinIndex);
                // As Skin.Init shows them: share skins never show the lock, unlocked ones no price.
                skin.LockImg.SetActive(skin.IsLocked && skin.skinGetWay != SkinGetWay.share);
                if (!skin.IsLocked)
                {
                    skin.SkinPriceText.gameObject.SetActive(false);
                }
                skin.Board.SetActive(skin == SelectedItem);
            }
        }

        private void UnlockShareSkins()
        {
            for (int i = 0; i < SkinConfig.Instance.Infos.Count; i++)
            {
                SkinInfo info = SkinConfig.Instance.Infos[i];
                if (info.skinGetWay == SkinGetWay.share && PrefData.IsLockedSkin(info.skinIndex))
                {
                    PrefData.BoughtSkin(info.skinIndex);
                }
            }

            UpdateSkins();
            CoinPriceMin();
            PromitMsg("解锁成功");
        }

        #endregion
    }
}
