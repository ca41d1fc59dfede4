/*
 * Plays challenge mode through its UI, the way a player reaches it. Seed writes the PlayerPrefs
 * file before Boot. OpenLevel and Play press the start screen's challenge button, a level tile,
 * the popup's start and the level start screen's start, with frames between each step so every
 * scene change finishes. The tests then push a level to its result with score, extra balls or
 * placed blocks, and step frames until the log holds a NotifyChallengeCompleted line. Assertions
 * read the scene, the progress counter, saved completions and the SDK, GA and log records.
 */
using System;
using System.IO;
using System.Linq;
using BelviNia;
using GameFramework;
using GameFramework.SimpleGame;
using Stubs;
using UnityEngine;
using Umeng;
using Xunit;
using GoalType = SnakeBalls.ChanllengeGoalData.GoalType;

namespace SnakeBalls.Tests
{
    /// <summary>
    /// The 50 challenge levels, from the start screen's challenge button to success, failure and back.
    /// </summary>
    public class ChallengeTests : GameTest, IDisposable
    {
        // Challenge mode is static: no test leaves it on for the next one.
        void IDisposable.Dispose()
        {
            // The challenge state is static, so it has to be left explicitly. If no
            // ChallengeManager was ever created there is nothing to leave, and the base Dispose
            // still runs either way.
            if (ChallengeManager.Instance != null)
                ChallengeManager.Instance.LeaveChallenges();
            Dispose();
        }

        void Seed(params string[] lines)
        {
            // Each line reads "key type value", for example "ChallengeCompleted_17 int 1". Every
            // test that seeds calls this before Boot.
            File.WriteAllLines(Path.Combine(DataDir, "PlayerPrefs.txt"), lines);
        }

        static Transform Tiles()
        {
            return One<ChanllengeButtons>().itemParentTrans;
        }

        // The start screen's challenge button, then a press on the level's tile.
        static ChallengePopUp OpenLevel(int index)
        {
            One<StartView>().ChanllengeButtonClick();
            // Each click is followed by a frame so the new scene exists before the next One<>
            // lookup.
            Runner.Frame();
            Runner.Tap(Tiles().GetChild(index).gameObject);
            Runner.Frame();
            return One<ChallengePopUp>();
        }

        // The popup's start, then the tap on the level's start screen.
        static void Play(int index)
        {
            OpenLevel(index).StartButtonClick();
            Runner.Frame();
            One<ChanllengeStartView>().ClickStart();
            // Two frames pass after the final start before the tests inspect the running game.
            Runner.Frames(2);
        }

        static string Progress
        {
            get { return One<SkinItemApplicator_ChallengeProgressionCounter>().progressionText.text; }
        }

        static int Count(string line)
        {
            // Counts exact log lines, for example "NotifyChallengeCompleted:True". A count of 1
            // proves an outcome was reported once.
            return Runner.Log.Count(l => l == line);
        }

        // Frames until the level is decided (at most 40 s).
        static void UntilDecided()
        {
            // 2400 frames is the 40 s of the comment above, which is 60 frames a second. The loop
            // stops on the first NotifyChallengeCompleted line, whether it reports success or
            // failure.
            for (int f = 0; f < 2400 && !Runner.Log.Any(l => l.StartsWith("NotifyChallengeCompleted")); f++)
                Runner.Frame();
        }

        // A block of that value, `above` units in front of the head, as the spawner places them.
        static Block NewBlock(int value, float above)
        {
            Block block = BlockFactory.Instance.CreateBlock();
            // Not counting up (the spawner sets that per block): a new or pooled one may, and 50 wraps to 1 before the hit.
            block.GetComponent<BlockValueAnimator>().enabled = false;
            Vector3 head = BallSnake.Instance.MainBall.transform.position;
            // The block goes straight ahead of the head, at the head's x and `above` units higher,
            // and keeps its own z.
            block.transform.position = new Vector3(head.x, head.y + above, block.transform.position.z);
            block.StartValue = value;
            return block;
        }

