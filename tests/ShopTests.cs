/*
 * Drives the shop screens and the prompt panel end to end. Each test writes PlayerPrefs lines into
 * the data folder, boots the game and opens the shop from the start or end screen. It then taps
 * items, calls button handlers and steps frames through the runner before asserting on views and
 * PrefData. Seed lines take the form "key type value", and each owned skin is one "index string
 * false" line. Payment and ad outcomes come from TJSDKBase test switches, so the unpaid and no-ad
 * paths run before those switches are turned on.
 */
using System;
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
    // The shop (skins, coins, themes, purchases) and PromitView.
    public class ShopTests : GameTest
    {
        // Boots on these PlayerPrefs lines, as a tester seeds them.
        void Start(params string[] lines)
        {
            // The seed is written before Boot so the boot reads it; writing and booting again
            // starts over from the new lines, which later tests use to check what persisted.
            File.WriteAllLines(Path.Combine(DataDir, "PlayerPrefs.txt"), lines);
            Boot();
        }

        // Skins bought in the seed, then other lines.
        static string[] Bought(int[] skins, params string[] more)
        {
            // For example, Bought(new[] { 3, 6 }, "Coins int 800") yields "3 string false", "6
            // string false", "Coins int 800".
            return skins.Select(i => i + " string false").Concat(more).ToArray();
        }

        ShopView OpenShop(params string[] seed)
        {
            Start(seed);
            return Shop();
        }

        ShopView Shop()
        {
            // Opening goes through the start view's button and needs one frame before the ShopView
            // can be found.
            One<StartView>().ShopButtonClick();
            Runner.Frame();
            return One<ShopView>();
        }

        static Skin Item(int skinIndex)
        {
            // Looks an item up by its skin index rather than its position, so it works whatever
            // order the grid holds.
            return ShopItems._instance.skins.First(s => s.SkinIndex == skinIndex);
        }

        static PromitView Promit => PromitView._instance;

        [Fact]
        public void ShopOpensFromStartAndEndScreensAndBackReturns()
        {
            // Coins are seeded at 800, and the coin text must follow a later AddCoins to 805
            // without reopening the shop.
            ShopView shop = OpenShop("Coins int 800");
            Assert.Equal(GameState.OnStore, PKListener.State);
            Assert.Equal("800", shop.coinText.text);
            PrefData.AddCoins(5);
            Assert.Equal("805", shop.coinText.text);
            shop.BackButtonClick();
            Runner.Frame();
            Assert.Equal(UISceneManager.SceneName.StartView, UISceneManager.Instance.GetCurSceneName());

            // Ending a run and waiting two frames brings up the end screen, whose shop button
            // enters the second store state.
            One<StartView>().StartSnakeButtonClick();
            Game.Instance.GameOver();
            Runner.Frames(2);
            EndView end = One<EndView>();
            end.Shop();
            Runner.Frame();
            Assert.Equal(GameState.OnStoreSecond, PKListener.State);
            // A skin bought here is unlocked in the end screen's row too.
            Runner.Tap(Item(6).gameObject);
            Promit.ClickYes();
            Skin row = ShowedList._instance.skins.First(s => s.SkinIndex == 6);
            Assert.False(row.IsLocked || row.LockImg.activeSelf);
            // Skin 10 stays locked in the end screen's row, so only the bought skin changed there.
            Assert.True(ShowedList._instance.skins.First(s => s.SkinIndex == 10).LockImg.activeSelf);
            One<ShopView>().BackButtonClick();
            Runner.Frame();
            // Leaving the second store returns to the end screen in the OnEnd state, with the end
            // view still active.
            Assert.Equal(UISceneManager.SceneName.EndView, UISceneManager.Instance.GetCurSceneName());
            Assert.Equal(GameState.OnEnd, PKListener.State);
            Assert.True(end.gameObject.activeInHierarchy);
            NoErrors();
        }

        [Fact]
        public void GridShowsEverySkinLocksPricesCurrentBoardRowAndPriceMin()
        {
            // Every 200 skin owned: the cheapest locked price is 300; the current skin 7 sits in row 6..8.
            OpenShop(Bought(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9 }, "Skin int 7"));
            ShopItems items = ShopItems._instance;
            // The grid holds one item per SkinConfig entry, in config order.
            Assert.Equal(SkinConfig.Instance.Infos.Select(i => i.skinIndex), items.skins.Select(s => s.SkinIndex));
            Skin locked = Item(10), current = Item(7);
            Assert.True(locked.IsLocked && locked.LockImg.activeSelf && locked.SkinPriceText.gameObject.activeSelf);
            Assert.Equal("300", locked.SkinPriceText.text);
            // Skin 12 is not in the seed, yet it shows no lock image.
            Assert.False(Item(12).LockImg.activeSelf);
            Assert.Same(current, UISceneManager.Instance.SelectedItem);
            Assert.True(current.Board.activeSelf && !current.LockImg.activeSelf && !current.SkinPriceText.gameObject.activeSelf);
            // The scroll is placed so the current skin's row shows: with the row starting at 6 the
            // expected position is 1 - 6/39, about 0.8462.
            Assert.Equal(1 - 6f / 39, items.scroll.verticalNormalizedPosition, 4);
            // GetPriceMin agrees with the 300 shown on skin 10, the cheapest skin still locked.
            Assert.Equal(300, PrefData.GetPriceMin());
            NoErrors();
        }

        [Fact]
        public void SelectingAnUnlockedSkinMakesItCurrentAndStopsThePreviousShake()
        {
            // Skins 3 and 6 are owned; skin 0 is the current one before the tap, as its board
            // going off afterwards shows.
            OpenShop(Bought(new[] { 3, 6 }));
            // A second of play lets the current item's body start its shake before the selection
            // changes.
            Runner.Seconds(1);
            Skin old = Item(0);
            Runner.Tap(Item(3).gameObject);
            Assert.Equal(3, PrefData.GetCurrentSkin());
            // The runner log records the skin update for index 3.
            Assert.Contains("UpdataSkin3", Runner.Log);
            Assert.Same(Item(3), UISceneManager.Instance.SelectedItem);
            Assert.False(old.Board.activeSelf);
            Runner.Seconds(1);
            // A second after deselection every body part of skin 0 is back at x 0, while at least
            // one part of skin 3 is off centre.
            Assert.All(old.Body, b => Assert.Equal(0f, b.transform.localPosition.x));
            Assert.Contains(Item(3).Body, b => b.transform.localPosition.x != 0f);
            // A skin of another kind brings its own ball spacing (Same 0.55, HeadBigger 0.4).
            Runner.Tap(Item(6).gameObject);
            // Skin 6 gives the snake the 0.4 spacing of its kind.
            Assert.Equal(0.4f, BallSnake.Instance.spacing);
            Runner.Tap(Item(3).gameObject);
            One<ShopView>().BackButtonClick();
            Runner.Frames(2);
            // After going back, the start screen's skin preview shows skin 3, the last one tapped.
            Assert.Equal(3, One<StartSkinShow>().skin.SkinIndex);
            NoErrors();
        }

        [Fact]
        public void BuyingACoinSkinAsksFirstNoKeepsEverythingYesBuysAndEquips()
        {
            // Skins 2 to 9 are owned and 800 coins are seeded, so skin 1 is the locked item
            // tapped.
            ShopView shop = OpenShop(Bought(new[] { 2, 3, 4, 5, 6, 7, 8, 9 }, "Coins int 800"));
            Skin skin = Item(1);
            Runner.Tap(skin.gameObject);
            Assert.True(Promit.HintObj.activeInHierarchy);
            Promit.ClickNo();
            // No changes nothing: coins stay 800, skin 0 stays current and skin 1 stays locked.
            Assert.True(PrefData.GetCoins() == 800 && PrefData.GetCurrentSkin() == 0 && PrefData.IsLockedSkin(1));

            Runner.Tap(skin.gameObject);
            Promit.ClickYes();
            // Yes spends 200 coins, so 800 becomes 600.
            Assert.Equal("600", shop.coinText.text);
            Assert.False(skin.IsLocked || PrefData.IsLockedSkin(1) || skin.LockImg.activeSelf);
            Assert.Equal(1, PrefData.GetCurrentSkin());
            Assert.Same(skin, UISceneManager.Instance.SelectedItem);
            Assert.True(skin.Board.activeSelf && !Item(0).Board.activeSelf);
            // The cheapest locked price is still 300 after the purchase.
            Assert.Equal(300, PrefData.GetPriceMin());
            // The purchase also reports an event naming the skin index through TJSDKBase.
            Assert.Contains("购买第1皮肤", TJSDKBase.Instance.Events);
            NoErrors();
        }

        [Fact]
        public void TooFewCoinsPunchesTheCoinTextAndAShareSkinWithoutAdOnlyToasts()
        {
            // 199 coins is one short of the 200 that skin 1 costs in the purchase test.
            ShopView shop = OpenShop("Coins int 199");
            Runner.Tap(Item(1).gameObject);
            Runner.Frames(10);
            // Ten frames after the tap the coin text is mid-punch, so its scale is not one, and no
            // prompt appears.
            Assert.NotEqual(Vector3.one, shop.coinText.transform.localScale);
            Assert.False(Promit.HintObj.activeInHierarchy);
            Assert.True(PrefData.GetCoins() == 199 && PrefData.GetCurrentSkin() == 0 && PrefData.IsLockedSkin(1));

            // Skin 5 is not bought with coins; with no ad ready it only shows the no-video toast
            // and stays locked.
            Runner.Tap(Item(5).gameObject);
            Assert.True(Promit.ToastObj.activeInHierarchy);
            Assert.Equal("暂无视频，请稍后再试", Promit.ToastText.text);
            Assert.True(PrefData.IsLockedSkin(5));
            NoErrors();
        }

        [Fact]
        public void WatchAdShowsNoAdPanelOrGivesTenCoinsUpToFifteenADay()
        {
            // The Day line holds today's day of the month, next to an ADTimes count of 13.
            ShopView shop = OpenShop("Coins int 5", "Day string " + DateTime.Now.Day, "ADTimes int 13");
            Assert.Equal("13/15", shop.Times.text);
            shop.WatchAds();
            // With no ad ready, WatchAds shows the no-ad panel and grants nothing.
            Assert.True(shop.noAdGo.activeSelf && PrefData.GetCoins() == 5);

            TJSDKBase.Instance.SetAdsReadyForTest(true);
            shop.WatchAds();
            // Each watched ad adds ten coins: 5 becomes 15 and the count becomes 14.
            Assert.Equal(15, PrefData.GetCoins());
            Assert.Equal("14/15", shop.Times.text);
            shop.WatchAds();
            shop.WatchAds();
            // The next call reaches 15/15 with 25 coins; the call after that changes neither, so
            // the count stops at 15.
            Assert.Equal("15/15 25", shop.Times.text + " " + shop.coinText.text);
            // The count is persisted under ADTimes in PlayerPrefs.
            Assert.Equal(15, PlayerPrefs.GetInt("ADTimes"));
            NoErrors();
        }

        [Fact]
        public void PurchasesChangeNothingUnpaidAndGrantWhenPaid()
        {
            Start("Coins int 100");
            // NoAd is tried from the start view while payment is off, and the flag stays off.
            One<NoAdButton>().NoAd();
            ShopView shop = Shop();
            shop.BuyCoin(300);
            shop.BuyCoin(800);
            shop.BuyCoin(2000);
            shop.UnlockAll();
            // While unpaid, every coin pack and UnlockAll leave the 100 coins and both flags
            // untouched, ending on the failure toast.
            Assert.Equal(100, PrefData.GetCoins());
            Assert.False(PrefData.IsUnlockAllSkin() || PrefData.IsNoAD());
            Assert.Equal("购买失败", Promit.ToastText.text);

            TJSDKBase.Instance.SetPaidForTest(true);
            shop.BuyCoin(800);
            // A paid BuyCoin(800) raises 100 coins to 120 and logs the event payment_6.
            Assert.Equal(120, PrefData.GetCoins());
            Assert.Equal("购买金币成功", Promit.ToastText.text);
            Assert.Contains("payment_6", TJSDKBase.Instance.Events);
            shop.UnlockAll();
            Runner.Frame();
            // A frame later the unlock-all button is destroyed, which Unity's equality check
            // reports as null.
            Assert.True(shop.allUnlock == null);
            Assert.All(ShopItems._instance.skins, s => Assert.False(s.IsLocked || s.LockImg.activeSelf));
            // Unlock-all covers every skin in the config as well as every grid item.
            Assert.True(SkinConfig.Instance.Infos.All(i => !PrefData.IsLockedSkin(i.skinIndex)));
            shop.BackButtonClick();
            Runner.Frame();
            // With payment on, NoAd now sets the flag.
            One<NoAdButton>().NoAd();
            Assert.True(PrefData.IsNoAD());
            NoErrors();
        }

        [Fact]
        public void FirstPaymentResultGrantsTheFirstPaySkinsOnce()
        {
            OpenShop();
            // PayResult(0) counts as success; the first success also unlocks skins 13 and 7 and
            // clears the first-pay flag.
            Item(20).PayResult(0);
            Assert.False(PrefData.IsLockedSkin(20) || PrefData.IsLockedSkin(13) || PrefData.IsLockedSkin(7));
            Assert.False(PrefData.IsFirstPay());
            Assert.Equal("购买成功\n首次充值，获得首充皮肤", Promit.ToastText.text);
            // A second success shows only the plain success toast, with no first-pay bonus.
            Item(21).PayResult(0);
            Assert.Equal("购买成功", Promit.ToastText.text);
            // A non-zero result is a failure and leaves skin 22 locked.
            Item(22).PayResult(1);
            Assert.True(PrefData.IsLockedSkin(22));
            Assert.Equal("购买失败", Promit.ToastText.text);

            // Booting with an empty seed starts from fresh prefs, so the first-pay bonus applies
            // again.
            Start();
            StartView start = One<StartView>();
            start.GiftPackageClick();
            // A successful gift purchase unlocks skins 14 and 15, adds the first-pay skins and
            // hides the gift panel.
            start.giftPanelGO.GetComponent<Gift>().BughtResult(0);
            Assert.False(PrefData.IsLockedSkin(14) || PrefData.IsLockedSkin(15) || PrefData.IsLockedSkin(13) || PrefData.IsLockedSkin(7));
            Assert.Equal("购买成功，获得滑稽兄弟皮肤\n首次充值，获得首充皮肤", Promit.ToastText.text);
            Assert.False(start.giftPanelGO.activeSelf);
            NoErrors();
        }

        [Fact]
        public void ThemesAreBoughtWithCoinsPutInUseAndShownOnTheLockPanel()
        {
            // 700 coins buy the 600 theme at index 3 but not the 800 theme at index 4.
            ShopView shop = OpenShop("Coins int 700");
            shop.ThemeButtonClick();
            Runner.Frames(2);
            ShopThemeManager themes = One<ShopThemeManager>();
            Transform panel = themes.lockPanel.transform;
            // The theme in use at start is marked InUse on the lock panel.
            Assert.True(panel.Find("InUse").gameObject.activeSelf);

            themes.ThemeButtonClick(4);
            Runner.Frames(5);
            // With too few coins the coin text is punched, DarkBlue stays locked and not in use,
            // and its 800 price is shown.
            Assert.NotEqual(Vector3.one, shop.coinText.transform.localScale);
            Assert.False(PrefData.IsUnLockedGameTheme(GameTheme.DarkBlue) || panel.Find("InUse").gameObject.activeSelf);
            Assert.Equal("800", panel.Find("Lock/Value").GetComponent<Text>().text);

            themes.ThemeButtonClick(3);
            // Theme 3 unlocks and goes in use, leaving the 100 coins checked below.
            Assert.True(PrefData.IsUnLockedGameTheme(GameTheme.LightBlue) && panel.Find("InUse").gameObject.activeSelf);
            Assert.Equal(GameTheme.LightBlue, PrefData.GetUseGameTheme());
            // Theme 0 switches back to Base without spending coins.
            themes.ThemeButtonClick(0);
            Assert.Equal(GameTheme.Base, PrefData.GetUseGameTheme());
            Assert.Equal(100, PrefData.GetCoins());
            NoErrors();
        }

        [Fact]
        public void ADragSnapsToAWholeThemePageClampedAndBrightnessFollows()
        {
            ShopView shop = OpenShop();
            shop.ThemeButtonClick();
            Runner.Frames(2);
            ShopThemeManager themes = One<ShopThemeManager>();
            // A 40 px drag is too short to leave the first page, so the position stays 0.
            Drag(900, 860);
            Assert.Equal(0f, themes.scroll.horizontalNormalizedPosition);
            Drag(900, 300);
            // A 600 px leftward drag snaps to the next page; pages sit 0.25 apart.
            Assert.Equal(0.25f, themes.scroll.horizontalNormalizedPosition, 4);
            // Only the page shown is at full brightness; the others have a red value of 0.4.
            Assert.Equal(new[] { 0.4f, 1f, 0.4f, 0.4f }, themes.skinBgImageArr.Take(4).Select(i => (float)Math.Round(i.color.r, 4)));
            for (int i = 0; i < 4; i++)
            {
                // Four more long drags reach the last page at 1, where image 4 is at full
                // brightness.
                Drag(1070, 10);
            }
            Assert.Equal(1f, themes.scroll.horizontalNormalizedPosition, 4);
            Assert.Equal(1f, themes.skinBgImageArr[4].color.r);
            // A rightward drag moves back one page, to 0.75.
            Drag(300, 600);
            Assert.Equal(0.75f, themes.scroll.horizontalNormalizedPosition, 4);
            // A swipe longer than a page from there sums past the last page: it stops on the last one.
            themes.ScrollMove(2);
            Runner.Seconds(0.5f);
            Assert.Equal(1f, themes.scroll.horizontalNormalizedPosition, 4);
            // The last page's lock panel shows a price of 800.
            Assert.Equal("800", themes.lockPanel.transform.Find("Lock/Value").GetComponent<Text>().text);
            NoErrors();
        }

        static void Drag(float fromX, float toX)
        {
            // Presses at y 960, moves through the midpoint to the end x, lifts, then waits half a
            // second for the snap.
            Runner.Down(fromX, 960);
            Runner.Move((fromX + toX) / 2, 960);
            Runner.Move(toX, 960);
            Runner.Up();
            Runner.Seconds(0.5f);
        }

        [Fact]
        public void TheThemeInUseChangesTheGameLook()
        {
            // 600 coins are exactly enough for theme 3, LightBlue.
            OpenShop("Coins int 600");
            One<ShopView>().ThemeButtonClick();
            Runner.Frames(2);
            One<ShopThemeManager>().ThemeButtonClick(3);
            One<ShopView>().BackButtonClick();
            Runner.Frame();
            One<StartView>().StartSnakeButtonClick();
            // Three seconds into the run the game view and camera have taken on the LightBlue
            // look.
            Runner.Seconds(3);
            GameView view = One<GameView>();
            Assert.Equal(Color.black, view.ScoreText.color);
            Assert.Equal(Color.black, view.coinText.color);
            // The coin image sprite comes from the LightBlue folder.
            Assert.Equal("GameSprite/LightBlue/game_coin", view.coinObj.transform.Find("CoinImage").GetComponent<Image>().sprite.name);
            Assert.Equal(new Color(8f / 255, 236f / 255, 1f, 1f), Camera.main.transform.Find("Mask").GetComponent<SpriteRenderer>().color);

            // A fresh boot from the saved prefs keeps the theme, so the ball counter text is
            // black.
            Boot();
            Assert.Equal(Color.black, One<BallSnake_BallCounter>().valueTextComponent.color);
            // Bars and blocks are spawned at random: one of each from its factory, as the spawner takes them.
            Assert.Equal(Color.black, BarFactory.Instance.CreateBar().image.color);
            Assert.Equal(Color.white, BlockFactory.Instance.CreateBlock().valueTextComponent.color);
            // With no bar manager (as in the editor), a bar still takes the theme's look.
            UnityEngine.Object.DestroyImmediate(BarManager.Instance);
            Assert.Equal(Color.black, BarFactory.Instance.CreateBar().image.color);
            NoErrors();
        }

        [Fact]
        public void PromitViewToastsHintsCoinPanelsAndOpensTheCoinShop()
        {
            // Boots with no seed lines.
            Start();
            PromitView promit = Promit;
            bool yes = false, no = false;
            // Hint fills its text and button labels and runs the matching callback on Yes or No.
            promit.Hint("buy?", () => yes = true, () => no = true, "Y", "N");
            Assert.True(promit.HintObj.activeSelf && !promit.ToastObj.activeSelf);
            Assert.Equal("buy? Y N", promit.HintText.text + " " + promit.YesBtnText.text + " " + promit.NoBtnText.text);
            promit.ClickYes();
            // A null yes callback is accepted; No still runs its own callback and closes the
            // panel.
            promit.Hint("", null, () => no = true, "", "");
            promit.ClickNo();
            Assert.True(yes && no && !promit.gameObject.activeSelf);
            // Toast shows its text with the hint hidden.
            promit.Toast("hi");
            Assert.True(promit.ToastObj.activeSelf && !promit.HintObj.activeSelf && promit.ToastText.text == "hi");

            // ShowDeficCoin shows the deficeCoin child without the toast, and OnCloseClick hides
            // the whole panel.
            promit.ShowDeficCoin();
            Assert.True(promit.transform.Find("deficeCoin").gameObject.activeSelf && !promit.ToastObj.activeSelf);
            promit.OnCloseClick();
            Assert.False(promit.gameObject.activeSelf);
            promit.ShowDeficCoin2();
            // ShowDeficCoin2 sets isShow and shows the free-coin count, 0 of 5 with an empty seed.
            Assert.True(promit.dicfeCoin2.activeSelf && promit.isShow);
            Assert.Equal("免费金币0/5", promit.freeCoin.text);
            // From the start screen, OnBuyCoinClick hides the panel and, a frame later, the shop
            // is open in OnStore.
            promit.OnBuyCoinClick();
            Runner.Frame();
            Assert.False(promit.gameObject.activeSelf || promit.dicfeCoin2.activeSelf);
            Assert.Equal(GameState.OnStore, PKListener.State);

            Boot();
            One<StartView>().StartSnakeButtonClick();
            // During a run it leaves the game view in place.
            Promit.OnBuyCoinClick();
            Assert.Equal(UISceneManager.SceneName.GameView, UISceneManager.Instance.GetCurSceneName());
            Game.Instance.GameOver();
            Runner.Frames(2);
            // From the end screen it opens the shop in OnStoreSecond while the end view remains.
            Promit.OnBuyCoinClick();
            Runner.Frame();
            Assert.True(PKListener.State == GameState.OnStoreSecond && One<EndView>() != null);
            NoErrors();
        }
    }
}
