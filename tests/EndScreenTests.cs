/*
 * Plays a run to its death and covers every choice the end screen offers. StartRun seeds
 * PlayerPrefs, resets the static revive flag, boots and starts a run. Die places a value-99 block
 * ahead of the head and steps frames until the game is over. DieAfterFreeRevive spends the free
 * revive with an ad so that a second death offers the paid one. Results declines the offer and
 * waits for the results panel. The SDK fake's SetAdsReadyForTest and SetPaidForTest decide ad and
 * payment answers, and its Calls and Events record what the end screen asked for.
 */
using System.IO;
using System.Linq;
using BelviNia;
using BelviNia.EvviTec.Ads;
using GameFramework;
using GameFramework.SimpleGame;
using Stubs;
using UnityEngine;
using Xunit;

namespace SnakeBalls.Tests
{
    /// <summary>
    /// Game over, the revive offers and the end screen with its results.
    /// </summary>
    public class EndScreenTests : GameTest
    {
        static TJSDKBase Sdk { get { return TJSDKBase.Instance; } }

        void Seed(params string[] lines)
        {
            File.WriteAllLines(Path.Combine(DataDir, "PlayerPrefs.txt"), lines);
        }

        void StartRun(params string[] prefs)
        {
            Seed(prefs);
            // Static, as in a fresh process: a revive paid in an earlier test's run leaves it set.
            EndView.oneOrSel = false;
            Boot();
            UISceneManager.Instance.CallStartSnake();
            // The run gets 30 frames before a test acts on it.
            Runner.Frames(30);
        }

        // A high block right in front of the head: the snake runs into it until no ball is left.
        static EndView Die()
        {
            Block block = BlockFactory.Instance.CreateBlock();
            block.StartValue = 99;
            // A value of 99 is more than the snake's balls can clear, so running 1.5 units into it
            // ends the run.
            block.transform.position = BallSnake.Instance.MainBall.transform.position + Vector3.up * 1.5f;
            // The loop gives up after 600 frames, and the assertion below then fails instead of
            // the test hanging.
            for (int i = 0; i < 600 && !Game.Instance.IsGameOver; i++)
            {
                Runner.Frame();
            }
            Assert.True(Game.Instance.IsGameOver);
            // One more frame lets the EndView appear before it is looked up.
            Runner.Frame();
            return One<EndView>();
        }

        // The free revive paid by an ad, then a second death: the paid revive is offered.
        static EndView DieAfterFreeRevive()
        {
            Sdk.SetAdsReadyForTest(true);
            // Readiness is on only for the first revive and then turned off again, so the second
            // death cannot be revived by an ad.
            Tap(Die().reviveBtn);
            Sdk.SetAdsReadyForTest(false);
            EndView view = Die();
            // The second death offers the paid revive, with the same text shown when ads are
            // removed.
            Assert.Equal("一元购买\n复活", view.reviceText.text);
            return view;
        }

        // Death, the free offer declined: the results, faded in.
        EndView Results(params string[] prefs)
        {
            StartRun(prefs);
            EndView view = Die();
            Tap(view.continueBtn);
            // One second lets the results fade in.
            Runner.Seconds(1);
            Assert.True(Results(view));
            return view;
        }

        static void Tap(Component c)
        {
            Runner.Tap(c.gameObject);
            Runner.Frame();
        }

        static bool Results(EndView view)
        {
            // The results count as shown only when the result panel is active and the revive panel
            // has gone.
            return view != null && view.endResult.gameObject.activeSelf && !view.reviveObj.activeSelf;
        }

        [Theory]
        [InlineData("IsAdRemove string false", "免费复活")]
        [InlineData("IsAdRemove string true", "一元购买\n复活")]
        public void DeathStopsTheRunAndOffersTheFreeReviveUnlessAdsAreRemoved(string noAds, string offer)
        {
            StartRun(noAds);
            EndView view = Die();
            Assert.Equal(GameState.OnEnd, PKListener.State);
            Vector3 head = BallManager.Instance.MainBall.transform.position;
            Vector3[] blocks = BlockManager.Instance.Blocks.Select(b => b.transform.position).ToArray();
            float fade = view.continueText.color.a;
            // During the 20 frames the head and every block stay where they are, while the
            // continue text's alpha falls, so the game is frozen and only the prompt animates.
            Runner.Frames(20);
            Assert.Equal(head, BallManager.Instance.MainBall.transform.position);
            Assert.Equal(blocks, BlockManager.Instance.Blocks.Select(b => b.transform.position).ToArray());
            Assert.True(view.reviveObj.activeSelf);
            Assert.Equal(offer, view.reviceText.text);
            Assert.True(view.continueText.color.a < fade);
            Assert.False(view.endResult.gameObject.activeSelf);
            NoErrors();
        }

