/*
 * Plays the game's capsule machine (NiuDan) and several screen controls the way a player would.
 * Each test seeds the PlayerPrefs file in the per-test folder, boots the Main scene and then
 * drives it with taps, drags, key presses or stepped frames. It checks component state, saved
 * prefs, the calls TJSDKBase records and the Runner log. Seeding has to come before Boot so the
 * first load reads those values; calling BootNiuDan again reseeds and reboots in the middle of a
 * test. Static switches that tests change (showClose, the language, event handlers) are put back
 * in finally blocks because later tests share them.
 */
using System;
using System.IO;
using System.Linq;
using BelviNia;
using GameFramework;
using Stubs;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace SnakeBalls.Tests
{
    /// <summary>
    /// The capsule machine (NiuDan), the draggable egg icon, the spinner, the close-banner
    /// button, the remove-ads button, the back key, the sound switch and the language switch.
    /// </summary>
    public class NiuDanAndControlsTests : GameTest
    {
        /// <summary>
        /// Short date in the current culture. The stale-date test checks that the game rewrites
        /// NiuDanPlayDateKey to exactly this string, so seeding it marks the seeded counters as
        /// today's and keeps them from being reset on boot.
        /// </summary>
        static readonly string Today = DateTime.Today.ToString("d");

        /// <summary>
        /// Each argument becomes one line of the prefs file, in the form "key type value", for
        /// example "Coins int 100". WriteAllLines overwrites the file, so each call replaces
        /// everything saved before it, including what an earlier boot wrote.
        /// </summary>
        void Seed(params string[] lines)
        {
            File.WriteAllLines(Path.Combine(DataDir, "PlayerPrefs.txt"), lines);
        }

        /// <summary>
        /// Ticks for one hour from now, as text. This is the same form the first test parses from
        /// NiuDanCDTargetTime with long.Parse, so seeding it starts a fresh cooldown.
        /// </summary>
        static string Future()
        {
            return (DateTime.Now.Ticks + TimeSpan.TicksPerHour).ToString();
        }

        /// <summary>
        /// Returns null if the boot leaves no active NiuDanManager, since One uses FirstOrDefault.
        /// </summary>
        NiuDanManager BootNiuDan(params string[] prefs)
        {
            Seed(prefs);
            Boot();
            return One<NiuDanManager>();
        }

        // The start button with a ready rewarded ad: its callback starts the draw; waits for the reward panel.
        static void Draw(NiuDanManager n)
        {
            // Without a ready ad the start button shows the no-ad panel and draws nothing, as the
            // no-ad test shows.
            TJSDKBase.Instance.SetAdsReadyForTest(true);
            // Opens through the method instead of tapping the egg. The first test shows the egg
            // tap is ignored during the cooldown that every draw starts, so a second Draw in the
            // same test depends on this.
            n.OpenPanelButton();
            Runner.Tap(n.startPlayButton.gameObject);
            // 700 frames is only an upper bound; the loop stops as soon as the reward panel is up,
            // and the assert fails the test if it never appears.
            for (int i = 0; i < 700 && !n.getRewardPanel.gameObject.activeSelf; i++)
            {
                Runner.Frame();
            }
            Assert.True(n.getRewardPanel.gameObject.activeSelf);
        }

        /// <summary>
        /// Transform.Find returns null for a missing child, so a wrong name ends in a
        /// NullReferenceException rather than false.
        /// </summary>
        static bool Active(Transform panel, string child)
        {
            return panel.Find(child).gameObject.activeSelf;
        }

        [Fact]
        public void PanelOpensAndADrawPlaysTheMachineThenGivesCoinsAndStartsTheCooldown()
        {
            // The day's skin is already won: the draw gives coins.
            NiuDanManager n = BootNiuDan("Coins int 100", "NiuDanPlayDateKey string " + Today, "NiuDanGetSkin int 1");
            // The counter shows remaining draws out of five: 0 used gives "5/5", and 4 used gives
            // "1/5" in a later test.
            Assert.Equal("5/5", n.playTimerText.text);
            Runner.Tap(n.eggButton.gameObject);
            Assert.True(n.NiuDanPanel.activeSelf);
            Assert.True(n.startPlayButton.gameObject.activeSelf);
            n.ClosePanelButton();
            Assert.False(n.NiuDanPanel.activeSelf);
            Runner.Tap(n.eggButton.gameObject);

            TJSDKBase.Instance.SetAdsReadyForTest(true);
            Runner.Tap(n.startPlayButton.gameObject);
            // The tap asks the SDK for a rewarded ad; the call is recorded as "ShowIncent".
            Assert.Contains("ShowIncent", TJSDKBase.Instance.Calls);
            // One second in, the machine is still running: the reward panel is hidden, the handle
            // is at 230 degrees and every capsule body is simulated.
            Runner.Seconds(1f);
            Assert.False(n.getRewardPanel.gameObject.activeSelf);
            Assert.Equal(230f, n.yaoGan.localEulerAngles.z, 1);
            Assert.True(n.rigidbody2Ds.All(b => b.simulated));
            for (int i = 0; i < 700 && !n.getRewardPanel.gameObject.activeSelf; i++)
            {
                Runner.Frame();
            }
            // Once the panel appears the handle has reached 310 degrees and physics is off again
            // for all capsules.
            Assert.Equal(310f, n.yaoGan.localEulerAngles.z, 1);
            Assert.True(n.rigidbody2Ds.All(b => !b.simulated));
            Assert.True(Active(n.getRewardPanel, "Coin"));
            Assert.False(Active(n.getRewardPanel, "Snake"));
            // The amount text carries a one-character prefix, removed by Substring(1). The value
            // must lie in 5..20 and be added to the seeded 100.
            int coins = int.Parse(n.getRewardPanel.Find("Coin/NumText").GetComponent<UnityEngine.UI.Text>().text.Substring(1));
            Assert.InRange(coins, 5, 20);
            Assert.Equal(100 + coins, PrefData.GetCoins());
            // The draw counts once for the day and once toward the coin draws that lead to a skin.
            Assert.Equal(1, PlayerPrefs.GetInt("NiuDanPlayCountInOneDay"));
            Assert.Equal(1, PlayerPrefs.GetInt("NiuDanCoinTimes"));
            long target = long.Parse(PlayerPrefs.GetString("NiuDanCDTargetTime"));
            // The target is about one hour ahead. The range allows up to a minute of elapsed test
            // time, which is why the timer already reads 00:59:ss.
            Assert.InRange(target - DateTime.Now.Ticks, TimeSpan.TicksPerHour - TimeSpan.TicksPerMinute, TimeSpan.TicksPerHour);
            Assert.Matches(@"^00:59:\d\d$", n.playTimerText.text);

            n.CloseGetRewardPanel();
            Assert.False(n.getRewardPanel.gameObject.activeSelf);
            Assert.False(n.NiuDanPanel.activeSelf);
            // Cooling down: the egg does not open the panel.
            Runner.Tap(n.eggButton.gameObject);
            Assert.False(n.NiuDanPanel.activeSelf);
            NoErrors();
        }

        [Fact]
        public void WithNoAdTheStartButtonShowsTheNoAdPanelAndDrawsNothing()
        {
            // Nothing here marks ads ready, so the start button falls through to the no-ad panel.
            NiuDanManager n = BootNiuDan("Coins int 100", "NiuDanPlayDateKey string " + Today);
            Runner.Tap(n.eggButton.gameObject);
            Runner.Tap(n.startPlayButton.gameObject);
            Assert.True(n.noAdGo.activeSelf);
            // Three seconds let any delayed callback run. Coins, the day count and the counter
            // text must all stay unchanged.
            Runner.Seconds(3f);
            Assert.False(n.getRewardPanel.gameObject.activeSelf);
            Assert.Equal(100, PrefData.GetCoins());
            Assert.Equal(0, PlayerPrefs.GetInt("NiuDanPlayCountInOneDay"));
            Assert.Equal("5/5", n.playTimerText.text);
            Runner.Tap(n.closeNoAdBtn.gameObject);
            Assert.False(n.noAdGo.activeSelf);
            NoErrors();
        }

        [Fact]
        public void FiveCoinDrawsInARowGiveTheCheapestLockedSkinOnceADay()
        {
            // Five earlier coin draws and no NiuDanGetSkin key make the next draw a skin draw.
            NiuDanManager n = BootNiuDan("Coins int 100", "NiuDanPlayDateKey string " + Today, "NiuDanCoinTimes int 5");
            // The skin the draw is expected to give. The test needs one to exist, so it requires
            // an index above 0.
            int skin = PrefData.GetLuckdrawSkin();
            Assert.True(skin > 0);
            Draw(n);
            Assert.True(Active(n.getRewardPanel, "Snake"));
            Assert.False(Active(n.getRewardPanel, "Coin"));
            // A skin draw gives no coins. It unlocks the skin, makes it current, shows it in both
            // the reward panel and the main screen's SkinItem, and resets the coin-draw count to
            // 0.
            Assert.Equal(100, PrefData.GetCoins());
            Assert.False(PrefData.IsLockedSkin(skin));
            Assert.Equal(skin, PrefData.GetCurrentSkin());
            Assert.Equal(skin, n.getRewardPanel.Find("Snake").GetComponent<NiuDanSkin>().SkinIndex);
            Assert.Equal(skin, n.transform.parent.Find("SkinItem").GetComponent<Skin>().SkinIndex);
            Assert.Equal(new Vector2(80f, 80f), n.getRewardPanel.Find("Snake").GetComponent<NiuDanSkin>().Body[1].GetComponent<RectTransform>().sizeDelta);
            Assert.Equal(0, PlayerPrefs.GetInt("NiuDanCoinTimes"));
            // Shown shaking: the head sways sideways.
            Transform head = n.getRewardPanel.Find("Snake").GetComponent<NiuDanSkin>().Body[0].transform;
            // Keeps the largest |x| of the head over 60 frames. Any swing above one unit passes,
            // so the amplitude itself is not fixed.
            float sway = 0f;
            for (int i = 0; i < 60; i++)
            {
                Runner.Frame();
                sway = Math.Max(sway, Math.Abs(head.localPosition.x));
            }
            Assert.True(sway > 1f);
            n.CloseGetRewardPanel();

            // Five coin draws again, but today's skin is won: coins.
            PlayerPrefs.SetInt("NiuDanCoinTimes", 5);
            Draw(n);
            Assert.True(Active(n.getRewardPanel, "Coin"));
            Assert.True(PrefData.GetCoins() > 100);
            Assert.Equal(6, PlayerPrefs.GetInt("NiuDanCoinTimes"));
            Assert.Equal(2, PlayerPrefs.GetInt("NiuDanPlayCountInOneDay"));
            n.CloseGetRewardPanel();

            // A new day's skin is due, but no skin is left locked: coins.
            PlayerPrefs.SetInt("NiuDanGetSkin", 0);
            PlayerPrefs.SetString("UnlockAll", "true");
            Draw(n);
            Assert.True(Active(n.getRewardPanel, "Coin"));
            Assert.Equal(skin, PrefData.GetCurrentSkin());
            NoErrors();
        }

        [Fact]
        public void TheFifthDrawHidesTheEggUntilANewDay()
        {
            // One draw used and a cooldown ending in an hour: the timer shows time left and the
            // egg button is disabled. The pattern accepts 59 or 60 minutes or 01:00:00 because the
            // elapsed time is not fixed.
            NiuDanManager n = BootNiuDan("NiuDanPlayDateKey string " + Today, "NiuDanPlayCountInOneDay int 1", "NiuDanCDTargetTime string " + Future());
            Assert.Matches(@"^00:(59|60):\d\d$|^01:00:00$", n.playTimerText.text);
            Assert.False(n.eggButton.enabled);

            // A cooldown target of tick 1 lies long in the past, so the cooldown is over: one draw
            // is left and the egg is enabled.
            n = BootNiuDan("NiuDanPlayDateKey string " + Today, "NiuDanPlayCountInOneDay int 4", "NiuDanGetSkin int 1", "NiuDanCDTargetTime string 1");
            Assert.Equal("1/5", n.playTimerText.text);
            Assert.True(n.eggButton.enabled);
            Draw(n);
            // The fifth draw hides the whole egg object, and a reboot with the saved prefs keeps
            // it hidden.
            Assert.False(n.eggButtonObj.activeSelf);
            Boot();
            Assert.False(One<NiuDanManager>().eggButtonObj.activeSelf);

            // A stored date other than today resets the date, the day count and the won-skin flag
            // on boot, so the egg returns with all five draws.
            n = BootNiuDan("NiuDanPlayDateKey string 01/01/2000", "NiuDanPlayCountInOneDay int 5", "NiuDanGetSkin int 1");
            Assert.Equal(Today, PlayerPrefs.GetString("NiuDanPlayDateKey"));
            Assert.Equal(0, PlayerPrefs.GetInt("NiuDanPlayCountInOneDay"));
            Assert.Equal(0, PlayerPrefs.GetInt("NiuDanGetSkin"));
            Assert.True(n.eggButtonObj.activeSelf);
            Assert.Equal("5/5", n.playTimerText.text);
            NoErrors();
        }

        [Fact]
        public void EggIconDragsWithinTheScreenSnapsToTheNearerSideAndKeepsItsSpot()
        {
            Boot();
            DragIcon drag = One<DragIcon>();
            RectTransform icon = (RectTransform)drag.transform;
            // Starting spot: the left side at vertical centre.
            Assert.Equal(new Vector2(-460f, 0f), icon.anchoredPosition);
            Runner.Down(80f, 960f);
            // The icon follows the pointer delta. Moving from (80,960) to (800,1300) shifts it by
            // (720,340), so x goes from -460 to 260.
            Runner.Move(800f, 1300f);
            Assert.Equal(new Vector2(260f, 340f), icon.anchoredPosition);
            // The button stays disabled while dragging so that the release does not count as a
            // tap; the panel still being closed at the end checks this.
            Assert.False(drag.button.enabled);
            Runner.Move(2000f, 1300f);
            // A move to x 2000 would take the icon off screen, so it stays where it was instead of
            // following.
            Assert.Equal(new Vector2(260f, 340f), icon.anchoredPosition);
            Runner.Up();
            Assert.True(drag.button.enabled);
            float most = 0f;
            for (int i = 0; i < 24; i++)
            {
                Runner.Frame();
                most = Math.Max(most, icon.anchoredPosition.x);
            }
            // After release it slides to the nearer side. At x 260 it is right of centre, so it
            // overshoots past 461 within 24 frames before settling at (460,340).
            Assert.True(most > 461f);
            Assert.Equal(new Vector2(460f, 340f), icon.anchoredPosition);
            Assert.False(One<NiuDanManager>().NiuDanPanel.activeSelf);

            Boot();
            // A reboot restores the saved spot.
            Assert.Equal(new Vector2(460f, 340f), ((RectTransform)One<DragIcon>().transform).anchoredPosition);
            Runner.Down(1000f, 1300f);
            Runner.Move(100f, 1300f);
            Runner.Up();
            Runner.Seconds(0.5f);
            // Dragging from x 1000 to 100 gives 460 - 900 = -440, left of centre, so after half a
            // second it settles at -460 with the height kept.
            Assert.Equal(new Vector2(-460f, 340f), ((RectTransform)One<DragIcon>().transform).anchoredPosition);
            NoErrors();
        }

        [Fact]
        public void LoadingSpinnerStepsBy30DegreesOnTopAndHides()
        {
            Boot();
            ShowLoading loading = One<ShowLoading>();
            loading.ShowLoad(true);
            Assert.True(loading.loadingObj.activeSelf);
            // Showing the spinner moves it to the last sibling index so that it draws over its
            // siblings.
            Assert.Equal(loading.transform.parent.childCount - 1, loading.transform.GetSiblingIndex());
            var angles = new System.Collections.Generic.HashSet<float>();
            for (int i = 0; i < 40; i++)
            {
                Runner.Frame();
                float z = loading.ani.eulerAngles.z;
                // Every frame the angle must be a whole multiple of 30, to two decimals.
                Assert.Equal(0f, Math.Abs(z / 30f - MathF.Round(z / 30f)), 2);
                angles.Add(MathF.Round(z));
            }
            // At least six distinct angles over 40 frames show that it turns in steps rather than
            // smoothly or not at all.
            Assert.True(angles.Count >= 6);
            loading.ShowLoad(false);
            Assert.False(loading.loadingObj.activeSelf);
            NoErrors();
        }

        [Fact]
        public void CloseBannerKeepsItsStateAndBuysAdRemovalOnStartAndEndScreensOnly()
        {
            // The finally clears the static showClose flag, which otherwise carries into later
            // tests.
            try
            {
                Boot();
                Assert.False(CloseBannerManager.Instance.closeBtn.activeSelf);
                // Show only takes effect once the scene has reloaded.
                CloseBannerManager.Instance.Show();
                SceneManager.LoadScene("Main");
                Runner.Frames(2);
                Assert.True(CloseBannerManager.Instance.closeBtn.activeSelf);

                CloseBannerManager.Instance.CloseButtonClick();
                // On the start screen a click starts a payment with these arguments. Without a
                // paid result, the no-ad flag stays off.
                Assert.Contains("PayAndroid(6, 去除广告, 1-个)", TJSDKBase.Instance.Calls);
                Assert.False(PrefData.IsNoAD());

                UISceneManager.Instance.CallStartSnake();
                Runner.Frames(3);
                // During play a click makes no payment call: the number of PayAndroid calls before
                // and after is the same.
                int calls = TJSDKBase.Instance.Calls.Count(c => c.StartsWith("PayAndroid"));
                CloseBannerManager.Instance.CloseButtonClick();
                Assert.Equal(calls, TJSDKBase.Instance.Calls.Count(c => c.StartsWith("PayAndroid")));

                Game.Instance.GameOver();
                Runner.Frames(3);
                Assert.NotNull(One<EndView>());
                // On the end screen, with a paid result, a click uses the other payment arguments
                // and sets the no-ad flag.
                TJSDKBase.Instance.SetPaidForTest(true);
                CloseBannerManager.Instance.CloseButtonClick();
                Assert.Contains("PayAndroid(2, 去除广告, 2元去除广告)", TJSDKBase.Instance.Calls);
                Assert.True(PrefData.IsNoAD());

                // Hide, again after a reload, hides the button.
                CloseBannerManager.Instance.Hide();
                SceneManager.LoadScene("Main");
                Runner.Frames(2);
                Assert.False(CloseBannerManager.Instance.closeBtn.activeSelf);
                NoErrors();
            }
            finally
            {
                CloseBannerManager.showClose = false;
            }
        }

        [Fact]
        public void RemoveAdButtonHidesWhenAdsAreRemovedAndRecoveryReportsTheResult()
        {
            Boot();
            NoAdButton button = One<NoAdButton>();
            Assert.NotNull(button);
            // With no paid result, NoAd changes nothing and Recovery shows the failure toast.
            button.NoAd();
            Assert.False(PrefData.IsNoAD());
            button.Recovery();
            Assert.Equal("去除广告失败", One<PromitView>().ToastText.text);
            Assert.False(PrefData.IsNoAD());
            // With a paid result, Recovery shows the success toast, sets the flag and closes the
            // banner.
            TJSDKBase.Instance.SetPaidForTest(true);
            button.Recovery();
            Assert.Equal("去除广告成功", One<PromitView>().ToastText.text);
            Assert.True(PrefData.IsNoAD());
            Assert.Contains("CloseBanner", TJSDKBase.Instance.Calls);

            Boot();
            Runner.Frames(2);
            // Once ads are removed, the rebooted screen has no active NoAdButton.
            Assert.Null(One<NoAdButton>());
            NoErrors();
        }

        [Fact]
        public void BackKeyQuitsFromStartReloadsFromEndAndIsIgnoredWhilePlaying()
        {
            Boot();
            GameTool tool = GameTool.Instance;
            // On the start screen, Escape asks the SDK to quit.
            Runner.Key(KeyCode.Escape);
            Runner.Frame();
            Assert.Contains("QuitGame", TJSDKBase.Instance.Calls);

            UISceneManager.Instance.CallStartSnake();
            Runner.Frames(3);
            UISceneManager scenes = UISceneManager.Instance;
            // During play, Escape is ignored: the UISceneManager is the same instance, QuitGame
            // was still called once, and the game keeps running.
            Runner.Key(KeyCode.Escape);
            Runner.Frames(2);
            Assert.Same(scenes, UISceneManager.Instance);
            Assert.Single(TJSDKBase.Instance.Calls, "QuitGame");
            Assert.True(Game.Instance.IsGameStarted);

            Game.Instance.GameOver();
            Runner.Frames(3);
            Assert.Equal(GameState.OnEnd, PKListener.State);
            // On the end screen, Escape reloads to the start view with a new UISceneManager.
            // GameTool survives as the same, single instance.
            Runner.Key(KeyCode.Escape);
            Runner.Frames(3);
            Assert.NotSame(scenes, UISceneManager.Instance);
            Assert.NotNull(One<StartView>());
            Assert.Equal(GameState.OnStart, PKListener.State);
            Assert.Same(tool, GameTool.Instance);
            Assert.Single(Runner.Roots().SelectMany(r => r.GetComponentsInChildren<GameTool>()));
            NoErrors();
        }

        [Fact]
        public void SoundSwitchesToggleSaveAndSetTheVolumes()
        {
            Boot();
            SoundManager sound = SoundManager.Instance;
            Assert.Equal(1f, sound.source.volume);
            // Switch turns sound off, saves "close" and mutes both sources.
            sound.Switch();
            Assert.Equal("close", PlayerPrefs.GetString("AudioState"));
            Assert.Equal(0f, sound.source.volume);
            Assert.Equal(0f, sound.bgSource.volume);

            // The reboot reads the saved "close". SwitchEnd then saves "open" and sets effects
            // back to 1 and background to 0.4.
            Boot();
            sound = SoundManager.Instance;
            Assert.Equal(0f, sound.bgSource.volume);
            sound.SwitchEnd();
            Assert.Equal("open", PlayerPrefs.GetString("AudioState"));
            Assert.Equal(1f, sound.source.volume);
            Assert.Equal(0.4f, sound.bgSource.volume);
            NoErrors();
        }

        [Fact]
        public void ManualLanguageSwitchesTheTableBeforeNotifying()
        {
            Boot();
            string seen = null;
            // The handler reads the string while the event is firing, so the asserts prove the
            // table is switched before listeners are notified.
            ZHLocalization.LocalizationEvent handler = () => seen = ZHLocalization.GetString("key_001");
            ZHLocalization.Localization += handler;
            try
            {
                ZHLocalization.ManualSetLanguage(SystemLanguage.ChineseSimplified);
                Assert.Equal("去除广告", seen);
                ZHLocalization.ManualSetLanguage(SystemLanguage.English);
                Assert.Equal("Remove Ads", seen);
                Assert.Equal("Remove Ads", ZHLocalization.GetString("key_001"));
            }
            finally
            {
                ZHLocalization.Localization -= handler;
                // The handler and the language are static; both are put back so they do not leak
                // into later tests.
                ZHLocalization.ManualSetLanguage(Application.systemLanguage);
            }
            NoErrors();
        }
    }
}