        [Fact]
        public void ChallengeViewShowsFiftyColouredTilesCompletedAtHalfAlphaScrolledToLastCompleted()
        {
            Seed("ChallengeCompleted_0 int 1", "ChallengeCompleted_17 int 1");
            Boot();
            One<StartView>().ChanllengeButtonClick();
            Runner.Frame();
            Assert.Equal(UISceneManager.SceneName.ChanllengeView, UISceneManager.Instance.GetCurSceneName());
            Assert.Equal(50, Tiles().childCount);
            for (int i = 0; i < 50; i++)
            {
                ChallengeBlock tile = Tiles().GetChild(i).GetComponent<ChallengeBlock>();
                Assert.Equal((i + 1).ToString(), tile.valueTextComponent.text);
                // Tile i, which shows level i + 1, takes the same colour as a block at index i.
                // Only the alpha marks a completed level, so colour and alpha are compared
                // separately.
                Color want = BlockColorManager.Instance.GetBlockColor(i), got = tile.colorImage.color;
                Assert.Equal((want.r, want.g, want.b), (got.r, got.g, got.b));
                Assert.Equal(i == 0 || i == 17 ? 0.5f : 1f, got.a);
            }
            // Level 18 is on the row of levels 16..18, the sixth row.
            Assert.Equal(1f - 15f / 49f, One<ChanllengeButtons>().scroll.verticalNormalizedPosition, 4);
            Runner.Tap(Tiles().GetChild(3).gameObject);
            // The tap event carries the tile's zero-based index: the fourth tile, level 4, logs
            // "3".
            Assert.Equal("3", TJSDKBase.Instance.Events.Last());
            NoErrors();
        }

        [Fact]
        public void TileOpensPopupAndStartRunsTheLevelWithItsSetup()
        {
            Boot();
            int started = 0;
            Action onStart = () => started++;
            // onChallengeStart is a static event. The finally block unsubscribes so the counter
            // does not survive into later tests.
            ChallengeManager.onChallengeStart += onStart;
            try
            {
                // Level 13: survive 25 s with 9 balls, no ball items, 0.5 faster.
                ChallengePopUp popUp = OpenLevel(12);
                Assert.Equal("13", popUp.levelText.text);
                Assert.Equal("只有9个球，没有补给，坚持25秒", popUp.missionText.text);
                popUp.StartButtonClick();
                Runner.Frame();
                Assert.Equal(UISceneManager.SceneName.ChanllengeStartView, UISceneManager.Instance.GetCurSceneName());
                Assert.Equal("只有9个球，没有补给，坚持25秒", One<ChanllengeStartView>().titleText.text);
                // GA records the level start as soon as the popup's start is pressed, before the
                // level's start screen is tapped.
                Assert.Contains("StartLevel(level13)", GA.Calls);
                // The speed is read before the level starts, so the +0.5 of level 13 shows up as
                // the difference afterwards.
                float speed = BallMovementManager.Instance.GetInitialSpeed();

                One<ChanllengeStartView>().ClickStart();
                Runner.Frames(2);
                Assert.True(Game.Instance.IsGameStarted);
                Assert.False(GameView.Instance.ScoreText.gameObject.activeSelf);
                Assert.False(GameView.Instance.coinObj.activeSelf);
                Assert.Equal(9, BallSnake.Instance.BallCount);
                Assert.True(SpawnManager.Instance.disableBallItem);
                Assert.False(SpawnManager.Instance.forbidBarrageHole);
                // The challenge's setup shows once the level runs: score and coins are hidden, 9
                // balls, no ball items, and speed raised by 0.5.
                Assert.Equal(speed + 0.5f, BallMovementManager.Instance.GetInitialSpeed(), 3);
                Assert.Equal(1, started);
                Assert.Equal("0/25", Progress);
                NoErrors();
            }
            finally
            {
                ChallengeManager.onChallengeStart -= onStart;
            }
        }