        [Fact]
        public void FreeReviveWithoutAnAdGoesOnToTheResults()
        {
            StartRun();
            EndView view = Die();
            Tap(view.reviveBtn);
            // The free revive first asks whether a rewarded ad is ready. With none ready, it goes
            // on to the results and the game stays over.
            Assert.Contains("IsIncentReady", Sdk.Calls);
            Assert.Equal(1f, Time.timeScale);
            Assert.True(Results(view));
            Assert.Contains("button_revive", Sdk.Events);
            Assert.True(Game.Instance.IsGameOver);
            NoErrors();
        }

        [Fact]
        public void FreeReviveWithAnAdRevivesWhereTheSnakeDied()
        {
            StartRun();
            EndView view = Die();
            Vector3 died = BallManager.Instance.MainBall.transform.position;
            Sdk.SetAdsReadyForTest(true);
            Tap(view.reviveBtn);
            Assert.Equal(1f, Time.timeScale);
            Assert.Null(One<EndView>());
            Assert.False(Game.Instance.IsGameOver);
            Assert.Equal(GameState.Playing, PKListener.State);
            Assert.Equal(UISceneManager.SceneName.GameView, UISceneManager.Instance.GetCurSceneName());
            // A revive restores the starting ball count and puts the head within 0.5 units of
            // where it died. After 30 frames it has moved upward again.
            Assert.Equal(BallSnake.Instance.StartBallCount, BallSnake.Instance.BallCount);
            Assert.True((died - BallSnake.Instance.MainBall.transform.position).magnitude < 0.5f);
            float y = BallSnake.Instance.MainBall.transform.position.y;
            Runner.Frames(30);
            Assert.True(BallSnake.Instance.MainBall.transform.position.y > y);
            NoErrors();
        }

        [Fact]
        public void PaidReviveCountsDownToTheResults()
        {
            StartRun();
            EndView view = DieAfterFreeRevive();
            string counts = "";
            for (int i = 0; i < 400 && !Results(view); i++)
            {
                // Each new text of the counter is appended only when it differs from the last one.
                // "3210" therefore proves the countdown shows 3, 2, 1 and 0 once each before the
                // results appear.
                if (!counts.EndsWith(view.reviveTimesText.text))
                {
                    counts += view.reviveTimesText.text;
                }
                Runner.Frame();
            }
            Assert.Equal("3210", counts);
            Assert.True(Results(view));
            NoErrors();
        }

        [Fact]
        public void PaidReviveAsksBillingAndUnpaidShowsTheResults()
        {
            StartRun();
            EndView view = DieAfterFreeRevive();
            Tap(view.reviveBtn);
            // The paid revive asks billing, and with no payment granted the results follow.
            Assert.Contains("PayAndroid(1, 购买复活, 1-个)", Sdk.Calls);
            Assert.Equal(1f, Time.timeScale);
            Assert.True(Results(view));
            NoErrors();
        }

