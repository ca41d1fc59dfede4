/*
 * Plays snake-mode and ball-mode runs through the real game objects. Each test seeds PlayerPrefs,
 * boots and starts a run from the start view. It then places blocks, bars or ball items near the
 * snake's head through their factories and steps frames until the effect shows. Score, ball count
 * and head position are read through the shared singletons, and static event handlers a test adds
 * are removed in finally blocks. Ball mode needs a best score of 150 and colours balls and blocks
 * by a value from 0 to 3.
 */
using System.IO;
using System.Linq;
using BelviNia;
using GameFramework;
using GameFramework.SimpleGame;
using Stubs;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace SnakeBalls.Tests
{
    /// <summary>
    /// A snake-mode run (climb, steer, blocks, ball items, fury, the game view)
    /// and the colour game behind the second start button.
    /// </summary>
    public class SnakeModeTests : GameTest
    {
        static BallSnake Snake { get { return BallSnake.Instance; } }
        static Vector3 Head { get { return Snake.MainBall.transform.position; } }
        static int Score { get { return ScoreManager.Instance.Score; } }

        void Seed(params string[] lines)
        {
            // Only writes the seed; Boot must follow for it to be read.
            File.WriteAllLines(Path.Combine(DataDir, "PlayerPrefs.txt"), lines);
        }

        void StartSnake()
        {
            Boot();
            One<StartView>().StartSnakeButtonClick();
            // One frame after the start tap the run and its game view are up.
            Runner.Frame();
        }

        // A block from its factory in front of (or beside) the head, as the Spawner makes one.
        static Block PlaceBlock(int value, float dx, float dy)
        {
            // Taken from the factory so it is pooled like a spawned block, then moved relative to
            // the head: dx to the side, dy above.
            Block block = BlockFactory.Instance.CreateBlock();
            // The value animator is disabled before StartValue is set.
            block.GetComponent<BlockValueAnimator>().enabled = false;
            block.transform.position = new Vector3(Head.x + dx, Head.y + dy, 0f);
            block.StartValue = value;
            return block;
        }

        static void FramesUntil(System.Func<bool> done, int max = 120)
        {
            // Stops as soon as done() holds or after max frames; it never fails by itself, so the
            // assertion after it catches a timeout.
            for (int i = 0; i < max && !done(); i++)
                Runner.Frame();
        }

        [Fact]
        public void ARunStartsWithScoreCoinsStartBallsAndCameraFollowing()
        {
            Seed("Coins int 800");
            StartSnake();
            GameView view = One<GameView>();
            Assert.Equal("0", view.ScoreText.text);
            Assert.Equal("800", view.coinText.text);
            // The run starts with five balls while the counter shows 4, one fewer than the ball
            // count.
            Assert.Equal(5, Snake.BallCount);
            Assert.Equal("4", Snake.GetComponentInChildren<BallSnake_BallCounter>().valueTextComponent.text);
            Assert.True(Game.Instance.IsGameStarted);
            float headY = Head.y, camY = Camera.main.transform.position.y;
            Runner.Seconds(1);
            // Within a second the head climbs more than 3 units and the camera more than 1.
            Assert.True(Head.y > headY + 3f);
            Assert.True(Camera.main.transform.position.y > camY + 1f);
            NoErrors();
        }

        [Fact]
        public void FingerSteersWithinAmplitudeAndLiftingStopsSidewaysMotion()
        {
            StartSnake();
            Runner.Down(540, 960);
            Runner.Frame();
            Runner.Move(740, 960); // 200 px = 1.15 cm = 2 world units
            Runner.Frames(30);
            // With the finger 200 px right of its press point the head settles near x 2.
            Assert.InRange(Head.x, 1.8f, 2.1f);
            Runner.Move(1080, 960);
            Runner.Frames(30);
            // By the same ratio 540 px would give about 5.4 units, yet the head stops between 4.8
            // and 5.0.
            Assert.InRange(Head.x, 4.8f, 5.0f);
            Runner.Move(740, 960);
            Runner.Frames(3);
            Runner.Up();
            Runner.Frames(2);
            float x = Head.x;
            Runner.Frames(20);
            // After lifting, the head holds its x and its rigidbody has no sideways velocity.
            Assert.Equal(x, Head.x, 3);
            Assert.Equal(0f, Snake.MainBall.movementController.rigidbodyComponent.velocity.x);
            NoErrors();
        }

        [Fact]
        public void RowsAppearAheadAndAreRecycledBehind()
        {
            // Rows are random and may come out empty: before the first frame, a block in every column and a bar
            // at every boundary.
            Runner.Boot(typeof(BallSnake).Assembly);
            // The chances are set between Boot and the first frame, before any row is spawned.
            SpawnManager.Instance.blockChance = SpawnManager.Instance.barChance = 1f;
            Runner.Frame();
            One<StartView>().StartSnakeButtonClick();
            Runner.Frame();
            // Blocks already exist more than 10 units ahead of the head.
            Assert.Contains(BlockManager.Instance.Blocks, b => b.transform.position.y > Head.y + 10f);
            float firstRowY = BlockManager.Instance.Blocks.Min(b => b.transform.position.y);
            BallMovementManager.Instance.Invincible = true; // as a challenge does: the snake never dies
            Runner.Seconds(20);
            // After 20 seconds every block left is over 50 units above the first row, so the early
            // rows are gone.
            Assert.All(BlockManager.Instance.Blocks, b => Assert.True(b.transform.position.y > firstRowY + 50f));
            float bottom = Camera.main.transform.position.y - Camera.main.orthographicSize;
            // No block's bottom lies more than 2.16 below the camera's lower edge.
            Assert.All(BlockManager.Instance.Blocks, b => Assert.True(b.BottomY + 2.16f >= bottom));
            Assert.Contains(BlockManager.Instance.Blocks, b => b.transform.position.y > Head.y + 10f);
            Assert.True(BarManager.Instance.Bars.Count + BallItemManager.Instance.BallItems.Count > 0);
            // The factory holds between 1 and 60 children after 20 seconds of spawning.
            Assert.InRange(BlockFactory.Instance.transform.childCount, 1, 60); // clones are reused
            NoErrors();
        }

        [Fact]
        public void HitFromBelowLowersValueScoresLosesHeadAndBreaksAtZero()
        {
            StartSnake();
            Block killed = null;
            System.Action<Block> onKilled = b => killed = b;
            // onBlockKilled is static, so the handler is removed in finally even when an assertion
            // fails.
            Block.onBlockKilled += onKilled;
            try
            {
                // A block of value 2, 2.5 units above the head.
                Block block = PlaceBlock(2, 0f, 2.5f);
                Ball head = Snake.MainBall, second = Snake.Balls[1];
                // First hit: the value drops from 2 to 1, the score becomes 1, the head is lost
                // and the second ball leads with value 0.
                FramesUntil(() => Score == 1);
                Assert.Equal(1, block.Value);
                Assert.Equal("1", block.valueTextComponent.text);
                Assert.Equal(4, Snake.BallCount);
                Assert.Same(second, Snake.MainBall);
                Assert.False(head.gameObject.activeSelf);
                Assert.Equal(0, Snake.MainBall.Value);
                // The second hit breaks the block: score 2, three balls, the block inactive and a
                // break effect spawned.
                FramesUntil(() => killed != null);
                Assert.Same(block, killed);
                Assert.Equal(2, Score);
                Assert.Equal(3, Snake.BallCount);
                Assert.False(block.gameObject.activeSelf);
                Assert.True(BlockFxFactory.Instance.transform.childCount > 0);
            }
            finally
            {
                Block.onBlockKilled -= onKilled;
            }
            NoErrors();
        }

        [Fact]
        public void AHitHeadHandsTheLeadToTheNextBallAtItsSidewaysPlace()
        {
            StartSnake();
            Runner.Down(540, 960);
            Runner.Frame();
            Runner.Move(740, 960);
            Runner.Frames(15);
            // After 15 frames of steering, the second ball trails at a different x than the head.
            Ball head = Snake.MainBall, second = Snake.Balls[1];
            float x = Head.x;
            Assert.NotEqual(x, second.transform.position.x, 2);
            // Hit directly; the next ball takes the lead and jumps to the old head's x.
            head.Hit(PlaceBlock(5, 0f, 5f));
            Assert.Same(second, Snake.MainBall);
            Assert.Equal(x, second.transform.position.x, 3);
            NoErrors();
        }

        [Fact]
        public void SideContactsDoNotCountAndBarsStopSidewaysMotion()
        {
            StartSnake();
            Block block = PlaceBlock(3, 1.5f, 0.3f); // left face 0.42 right of the head's centre
            Runner.Down(540, 960);
            Runner.Frame();
            Runner.Move(1080, 960);
            Runner.Frames(12);
            // Steering right presses the head against the block's side, where it stays between 0.1
            // and 0.18.
            Assert.InRange(Head.x, 0.1f, 0.42f - 0.24f);
            Runner.Frames(30); // climbs along the side and over the block
            // The side contact neither lowers the value nor scores nor costs a ball.
            Assert.Equal(3, block.Value);
            Assert.Equal(0, Score);
            Assert.Equal(5, Snake.BallCount);

            Runner.Up();
            Runner.Frame();
            // A 4-unit bar placed one unit left of the head and one unit above it.
            Bar bar = BarFactory.Instance.CreateBar();
            bar.Height = 4f;
            bar.transform.position = new Vector3(Head.x - 1f, Head.y + 1f, 0f);
            Runner.Down(540, 960);
            Runner.Frame();
            Runner.Move(0, 960);
            Runner.Frames(20);
            // Steering left stops the head just right of the bar, between bar x + 0.32 and bar x +
            // 0.4.
            Assert.InRange(Head.x, bar.transform.position.x + 0.08f + 0.24f, bar.transform.position.x + 0.4f);
            NoErrors();
        }

        [Fact]
        public void BallItemGrowsTheSnakeAndTheCounterFollows()
        {
            StartSnake();
            BallItem item = BallItemFactory.Instance.CreateBallItem();
            // An item of value 3 placed 1.5 units above the head.
            item.transform.position = Head + new Vector3(0f, 1.5f, 0f);
            item.Value = 3;
            Assert.Equal("3", item.valueTextComponent.text);
            FramesUntil(() => Snake.BallCount != 5);
            // Taking the item adds three balls, 5 to 8, numbered 0 to 7 from the head, and
            // deactivates the item.
            Assert.Equal(8, Snake.BallCount);
            Assert.Equal(Enumerable.Range(0, 8), Snake.Balls.Select(b => b.Value));
            Assert.False(item.gameObject.activeSelf);
            Runner.Frame();
            // A frame later the counter shows 7, one below the count of 8.
            Assert.Equal("7", Snake.GetComponentInChildren<BallSnake_BallCounter>().valueTextComponent.text);
            NoErrors();
        }

        [Fact]
        public void FuryBlockStartsFuryWithWholeValueHitsThenStopsAndResetsColours()
        {
            StartSnake();
            SpawnManager.Instance.furyBlockChance = 0f; // no second fury block to restart the count
            // Blocks already spawned are unflagged too, so only the placed block can start fury.
            BlockManager.Instance.Blocks.ForEach(b => b.furyBlock = false);
            int starts = 0, stops = 0;
            System.Action onStart = () => starts++, onStop = () => stops++;
            FuryManager.onFuryStart += onStart;
            FuryManager.onFuryStop += onStop;
            try
            {
                PlaceBlock(1, 0f, 2.5f).furyBlock = true;
                // A value-1 fury block starts fury once hit.
                FramesUntil(() => starts == 1);
                Assert.True(FuryManager.Instance.FuryInProgress);
                Runner.Frame();
                Color fury = FuryManager.Instance.furyColor;
                // A frame later every ball has the fury colour.
                Assert.All(Snake.Balls, b => Assert.Equal(fury, b.imageComponent.color));
                int score = Score, balls = Snake.BallCount;
                Block big = PlaceBlock(7, 0f, 2f);
                FramesUntil(() => !big.gameObject.activeSelf);
                // During fury a value-7 block breaks at once: the score rises by 7 and no ball is
                // lost.
                Assert.Equal(score + 7, Score);
                Assert.Equal(balls, Snake.BallCount);
                // Fury is still running 3.5 seconds later and has stopped 1.5 seconds after that.
                Runner.Seconds(3.5f);
                Assert.Equal(0, stops);
                Runner.Seconds(1.5f);
                Assert.Equal(1, stops);
                // Stopping ends invincibility and resets every ball to white.
                Assert.False(BallMovementManager.Instance.Invincible);
                Assert.All(Snake.Balls, b => Assert.Equal(Color.white, b.imageComponent.color));
            }
            finally
            {
                FuryManager.onFuryStart -= onStart;
                FuryManager.onFuryStop -= onStop;
            }
            NoErrors();
        }

        [Fact]
        public void GameViewPausesTogglesSoundOffersRemoveAdsAndGoesBack()
        {
            StartSnake();
            GameView view = One<GameView>();
            view.ShowPause();
            // ShowPause toggles: the first call pauses and shows the panel, and the head does not
            // move for 30 frames.
            Assert.True(Game.Instance.IsPause);
            Assert.True(view.pauseGo.activeSelf);
            float y = Head.y;
            Runner.Frames(30);
            Assert.Equal(y, Head.y);
            // The second call resumes and hides the panel.
            view.ShowPause();
            Assert.False(Game.Instance.IsPause);
            Assert.False(view.pauseGo.activeSelf);

            // SoundCon toggles AudioState between "close" and "open", with soundGo hidden while
            // closed.
            view.SoundCon();
            Assert.Equal("close", PlayerPrefs.GetString("AudioState"));
            Assert.False(view.soundGo.activeSelf);
            view.SoundCon();
            Assert.Equal("open", PlayerPrefs.GetString("AudioState"));
            Assert.True(view.soundGo.activeSelf);

            // Hidden by GameView; its listener asks for the purchase, which stays unpaid.
            view.closeBanBtn.GetComponent<Button>().onClick.Invoke();
            // The purchase request is recorded as a call starting with PayAndroid.
            Assert.Contains(TJSDKBase.Instance.Calls, c => c.StartsWith("PayAndroid"));
            Assert.False(PrefData.IsNoAD());

            // Back returns to the start view and ends the run.
            view.Back();
            Runner.Frame();
            Assert.Equal(UISceneManager.SceneName.StartView, UISceneManager.Instance.GetCurSceneName());
            Assert.False(Game.Instance.IsGameStarted);
            NoErrors();
        }

        [Fact]
        public void BestScoreIsKeptAcrossRunsAndRestartsAndUnlocksBallMode()
        {
            StartSnake();
            // Invincible so the many hits on the block can't end the run.
            BallMovementManager.Instance.Invincible = true;
            PlaceBlock(150, 0f, 2.5f);
            // A block of 150 gives a point per hit, so the best score reaches 150.
            FramesUntil(() => Score >= 150);
            Assert.Equal(150, ScoreManager.Instance.BestScore);
            One<GameView>().Back();
            Runner.Frame();
            // Going back resets the score to 0 but keeps the best score, which also survives a
            // fresh boot.
            Assert.Equal(0, Score);
            Assert.Equal(150, ScoreManager.Instance.BestScore);
            Boot();
            Assert.Equal(150, ScoreManager.Instance.BestScore);
            // With a best score of 150 the ball-mode button is enabled.
            Assert.True(One<StartView>().ballStartBtn.GetComponent<Button>().enabled);
            NoErrors();
        }

        // Ball mode

        [Fact]
        public void BallButtonIsDeadBelow150AndStartsABallRunFrom150()
        {
            // 149 is one short: tapping the ball button starts nothing and ball mode stays off.
            Seed("BestScore int 149");
            Boot();
            Runner.Tap(One<StartView>().ballStartBtn.gameObject);
            Runner.Frame();
            Assert.False(Game.Instance.IsGameStarted);
            Assert.False(ColorModeManager.ModeEnabled);

            // At 150 the tap starts a ball-mode run in the game view.
            Seed("BestScore int 150");
            Boot();
            Runner.Tap(One<StartView>().ballStartBtn.gameObject);
            Runner.Frame();
            Assert.True(Game.Instance.IsGameStarted);
            Assert.True(ColorModeManager.ModeEnabled);
            Assert.Equal(UISceneManager.SceneName.GameView, UISceneManager.Instance.GetCurSceneName());
            NoErrors();
        }

        void StartBall()
        {
            // 150 is the lowest best score that enables ball mode.
            Seed("BestScore int 150");
            Boot();
            SpawnManager.Instance.blockChance = 1f; // rows are random and may come out empty: a block in every column
            Runner.Tap(One<StartView>().ballStartBtn.gameObject);
            Runner.Frame();
        }

        [Fact]
        public void BallModeSnakeHasColourCycleBlocksCarryColoursAndOnlyTheSameColourBreaks()
        {
            StartBall();
            ColorModeManager colours = ColorModeManager.Instance;
            // The ball-mode snake has nine balls, colours 0 to 3 twice and then one of value -1,
            // each coloured by its value.
            Assert.Equal(new[] { 0, 1, 2, 3, 0, 1, 2, 3, -1 }, Snake.Balls.Select(b => b.Value));
            Assert.Equal(colours.colors[1], Snake.Balls[1].imageComponent.color);
            Runner.Frames(5);
            Assert.NotEmpty(BlockManager.Instance.Blocks);
            // Spawned blocks carry a colour value from 0 to 3, shown by colour with the number
            // text disabled.
            Assert.All(BlockManager.Instance.Blocks, b =>
            {
                Assert.InRange(b.Value, 0, 3);
                Assert.Equal(colours.colors[b.Value], b.colorImage.color);
                Assert.False(b.valueTextComponent.enabled);
            });

            Block other = PlaceBlock(2, 0f, 2.5f); // head is colour 0
            // A colour-2 block against a colour-0 head costs a ball, 9 to 8, while the block keeps
            // its value and gives no score.
            FramesUntil(() => Snake.BallCount == 8);
            Assert.True(other.gameObject.activeSelf);
            Assert.Equal(2, other.Value);
            Assert.Equal(0, Score);
            // Returned to its pool so it can't meet the next block's check.
            other.DestroyPoolInstance();

            // A block matching the head's colour breaks and scores 1.
            Block same = PlaceBlock(Snake.MainBall.Value, 0f, 2.5f);
            FramesUntil(() => !same.gameObject.activeSelf);
            Assert.Equal(1, Score);

            One<GameView>().Back();
            Runner.Frame();
            One<StartView>().StartSnakeButtonClick();
            Runner.Frame();
            // A snake-mode run afterwards turns ball mode off and starts with five balls again.
            Assert.False(ColorModeManager.ModeEnabled);
            Assert.Equal(5, Snake.BallCount);
            NoErrors();
        }

        [Fact]
        public void BallItemGivesItsColourToTheHeadAndShiftsTheOthersBack()
        {
            StartBall();
            BallItem item = BallItemFactory.Instance.CreateBallItem();
            item.transform.position = Head + new Vector3(0f, 1.5f, 0f);
            item.Value = 3;
            Assert.Equal(ColorModeManager.Instance.colors[3], item.colorImage.color);
            // The item's colour 3 becomes the new head, giving ten balls with the earlier nine
            // shifted back one place.
            FramesUntil(() => Snake.BallCount == 10);
            Assert.Equal(new[] { 3, 0, 1, 2, 3, 0, 1, 2, 3, -1 }, Snake.Balls.Select(b => b.Value));
            Assert.Equal(ColorModeManager.Instance.colors[3], Snake.MainBall.imageComponent.color);
            NoErrors();
        }

        [Fact]
        public void BallModeDeathEndsThroughTheEndScreen()
        {
            StartBall();
            PlaceBlock(-2, 0f, 2.5f); // a colour no ball has: every ball is lost on it
            // Up to 600 frames for the snake to run out of balls.
            FramesUntil(() => Game.Instance.IsGameOver, 600);
            Assert.True(Game.Instance.IsGameOver);
            Runner.Frames(2);
            // Game over leads to the end screen two frames later.
            Assert.Equal(UISceneManager.SceneName.EndView, UISceneManager.Instance.GetCurSceneName());
            NoErrors();
        }
    }
}