        [Theory]
        [InlineData(0)]  // Score 30
        [InlineData(10)] // BreakBlock: 15 blocks of at least 3
        [InlineData(2)]  // SnakeLength 10
        [InlineData(3)]  // SurviveDuringXTime 20 s
        [InlineData(7)]  // DieQuick: 3 balls, 12 s
        [InlineData(5)]  // ScoreXInYTime: 40 in 30 s, invincible
        [InlineData(4)]  // GoTheDistance 100 with 1 ball
        [InlineData(8)]  // BestScore 50
        [InlineData(6)]  // TravelXInYTime: 120 in 30 s
        public void EachGoalTypeCanBeWon(int index)
        {
            Boot();
            Play(index);
            ChanllengeGoalData.GoalData goal = ChallengeManager.curChallengeGoalData;
            // For the two "X in Y time" goals the count to reach is data[1], and for the others it
            // is data[0]. Level 6 (ScoreXInYTime), for example, gives 40, matching its "0/40"
            // counter.
            int full = (int)goal.data[goal.goalType == GoalType.ScoreXInYTime || goal.goalType == GoalType.TravelXInYTime ? 1 : 0];
            switch (goal.goalType)
            {
                case GoalType.Score:
                case GoalType.BestScore:
                case GoalType.ScoreXInYTime:
                    ScoreManager.Instance.AddScore(full);
                    break;
                case GoalType.SnakeLength:
                    // Adds just enough balls that the snake's length equals the goal.
                    BallSnake.Instance.Give(full - BallSnake.Instance.BallCount);
                    break;
                case GoalType.BreakBlock:
                    // A block below the goal's value does not count.
                    NewBlock(2, 30).Kill();
                    Runner.Frame();
                    Assert.Equal("0/15", Progress);
                    for (int i = 0; i < full; i++)
                        NewBlock(3, 30).Kill();
                    break;
                case GoalType.DieQuick:
                    // With 3 balls, a value-50 block two units ahead ends the run, which is what a
                    // DieQuick goal asks for.
                    NewBlock(50, 2);
                    break;
                default:
                    // Time and distance goals: the run goes on, safe from the random board.
                    BallMovementManager.Instance.Invincible = true;
                    break;
            }
            UntilDecided();
            // An extra frame lets the view show the outcome before it is read.
            Runner.Frame();

            Assert.Equal(1, Count("NotifyChallengeCompleted:True"));
            // The counter shows the goal met (DieQuick shows the seconds left to die).
            if (goal.goalType != GoalType.DieQuick)
                Assert.StartsWith(full + "/" + full, Progress);
            Assert.Equal(ZHLocalization.GetString("key_020"), GameView.Instance.chanllengeHintText.text);
            Assert.True(ChallengeCompletionSave.GetChallengeCompleted(index));
            Assert.Contains("ChallengeCompleted_" + index + " int 1", File.ReadAllText(PlayerPrefs.FilePath));
            // On success the board is emptied of blocks, bars and ball items while GameView is
            // still showing.
            Assert.Empty(BlockManager.Instance.Blocks);
            Assert.Empty(BarManager.Instance.Bars);
            Assert.Empty(BallItemManager.Instance.BallItems);
            Assert.Equal(UISceneManager.SceneName.GameView, UISceneManager.Instance.GetCurSceneName());

            // After the completion delay the level shows as completed (half alpha), and both SDK
            // and GA record it. This test never marks ads ready, so no interstitial is shown.
            Runner.Seconds(ChallengeManager.Instance.challengeCompletionDelay);
            Assert.Equal(UISceneManager.SceneName.ChanllengeView, UISceneManager.Instance.GetCurSceneName());
            Assert.Equal(0.5f, Tiles().GetChild(index).GetComponent<ChallengeBlock>().colorImage.color.a);
            Assert.Contains("challenge" + (index + 1), TJSDKBase.Instance.Events);
            Assert.Contains("FinishLevel(level" + (index + 1) + ")", GA.Calls);
            Assert.DoesNotContain(TJSDKBase.Instance.Calls, c => c.StartsWith("ShowInsert"));
            // The outcome is not reported a second time during the return to the challenge view.
            Assert.Equal(1, Count("NotifyChallengeCompleted:True"));
            Assert.Equal(0, Count("NotifyChallengeCompleted:False"));
            NoErrors();
        }

        [Theory]
        [InlineData(false, true)]
        [InlineData(true, false)]
        public void SuccessShowsAnInterstitialOnlyWhenOneIsReadyAndAdsAreNotRemoved(bool adsRemoved, bool shown)
        {
            // The ads-removed flag is seeded before Boot, and ads are then marked ready, so only
            // the flag decides whether the interstitial appears.
            Seed("IsAdRemove string " + (adsRemoved ? "true" : "false"));
            Boot();
            Play(0);
            TJSDKBase.Instance.SetAdsReadyForTest(true);
            ScoreManager.Instance.AddScore(30);
            UntilDecided();
            // The extra 0.1 s makes sure the completion delay has fully passed before the scene is
            // checked.
            Runner.Seconds(ChallengeManager.Instance.challengeCompletionDelay + 0.1f);
            Assert.Equal(UISceneManager.SceneName.ChanllengeView, UISceneManager.Instance.GetCurSceneName());
            Assert.Equal(shown, TJSDKBase.Instance.Calls.Any(c => c.StartsWith("ShowInsert")));
        }