        [Theory]
        [InlineData("no")]
        [InlineData("yes")]
        public void PaidOrStoredReviveRelaunchesTheSnakeWhereItDied(string stored)
        {
            // With "yes", a revive stored from an earlier purchase is spent without billing; with
            // "no", billing is asked and paid.
            StartRun("payRevive string " + stored);
            EndView view = DieAfterFreeRevive();
            Vector3 died = BallManager.Instance.MainBall.transform.position;
            // A block placed beside the death point checks that reviving clears blocks within 3
            // units of the height where the snake died.
            BlockFactory.Instance.CreateBlock().transform.position = died + new Vector3(2.2f, 0.5f, 0);
            int continues = 0;
            System.Action count = () => continues++;
            ContinueManager.onContinue += count;
            Sdk.SetPaidForTest(stored == "no");
            Tap(view.reviveBtn);
            // The static onContinue handler is removed straight after the tap, so the later Die
            // cannot add to the count.
            ContinueManager.onContinue -= count;
            Assert.Equal(stored == "no", Sdk.Calls.Any(c => c.StartsWith("PayAndroid")));
            // Either way the stored revive ends as "no", so it cannot be spent twice.
            Assert.Equal("no", PlayerPrefs.GetString("payRevive"));
            Assert.Equal(1f, Time.timeScale);
            Assert.Null(One<EndView>());
            Assert.Equal(GameState.Playing, PKListener.State);
            Assert.DoesNotContain(BlockManager.Instance.Blocks, b => Mathf.Abs(b.transform.position.y - died.y) < 3);
            Assert.Equal(1, continues);
            Assert.Equal(BallSnake.Instance.StartBallCount, BallSnake.Instance.BallCount);
            Assert.True((died - BallSnake.Instance.MainBall.transform.position).magnitude < 0.5f);
            // Both offers spent: the next death goes straight to the results.
            Assert.True(Results(Die()));
            NoErrors();
        }

        [Fact]
        public void ResultsShowCoinsAndTheSkinsRowWithTheCurrentSkinFirstSelectedAndShaking()
        {
            // DiedCount is static and carries over from earlier tests, so the check compares
            // against the value read before this death.
            int died = EndView.DiedCount;
            EndView view = Results("Coins int 800", "Skin int 23", "23 string false");
            Assert.Equal(died + 1, EndView.DiedCount);
            Assert.Equal("800", view.coinText.text);
            Assert.Equal(UISceneManager.SceneName.EndView, UISceneManager.Instance.GetCurSceneName());
            Assert.False(GameView.Instance.gameObject.activeSelf);
            int[] row = view.scroll.GetComponent<ShowedList>().skinParentTrans.GetComponentsInChildren<Skin>()
                .Select(k => k.SkinIndex).ToArray();
            // The current skin, 23, leads the row, followed by the others in this fixed order. The
            // first skin is selected, shows its board, and its body keeps shaking from frame to
            // frame.
            Assert.Equal(new[] { 23, 10, 6, 25, 35, 37, 33, 32, 39 }, row);
            Skin first = ShowedList._instance.skins[0];
            Assert.Same(first, UISceneManager.Instance.SelectedItem);
            Assert.True(first.Board.activeSelf);
            float x = first.Body[0].transform.localPosition.x;
            Runner.Frames(5);
            Assert.NotEqual(x, first.Body[0].transform.localPosition.x);
            Assert.True(view.allUnlock.activeSelf);
            NoErrors();
        }

        [Theory]
        [InlineData(AdLocation.AdLocState.Open, "true", "false", true, false)]
        [InlineData(AdLocation.AdLocState.Open, "false", "false", false, true)]
        [InlineData(AdLocation.AdLocState.Open, "false", "true", false, false)]
        [InlineData(AdLocation.AdLocState.Close, "true", "false", false, false)]
        public void ResultsPromptToRateOrShare(AdLocation.AdLocState loc, string isgame, string shared, bool rate, bool share)
        {
            StartRun("isgame string " + isgame, "shareSate string " + shared);
            Sdk.adLocState = loc;
            EndView view = Die();
            Tap(view.continueBtn);
            // The rate prompt shows only when the location state is Open and isgame is "true". The
            // share panel shows only when the state is Open, isgame is "false" and nothing has
            // been shared yet. Under Close neither shows.
            Assert.Equal(rate, view.rateGo.activeSelf);
            Assert.Equal(share, view.sharePanelGo.activeSelf);
            if (rate)
            {
                Tap(view.rateBtn);
                // Rating sets isgame to "false", so the prompt is not offered again.
                Assert.Contains("RateGame(sougou)", Sdk.Calls);
                Assert.Equal("false", PlayerPrefs.GetString("isgame"));
                Assert.False(view.rateGo.activeSelf);
            }
            NoErrors();
        }

        [Fact]
        public void UnlockAllHidesOnceEverySkinIsUnlocked()
        {
            Assert.False(Results("UnlockAll string true").allUnlock.activeSelf);
        }

