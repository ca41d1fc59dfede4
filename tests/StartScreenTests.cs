/*
 * Tests the start screen by writing PlayerPrefs lines into the data directory, booting the game
 * and checking the single StartView it builds. Each case seeds with Seed before calling BootStart,
 * since the boot reads the prefs file. Several cases reboot within one test, seeding again in
 * between, to compare two prefs states. Taps and key presses only take effect after Runner.Frame,
 * and NoErrors closes most cases.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using BelviNia;
using GameFramework;
using Stubs;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace SnakeBalls.Tests
{
    /// <summary>
    /// The game opens on its start screen, built by the start (MainScene).
    /// </summary>
    public class StartScreenTests : GameTest
    {
        // PlayerPrefs lines ("key type value") written before the boot, as a tester edits the file.
        void Seed(params string[] lines)
        {
            // WriteAllLines replaces the whole file, so each Seed call keeps only its own lines.
            // That is why the case at 91 repeats "Coins int 200" next to UnlockAll.
            File.WriteAllLines(Path.Combine(DataDir, "PlayerPrefs.txt"), lines);
        }

        /// <summary>
        /// Boots the game and returns the one StartView. Assert.NotNull fails the test here if the
        /// boot did not build the start screen.
        /// </summary>
        StartView BootStart()
        {
            Boot();
            StartView view = One<StartView>();
            Assert.NotNull(view);
            return view;
        }

        [Fact]
        public void StartScreenOpensWithTextsCurrentSkinAndFirstLaunchDefaults()
        {
            // The language is fixed before the boot so that the English button texts below can be
            // compared exactly.
            ZHLocalization.ManualSetLanguage(SystemLanguage.English);
            StartView view = BootStart();
            Assert.Equal(UISceneManager.SceneName.StartView, UISceneManager.Instance.GetCurSceneName());
            Assert.Equal("Remove Ads", view.removeAdText.text);
            Assert.Equal("Restore", view.restoreBtnText.text);
            Assert.Equal("Restore your purchases", view.restoreText.text);
            Skin skin = view.transform.Find("SkinItem").GetComponent<Skin>();
            Assert.Equal(0, skin.SkinIndex);
            Assert.Equal("Skin/Sprite/0/head", skin.Body[0].sprite.name);
            Assert.Equal(new Vector2(80f, 80f), skin.Body[1].GetComponent<RectTransform>().sizeDelta);
            // The boot writes first-launch defaults into the prefs file, so the file is read back
            // after BootStart rather than before it.
            string prefs = File.ReadAllText(PlayerPrefs.FilePath);
            Assert.Contains("Coins int 0", prefs);
            Assert.Contains("Skin int 0", prefs);
            Assert.Contains("FirstPay string true", prefs);
            Assert.Contains("priceMin int 200", prefs);
            NoErrors();

            // A locked share skin as the current one: the start skin, with no lock image, loads it.
            Seed("Skin int 5");
            // Reseeding and rebooting checks that a stored skin index of 5 is loaded as the
            // current skin's head sprite.
            skin = BootStart().transform.Find("SkinItem").GetComponent<Skin>();
            Assert.Equal("Skin/Sprite/5/head", skin.Body[0].sprite.name);
            NoErrors();
        }

        [Fact]
        public void BallModeIsLockedBelowBestScore150()
        {
            StartView view = BootStart();
            // Below the threshold the Lock child shows and the Button component is disabled, so
            // the tap below must leave the game unstarted after a frame.
            Assert.True(view.ballStartBtn.Find("Lock").gameObject.activeSelf);
            Assert.False(view.ballStartBtn.GetComponent<Button>().enabled);
            Runner.Tap(view.ballStartBtn.gameObject);
            Runner.Frame();
            Assert.False(Game.Instance.IsGameStarted);

            // A best score of exactly 150 unlocks ball mode, so the limit is inclusive. Starting
            // it also turns on color mode.
            Seed("BestScore int 150");
            view = BootStart();
            Assert.False(view.ballStartBtn.Find("Lock").gameObject.activeSelf);
            Runner.Tap(view.ballStartBtn.gameObject);
            Runner.Frame();
            Assert.True(Game.Instance.IsGameStarted);
            Assert.True(ColorModeManager.ModeEnabled);
            NoErrors();
        }

        [Fact]
        public void RedDotsFollowCoinsSkinsAndChallenges()
        {
            // The shop dot follows the coin count, where 199 leaves it off and 200 turns it on.
            // UnlockAll turns it off again even with 200 coins.
            Seed("Coins int 199");
            StartView view = BootStart();
            Assert.False(view.shopRedDot.activeSelf);
            Assert.True(view.chanllengeRedDot.activeSelf);

            Seed("Coins int 200");
            Assert.True(BootStart().shopRedDot.activeSelf);

            Seed("Coins int 200", "UnlockAll string true");
            Assert.False(BootStart().shopRedDot.activeSelf);

            // Range(0, 50) seeds ChallengeCompleted_0 through ChallengeCompleted_49, each set to
            // 1. The challenge dot goes off only once all of them are done.
            Seed(Enumerable.Range(0, 50).Select(i => "ChallengeCompleted_" + i + " int 1").ToArray());
            Assert.False(BootStart().chanllengeRedDot.activeSelf);
            NoErrors();
        }

        [Fact]
        public void ChristmasThemeSwitchesArtAndSnow()
        {
            Seed("UseGameTheme string Christmas");
            StartView view = BootStart();
            Assert.True(view.christmasSnow.activeSelf);
            Assert.True(view.titleBorder.gameObject.activeSelf);
            Assert.Equal("GameSprite/Christmas/StartBn_Snake", view.snakeStartBtn.GetComponent<Image>().sprite.name);
            Assert.Equal("GameSprite/Christmas/TitleName", view.titleName.GetComponent<Image>().sprite.name);
            NoErrors();
        }

        [Fact]
        public void LocalisationFollowsTheLanguage()
        {
            // The current UI culture is saved so the finally block can restore it. Later tests
            // then still see English.
            CultureInfo culture = CultureInfo.CurrentUICulture;
            try
            {
                CultureInfo.CurrentUICulture = new CultureInfo("zh-CN");
                // The test relies on Application.systemLanguage following CurrentUICulture, so a
                // Chinese culture yields the Chinese text.
                ZHLocalization.ManualSetLanguage(Application.systemLanguage);
                Assert.Equal("去除广告", BootStart().removeAdText.text);

                CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
                ZHLocalization.ManualSetLanguage(Application.systemLanguage);
                Assert.Equal("Remove Ads", BootStart().removeAdText.text);
                // With French the texts fall back to English. A key with no entry comes back as
                // its name behind the "[NoDefine]" marker.
                Assert.Equal("[NoDefine]key_999", ZHLocalization.GetString("key_999"));
            }
            finally
            {
                CultureInfo.CurrentUICulture = culture;
                ZHLocalization.ManualSetLanguage(SystemLanguage.English);
            }
        }

        [Fact]
        public void StartScreenButtonsOpenTheirScreensAndPanels()
        {
            StartView view = BootStart();
            view.ShopButtonClick();
            Runner.Frame();
            Assert.Equal(UISceneManager.SceneName.ShopView, UISceneManager.Instance.GetCurSceneName());
            Assert.Equal(GameState.OnStore, PKListener.State);
            // Each button case expects exactly two tracked events, so Events holds only what was
            // logged since the latest boot.
            Assert.Equal(new[] { "SDTB", "Shop" }, TJSDKBase.Instance.Events);

            view = BootStart();
            view.ChanllengeButtonClick();
            Runner.Frame();
            Assert.Equal(UISceneManager.SceneName.ChanllengeView, UISceneManager.Instance.GetCurSceneName());
            // The challenge screen lays out 50 items, matching the 50 challenge keys seeded in the
            // red-dot test.
            Assert.Equal(50, One<ChanllengeButtons>().itemParentTrans.childCount);
            Assert.Equal(new[] { "FKMS_TB", "Challenge_model" }, TJSDKBase.Instance.Events);

            view = BootStart();
            view.RankButtonClick();
            view.GiftPackageClick();
            Assert.Contains("ShowLeaderboard", TJSDKBase.Instance.Calls);
            Assert.True(view.giftPanelGO.activeSelf);
            view.OpenRestore();
            Assert.True(view.restorePanel.gameObject.activeSelf);
            view.CloseRestore();
            Assert.False(view.restorePanel.gameObject.activeSelf);
            // Opening the leaderboard and the gift panel adds no events. Only the restore panel
            // adds the two entries expected here.
            Assert.Equal(new[] { "DHTB", "Redeem_Code" }, TJSDKBase.Instance.Events);
            NoErrors();
        }

        [Fact]
        public void BackKeyOnStartScreenQuits()
        {
            BootStart();
            // Escape stands in for the back key. On the start screen it triggers a QuitGame call.
            Runner.Key(KeyCode.Escape);
            Runner.Frame();
            Assert.Contains("QuitGame", TJSDKBase.Instance.Calls);
            NoErrors();
        }

        [Fact]
        public void RestartKeepsPlayerPrefs()
        {
            BootStart();
            // The value is set through PlayerPrefs after one boot. Because the ball button is
            // enabled on the next boot, the stored value survives a restart.
            PlayerPrefs.SetInt("BestScore", 150);
            StartView view = BootStart();
            Assert.True(view.ballStartBtn.GetComponent<Button>().enabled);
            NoErrors();
        }
    }
}