        [Fact]
        public void TimeMissedShowsFailureEndsTheGameAndReopensTheLevel()
        {
            Boot();
            // Level 6: 40 points in 30 s. With no more blocks nothing scores.
            Play(5);
            // With the spawner off and the board cleared, nothing can score, so the timer runs out
            // with the counter still at 0/40.
            ChallengeManager.Instance.spawner.enabled = false;
            UISceneManager.Instance.ClearAllBlock();
            UntilDecided();
            Runner.Frame();
            Assert.Equal(1, Count("NotifyChallengeCompleted:False"));
            Assert.Equal(ZHLocalization.GetString("key_023"), GameView.Instance.chanllengeHintText.text);
            // A failed goal stays failed: later points change neither the outcome nor the counter.
            string failedAt = Progress;
            Assert.StartsWith("0/40", failedAt);
            ScoreManager.Instance.AddScore(50);
            Runner.Frame();
            Assert.Equal(failedAt, Progress);

            // After the delay the failed run is ended and unloaded, and the popup for the same
            // level opens again so it can be retried.
            Runner.Seconds(ChallengeManager.Instance.challengeCompletionDelay);
            Assert.True(Game.Instance.IsGameOver);
            Assert.False(Game.Instance.IsGameLoaded);
            Assert.Equal(UISceneManager.SceneName.ChanllengeView, UISceneManager.Instance.GetCurSceneName());
            ChallengePopUp popUp = One<ChallengePopUp>();
            Assert.NotNull(popUp);
            Assert.Equal("6", popUp.levelText.text);
            Assert.Equal(0, Count("NotifyChallengeCompleted:True"));
            Assert.False(ChallengeCompletionSave.GetChallengeCompleted(5));
            NoErrors();
        }

        [Fact]
        public void DeathInALevelOffersReviveThenReturnsToTheSameLevelAndRecordsFailure()
        {
            Boot();
            // Level 4: survive 20 s with 10 balls; a wall of 50 in front of the head.
            Play(3);
            NewBlock(50, 2);
            // Waits up to 600 frames (10 s at 60 frames a second) for the death to reach the end
            // screen.
            for (int f = 0; f < 600 && UISceneManager.Instance.GetCurSceneName() != UISceneManager.SceneName.EndView; f++)
                Runner.Frame();
            Assert.Equal(UISceneManager.SceneName.EndView, UISceneManager.Instance.GetCurSceneName());
            Assert.True(Game.Instance.IsGameOver);

            // In challenge mode, continuing from the end screen goes back to the same level's
            // popup, and GA records FailLevel.
            One<EndView>().continueBtn.onClick.Invoke();
            Runner.Frame();
            Assert.Equal(UISceneManager.SceneName.ChanllengeView, UISceneManager.Instance.GetCurSceneName());
            Assert.Equal("4", One<ChallengePopUp>().levelText.text);
            Assert.Contains("FailLevel(level4)", GA.Calls);
            Assert.False(ChallengeCompletionSave.GetChallengeCompleted(3));
            NoErrors();
        }

        [Fact]
        public void BackLeavesChallengesForNormalPlayAndTheDotGoesOutWhenAllFiftyAreDone()
        {
            // Every level but level 8 (die within 12 s, with 3 balls).
            Seed(Enumerable.Range(0, 50).Where(i => i != 7).Select(i => "ChallengeCompleted_" + i + " int 1").ToArray());
            Boot();
            // The red dot stays on while any level is left; here 49 of 50 are seeded as done.
            Assert.True(One<StartView>().chanllengeRedDot.activeSelf);
            // This runs level 8, the only one left, with its 3 balls, and kills them with a
            // value-50 block to meet its DieQuick goal.
            Play(7);
            Assert.Equal(3, BallSnake.Instance.BallCount);
            NewBlock(50, 2);
            UntilDecided();
            Runner.Seconds(ChallengeManager.Instance.challengeCompletionDelay + 0.1f);
            // Back in challenge mode, the list shows the row of the level just played.
            Assert.Equal(1f - 6f / 49f, One<ChanllengeButtons>().scroll.verticalNormalizedPosition, 4);

            One<ChanllengeView>().BackButtonClick();
            Runner.Frame();
            // Back turns challenge mode off, and with all 50 levels done the start screen's dot
            // goes out.
            Assert.False(ChallengeManager.CustomChallengeModel);
            Assert.Equal(UISceneManager.SceneName.StartView, UISceneManager.Instance.GetCurSceneName());
            Assert.False(One<StartView>().chanllengeRedDot.activeSelf);

            // A normal run then shows score and coins again, has no challenge counter, and starts
            // with 5 balls instead of the level's 3.
            One<StartView>().StartSnakeButtonClick();
            Runner.Frames(2);
            Assert.True(GameView.Instance.ScoreText.gameObject.activeSelf);
            Assert.True(GameView.Instance.coinObj.activeSelf);
            Assert.Null(One<SkinItemApplicator_ChallengeProgressionCounter>());
            // The level's 3 start balls were for that level only.
            Assert.Equal(5, BallSnake.Instance.BallCount);
            NoErrors();
        }
    }
}