        [Theory]
        [InlineData(0f, true)]
        [InlineData(9999f, false)]
        public void RestartStartsANewRunAndKeepsTheLongerGameTime(float record, bool beaten)
        {
            // A record of 0 is beaten by the time played and replaced by it. A record of 9999 is
            // kept.
            EndView view = Results("GameTimeRecord float " + record);
            // The time played is read before Restart, which resets the game time to about 0.
            float played = GameView.Instance.GetGameTime();
            view.Restart();
            Runner.Frame();
            Assert.Equal(0, ScoreManager.Instance.Score);
            Assert.True(Game.Instance.IsGameStarted);
            Assert.False(Game.Instance.IsGameOver);
            Assert.Equal(GameState.Playing, PKListener.State);
            Assert.Equal(BallSnake.Instance.StartBallCount, BallSnake.Instance.BallCount);
            Assert.Equal(beaten ? played : record, PlayerPrefs.GetFloat("GameTimeRecord"));
            Assert.Equal(0, GameView.Instance.GetGameTime(), 1);
            Assert.Contains("Restart", Sdk.Events);
            NoErrors();
        }

        [Fact]
        public void BackReturnsToTheStartScreen()
        {
            Results().Back();
            Runner.Frame();
            Assert.Equal(UISceneManager.SceneName.StartView, UISceneManager.Instance.GetCurSceneName());
            Assert.Equal(GameState.OnStart, PKListener.State);
            Assert.False(Game.Instance.IsGameOver);
            Assert.Contains("Return", Sdk.Events);
            Assert.Contains("CloseBanner", Sdk.Calls);
            NoErrors();
        }

        [Fact]
        public void ShopOpensOverTheResultsAndItsBackReturns()
        {
            EndView view = Results();
            view.Shop();
            Runner.Frame();
            // The shop opens over the end screen, which stays active. Its back button returns to
            // the OnEnd state and the same EndView instance.
            Assert.Equal(GameState.OnStoreSecond, PKListener.State);
            Assert.True(view.gameObject.activeInHierarchy);
            One<ShopView>().BackButtonClick();
            Runner.Frame();
            Assert.Null(One<ShopView>());
            Assert.Equal(GameState.OnEnd, PKListener.State);
            Assert.Same(view, One<EndView>());
            Assert.Equal(new[] { "button_shop", "Shop" }, Sdk.Events.Skip(Sdk.Events.Count - 2));
            NoErrors();
        }

        [Fact]
        public void RankRateShareAndWatchAdReachTheSdk()
        {
            EndView view = Results("Coins int 5", "BestScore int 42");
            // Clearing the calls lets Take(3) see Rank's report and leaderboard calls and then
            // Rate's call, in that order. The reported score is the seeded best score of 42.
            Sdk.Calls.Clear();
            view.Rank();
            view.Rate();
            view.Share();
            view.WatchAd();
            Runner.Frame();
            Assert.Equal(new[] { "ReportScore(Score, 42)", "ShowLeaderboard", "RateGame(sougou)" }, Sdk.Calls.Take(3));
            Assert.Equal("false", PlayerPrefs.GetString("isgame"));
            Assert.Contains(Sdk.Calls, c => c.StartsWith("Share(我的最高分是42分"));
            Assert.Contains("IsIncentReady", Sdk.Calls);
            // Watching an ad asks for readiness and leaves the seeded 5 coins unchanged.
            Assert.Equal(5, PrefData.GetCoins());
            Assert.Equal("false", PlayerPrefs.GetString("shareSate"));
            NoErrors();
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void NoAdsAsksBillingAndAPaidAnswerRemovesAds(bool paid)
        {
            EndView view = Results();
            Sdk.SetPaidForTest(paid);
            Sdk.Calls.Clear();
            view.NoAds();
            // The billing request is always the first call. Only a paid answer removes ads, closes
            // the banner and logs NO_ADS, while button_ads is logged either way.
            Assert.Equal("PayAndroid(2, 去除广告, 2元去除广告)", Sdk.Calls[0]);
            Assert.Equal(paid, PrefData.IsNoAD());
            Assert.Equal(paid, Sdk.Calls.Contains("CloseBanner"));
            Assert.Equal(paid, Sdk.Events.Contains("NO_ADS"));
            Assert.Contains("button_ads", Sdk.Events);
            NoErrors();
        }
    }
}
