/*
 * Drives the game-over screen. When it starts, it does one of three things, depending on two flags
 * kept on GameView: offer one free revive, offer a paid revive with a countdown, or go straight to
 * the results. The revive paths pause the game with Time.timeScale and hand off to UISceneManager
 * or the payment call. On success they destroy this view so play can resume; on refusal or timeout
 * they fall through to CoutinueClick, which shows the results panel or, in challenge mode, returns
 * to the challenge screen. The results panel fades in through a CanvasGroup tween, refreshes the
 * coin count and may pop up a rate or share panel. The static fields Instance, DiedCount and
 * oneOrSel outlive any one view, and the coin label follows PrefData.CoinChange from Start until
 * OnDestroy.
 */
using System.Collections;
using DG.Tweening;
using GameFramework.SimpleGame;
using BelviNia;
using BelviNia.EvviTec.Ads;
using Umeng;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace SnakeBalls
{
    public class EndView : MonoBehaviour
    {
        public Transform removeAds;
        public Transform rank;
        public Transform rate;
        public Transform shop;
        public Text reviveTimesText;
        public GameObject reviveObj;
        public GameObject reviveBtnObj;
        public GameObject continueObj;
        public Button reviveBtn;
        public Button continueBtn;
        public Image shadow;
        public Text continueText;
        public Transform feihuaPanel;
        public Transform endResult;
        public GameObject endPanel;
        public GameObject shareBtn;

        public Text coinText;
        public Text coinAddAnim;
        public Text coinAddHint;
        public GameObject coinTextGo;
        public GameObject skinsGo;
        public GameObject adWatchGo;
        private Vector3 endResultPos;
        private Vector3 continueTextPos;
        private Vector3 targetPosition;
        private Vector3 startPosition;
        public ScrollRect scroll;
        public GameObject allUnlock; // 解锁全部时隐藏，因为是选中的状态解锁需要刷新
        public GameObject finshGameGo;
        /// <summary>
        /// Set in Awake to the most recently created view, so other code can reach the current end
        /// screen.
        /// </summary>
        public static EndView Instance;
        public Text endUnlockAll;
        public Text endUnlockAllPrice;
        public Text endRestart;
        public Text endBack;
        public Text endRevive;
        public Text endContinue;
        public Text reviceText;
        /// <summary>
        /// Static, so it keeps counting across views; ShowEndView adds one on every call.
        /// </summary>
        public static int DiedCount;
        public GameObject rateGo;
        public Button rateBtn;
        public Button rateCloseBtn;
        public GameObject sharePanelGo;
        public Button sharePanelBtn;
        public Button shareCloseBtn;
        public GameObject promiObj;
        public Button closeBtn;
        /// <summary>
        /// ReviveClick sets this after a successful rewarded revive, so the next revive click goes
        /// to the paid path; CoutinueClick resets it to false.
        /// </summary>
        public static bool oneOrSel;


        void Awake()
        {
            Instance = this;
            Localization();
            shareBtn.SetActive(false);
            adWatchGo.SetActive(false);
            if (PrefData.IsNoAD())
            {
                adWatchGo.SetActive(false);
            }

            rank.gameObject.SetActive(false);
            removeAds.gameObject.SetActive(false);
            rate.gameObject.SetActive(false);

            // Centres the shop button horizontally while keeping its height.
            shop.transform.localPosition = new Vector3(0, shop.transform.localPosition.y, 0);

            closeBtn.onClick.AddListener(() => { promiObj.SetActive(false); });
            rateBtn.onClick.AddListener(() =>
            {
                // Rating stores "isgame" as the string "false" and only calls WaitRateStart while
                // the stored RateState is 0, which is also the default when the key is absent.
                TJSDKBase.Instance.RateGame(BelviNia.Rate.RateApp.Channel.sougou);
                rateGo.SetActive(false);
                PlayerPrefs.SetString("isgame", "false");
                if (PlayerPrefs.GetInt("RateState") == 0)
                {
                    TJSDKBase.Instance.WaitRateStart();
                }
            });
            rateCloseBtn.onClick.AddListener(() => { rateGo.SetActive(false); });

            sharePanelBtn.onClick.AddListener(() =>
            {
                Share();
                sharePanelGo.SetActive(false);
            });
            shareCloseBtn.onClick.AddListener(() => { sharePanelGo.SetActive(false); });
        }

        private void Localization()
        {
            endUnlockAll.text = ZHLocalization.GetString("key_009");
            // The price text is appended literally after the localised label, not looked up.
            endUnlockAllPrice.text = ZHLocalization.GetString("key_015") + "￥40";
            endRestart.text = ZHLocalization.GetString("key_011");
            endBack.text = ZHLocalization.GetString("key_012");
            endRevive.text = ZHLocalization.GetString("key_007") + "\n" + ZHLocalization.GetString("key_008");
            endContinue.text = ZHLocalization.GetString("key_021");
        }

        void Start()
        {
            // With ads removed, the remove-ads button is hidden and rank and rate move to x -150
            // and 0 to take its space.
            if (PrefData.IsNoAD())
            {
                removeAds.gameObject.SetActive(false);
                rank.localPosition = new Vector3(-150, rank.localPosition.y, rank.localPosition.z);
                rate.localPosition = new Vector3(0, rate.localPosition.y, rate.localPosition.z);
            }

            // Runs once per view, so which panel a death shows is decided when the view is
            // created.
            ShowRevivePanel();
            // Paired with the unsubscribe in OnDestroy; without it the static event would keep
            // calling into a destroyed view's Text.
            PrefData.CoinChange += CoinChange;
        }

        void OnDestroy()
        {
            PrefData.CoinChange -= CoinChange;
        }

        private void CoinChange()
        {
            coinText.text = PrefData.GetCoins().ToString();
        }

        private void ShowRevivePanel()
        {
            // The free revive is offered once per game: the flag is set to true below, so the next
            // death skips here. After that, a death goes to the paid offer the first time and
            // straight to the results once hasPayRevive is set.
            if (!GameView.Instance.hasRevive && !PrefData.IsNoAD())
            {
                reviveObj.gameObject.SetActive(true);
                continueObj.gameObject.SetActive(true);

                skinsGo.gameObject.SetActive(false);
                endResult.gameObject.SetActive(false);
                endPanel.gameObject.SetActive(false);
                // Starts fully transparent and tweens the CanvasGroup alpha to 1 over 0.5 s.
                gameObject.GetComponent<CanvasGroup>().alpha = 0;
                DOTween.To(() => { return gameObject.GetComponent<CanvasGroup>().alpha; },
                        x => { gameObject.GetComponent<CanvasGroup>().alpha = x; }, 1, 0.5f)
                    .SetEase(Ease.Linear);

                shadow.color = new Color(shadow.color.r, shadow.color.g, shadow.color.b, 0);
                reviceText.text = "免费复活";
                continueText.color = Color.white;
                // Pulses the continue text between full alpha and 0.2, every 0.8 s, with no end;
                // HideEndView kills it.
                continueText.DOFade(0.2f, 0.8f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
                GameView.Instance.hasRevive = true;
            }
            else
            {
                if (GameView.Instance.hasPayRevive)
                {
                    CoutinueClick();
                }
                else
                {
                    ShowPayRevive();
                }
            }
        }

        /// <summary>
        /// Counts 3, 2, 1, 0 one second apart. At 0 it waits another 0.5 s, disables the revive
        /// button, fades the revive panel out over 0.3 s and then waits 1 s more before continuing,
        /// about 4.5 s in all. WaitForSeconds uses scaled time, so this countdown stands still
        /// while PayReviveClick holds Time.timeScale at 0.
        /// </summary>
        private IEnumerator ShowCounter()
        {
            reviveObj.GetComponent<CanvasGroup>().alpha = 1;
            reviveBtnObj.GetComponent<RectTransform>().localScale = Vector3.one;
            reviveBtnObj.transform.DOScale(0.9f, 0.5f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo)
                .SetDelay(0.2f);
            for (var i = 3; i >= 0; i--)
            {
                reviveTimesText.text = i.ToString();
                if (i == 0)
                {
                    yield return new WaitForSeconds(0.5f);
                    // Disabled before the fade so the button can't be pressed while it disappears.
                    reviveBtn.enabled = false;

                    DOTween.To(() => { return reviveObj.GetComponent<CanvasGroup>().alpha; },
                            x => { reviveObj.GetComponent<CanvasGroup>().alpha = x; }, 0, 0.3f)
                        .SetEase(Ease.Linear).OnComplete(() =>
                        {
                            reviveObj.transform.DOKill();
                            reviveObj.gameObject.SetActive(false);
                        });
                }

                yield return new WaitForSeconds(1);
            }

            CoutinueClick();
        }

        //生命值不足、支付购买
        private void ShowPayRevive()
        {
            reviveObj.gameObject.SetActive(true);
            continueObj.gameObject.SetActive(true);
            finshGameGo.SetActive(true);

            skinsGo.gameObject.SetActive(false);
            endResult.gameObject.SetActive(false);
            endPanel.gameObject.SetActive(false);
            gameObject.GetComponent<CanvasGroup>().alpha = 0;
            DOTween.To(() => { return gameObject.GetComponent<CanvasGroup>().alpha; },
                    x => { gameObject.GetComponent<CanvasGroup>().alpha = x; }, 1, 0.5f)
                .SetEase(Ease.Linear);

            shadow.color = new Color(shadow.color.r, shadow.color.g, shadow.color.b, 0);
            reviceText.text = "一元购买\n复活";
            continueText.color = Color.white;
            continueText.DOFade(0.2f, 0.8f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
            // Started by name because CoutinueClick stops it with StopCoroutine("ShowCounter"),
            // which only affects coroutines started by string.
            StartCoroutine("ShowCounter");
            // Marks the paid offer as used, so the next death in this game goes straight to the
            // results.
            GameView.Instance.hasPayRevive = true;
        }

        public void FinshGameBtn()
        {
            // Restores normal time before leaving, because the revive paths may have left it at 0.
            Time.timeScale = 1;
            CoutinueClick();
        }

        /// <summary>
        /// Reached only from ReviveClick's paid branch. Time stays frozen until a result arrives,
        /// and the logged event name depends on challenge mode.
        /// </summary>
        void PayReviveClick()
        {
            Time.timeScale = 0;
            if (ChallengeManager.CustomChallengeModel)
            {
                TJSDKBase.Instance.AnalyzeEvent("1Resurrection");
            }
            else
            {
                TJSDKBase.Instance.AnalyzeEvent("Resurrection1");
            }

            // A stored pay-revive right is used without charging and then cleared with "no". Both
            // success paths resume the same way: restore time, destroy this view, set the Playing
            // state, clear blocks, report the reward as granted and go back a scene. Unity defers
            // Destroy to the end of the frame, so the calls after it still run.
            if (PrefData.GetPayRevive())
            {
                Time.timeScale = 1;
                Destroy(gameObject);
                PKListener.State = GameState.Playing;
                UISceneManager.Instance.ClearAllBlock();
                ContinueManager.Instance.OnRewardedAdEnd(true);
                UISceneManager.Instance.BackScene();
                PrefData.SetPayRevive("no");
            }
            else
            {
                string detail = "1-个";
                // Asks for a payment of "1"; if it fails, time is restored and the results are
                // shown.
                TJSDKBase.Instance.PayAndroid("1", "购买复活", detail, (bool b) =>
                {
                    if (b)
                    {
                        TJSDKBase.Instance.AnalyzeEvent(TJAnalyzeEvent.payment_1.ToString());
                        Time.timeScale = 1;
                        Destroy(gameObject);
                        PKListener.State = GameState.Playing;
                        UISceneManager.Instance.ClearAllBlock();
                        ContinueManager.Instance.OnRewardedAdEnd(true);
                        UISceneManager.Instance.BackScene();
                    }
                    else
                    {
                        Time.timeScale = 1;
                        CoutinueClick();
                    }
                });
            }
        }

        /// <summary>
        /// Fades the whole view in over 0.5 s. Only when the fade completes does it record the game
        /// time (normal mode, and only if GameView still exists) and hide the previous scene, so
        /// the old scene stays visible beneath while the fade runs.
        /// </summary>
        public void ShowEndView()
        {
            gameObject.GetComponent<CanvasGroup>().alpha = 0;
            DOTween.To(() => { return gameObject.GetComponent<CanvasGroup>().alpha; },
                    x => { gameObject.GetComponent<CanvasGroup>().alpha = x; }, 1, 0.5f)
                .SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    if (!ChallengeManager.CustomChallengeModel && GameView.Instance != null)
                    {
                        GameView.Instance.SetGameTime();
                    }

                    UISceneManager.Instance.HidePreScene();
                });

            // Every normal-mode end reports the same level name, "level0".
            GA.FinishLevel("level0");
            reviveObj.gameObject.SetActive(false);
            continueObj.gameObject.SetActive(false);
            skinsGo.gameObject.SetActive(true);
            endResult.gameObject.SetActive(true);
            endPanel.gameObject.SetActive(true);
            shadow.color = new Color(shadow.color.r, shadow.color.g, shadow.color.b, 50);
            endPanel.SetActive(true);

            shareBtn.GetComponent<RectTransform>().localScale = Vector3.one;
            // Gives the share button a looping pulse down to 0.9 scale after a 0.2 s delay.
            shareBtn.transform.DOScale(0.9f, 0.5f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo)
                .SetDelay(0.2f);
            scroll.gameObject.SetActive(true);
            coinTextGo.SetActive(true);
            coinText.gameObject.SetActive(true);
            coinText.text = PrefData.GetCoins().ToString();

            // 最后的分享和评价弹窗
            if (TJSDKBase.Instance.GetAdLocState() == AdLocation.AdLocState.Open)
            {
                if (PrefData.IsGame())
                {
                    rateGo.SetActive(true);
                }
                else if (PlayerPrefs.GetString("shareSate") == "false")
                {
                    sharePanelGo.SetActive(true);
                }
            }

            // Hides the ad button once the ads watched reach the shop's limit.
            if (PrefData.ADTimes >= ShopView.watchAdTimes)
            {
                adWatchGo.SetActive(false);
            }

            if (PrefData.IsUnlockAllSkin()) // 不显示全解锁
            {
                allUnlock.SetActive(false);
            }

            DiedCount++;
        }

        /// <summary>
        /// Disables both buttons, slides the result panel 150 units up and the continue text 50
        /// down from their stored positions and fades the view out over 0.3 s. It then stops the
        /// continue-text pulse once the fade ends.
        /// </summary>
        private void HideEndView()
        {
            reviveBtn.enabled = false;
            continueBtn.enabled = false;
            endResult.transform.DOLocalMove(endResultPos + Vector3.up * 150, 0.3f).SetEase(Ease.Linear);
            continueText.transform.DOLocalMove(continueTextPos + Vector3.down * 50, 0.3f).SetEase(Ease.Linear);
            DOTween.To(() => { return gameObject.GetComponent<CanvasGroup>().alpha; },
                    x => { gameObject.GetComponent<CanvasGroup>().alpha = x; }, 0, 0.3f)
                .SetEase(Ease.Linear).OnComplete(() =>
                {
                    continueText.DOKill();
                });
        }

        /// <summary>
        /// 所有皮肤解锁，返回解锁成功
        /// </summary>
        public void UnlockAll()
        {
            TJSDKBase.Instance.AnalyzeEvent("unlock_all");
            UISceneManager.Instance.UnlockAll(success =>
            {
                if (success)
                {
                    for (int i = 0; i < ShowedList._instance.skins.Length; i++)
                    {
                        ShowedList._instance.skins[i].BeBought();
                    }

                    //友盟统计皮肤购买
                    TJSDKBase.Instance.AnalyzeEvent("payment_30");
                    allUnlock.SetActive(false); // 解锁全部时隐藏，因为是选中的状态解锁需要刷新
                }
            });
        }

        /// <summary>
        /// 当选中皮肤
        /// </summary>
        public void OnItemSelect(Skin skin)
        {
            int index = -1;
            if (PKListener.State == GameState.OnEnd)
            {
                for (int i = 0; i < ShowedList._instance.skins.Length; i++)
                {
                    if (ShowedList._instance.skins[i] == skin)
                    {
                        index = i;
                    }
                }

                float target = (float) index / (ShowedList._instance.skins.Length - 1);
                DOTween.To(() => { return scroll.horizontalNormalizedPosition; },
                    x => { scroll.horizontalNormalizedPosition = x; }, target, 0.5f);
                ShowedList._instance.selectedTempSkin = index;
            }
        }

        /// <summary>
        /// Uses the rewarded path when no rewarded revive has been taken yet and ads are on;
        /// otherwise it uses the paid path. On success the view is destroyed; on failure time is
        /// restored and the results are shown.
        /// </summary>
        public void ReviveClick()
        {
            if (!oneOrSel && !PrefData.IsNoAD())
            {
                Time.timeScale = 0;
                UISceneManager.Instance.ReviveBtnClick((bool b) =>
                {
                    if (b)
                    {
                        Time.timeScale = 1;
                        Destroy(gameObject);
                        oneOrSel = true;
                    }
                    else
                    {
                        Time.timeScale = 1;
                        CoutinueClick();
                    }
                });
            }
            else
            {
                PayReviveClick();
            }
        }

        /// <summary>
        /// Ends any countdown first, so a running ShowCounter can't call this a second time.
        /// </summary>
        public void CoutinueClick()
        {
            StopCoroutine("ShowCounter");
            oneOrSel = false;
            if (ChallengeManager.CustomChallengeModel)
            {
                // Challenge mode returns to the challenge view, reopens its popup and reports the
                // failure one-based, so index 0 becomes "level1".
                UISceneManager.Instance.SwitchScene(UISceneManager.SceneName.ChanllengeView, true);
                ChallengePopUpManager.Instance.popUp.Open(ChallengeManager.curChallengeIndex);
                GA.FailLevel("level" + (ChallengeManager.curChallengeIndex + 1));
            }
            else
            {
                // Normal mode shows the results and acts on the first skin through DoubleClick and
                // DoShake; the revive event is logged in both modes.
                ShowEndView();
                ShowedList._instance.skins[0].DoubleClick();
                ShowedList._instance.skins[0].DoShake();
            }

            TJSDKBase.Instance.AnalyzeEvent(AnalyzeEvent.button_revive.ToString());
        }

        public void WatchAd()
        {
            TJSDKBase.Instance.AnalyzeEvent("JSJM_SPJL_DJ");
            TJSDKBase.Instance.AnalyzeEvent("advertisement");
            // The success flag is received but nothing is done with it here.
            UISceneManager.Instance.WatchAds(success =>
            {
                if (success)
                {
                }
            });
        }

        public void Share()
        {
            TJSDKBase.Instance.AnalyzeEvent("PTMS_FXAN_DJ");
            UISceneManager.Instance.Share();
        }

        public void Restart()
        {
            // The restart is requested first, then both events are logged.
            UISceneManager.Instance.Restart();
            TJSDKBase.Instance.AnalyzeEvent("JSJM_CXYX_DJ");
            TJSDKBase.Instance.AnalyzeEvent(AnalyzeEvent.Restart.ToString());
        }

        public void Back()
        {
            UISceneManager.Instance.BackToHome();
            TJSDKBase.Instance.AnalyzeEvent("JSJM_FH_DJ");
            TJSDKBase.Instance.AnalyzeEvent(AnalyzeEvent.Return.ToString());
            // Closes the banner after returning home.
            TJSDKBase.Instance.CloseBanner();
        }

        public void Rank()
        {
            UISceneManager.Instance.ShowRank();
        }

        /// <summary>
        /// 去广告
        /// </summary>
        public void NoAds()
        {
            // Asks for a payment of "2". On success it stores the no-ad flag, closes the banner,
            // sets the awake time to 999 and removes ads. The button event is logged whether or
            // not the payment succeeded.
            TJSDKBase.Instance.PayAndroid("2", "去除广告", "2元去除广告", b =>
            {
                if (b)
                {
                    PrefData.RemoveAD();
                    TJSDKBase.Instance.CloseBanner(); // 删除广告
                    TJSDKBase.Instance.SetAwakeTime(999);
                    TJSDKBase.Instance.RemoveAd();
                    TJSDKBase.Instance.AnalyzeEvent(AnalyzeEvent.NO_ADS.ToString());
                }
                TJSDKBase.Instance.AnalyzeEvent(AnalyzeEvent.button_ads.ToString());
            });
        }

        /// <summary>
        /// After a 0.3 s delay, shrinks the remove-ads button to zero and slides rank, rate and
        /// shop to x -150, 0 and 150 over 0.4 s.
        /// </summary>
        public void HideRemoveAds()
        {
            removeAds.DOScale(0f, 0.4f).SetDelay(0.3f);
            rank.DOLocalMoveX(-150, 0.4f).SetEase(Ease.InBack).SetDelay(0.3f);
            rate.DOLocalMoveX(0, 0.4f).SetEase(Ease.InBack).SetDelay(0.3f);
            shop.DOLocalMoveX(150, 0.4f).SetEase(Ease.InBack).SetDelay(0.3f);
        }

        public void Rate()
        {
            UISceneManager.Instance.Evaluate();
        }

        public void Shop()
        {
            // Logs both shop events before opening the shop view.
            TJSDKBase.Instance.AnalyzeEvent(AnalyzeEvent.button_shop.ToString());
            TJSDKBase.Instance.AnalyzeEvent(AnalyzeEvent.Shop.ToString());
            UISceneManager.Instance.ShowScene(UISceneManager.SceneName.ShopView, true);
        }
    }
}
