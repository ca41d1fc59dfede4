using GameFramework;
using UnityEngine;

namespace SnakeBalls
{
    /// <summary>
    /// Puts a row every rowSpacing units ahead of the snake as it climbs, up to spawnDistance
    /// above its top: either a barrage (a full row of blocks, one of them small enough to break
    /// through) or a row of scattered blocks and ball items, with bars hanging under it between
    /// columns. SpawnManager says what may be spawned. Items below the camera go back to their
    /// pools on their own (SpawnItem). Each load clears the board and starts again above the
    /// snake.
    /// </summary>
    [AddComponentMenu("SnakeBalls/Spawner")]
    public class Spawner : MonoBehaviour
    {
        public int columnCount = 5;
        public float columnWidth = 2.16f; // Also the block size: a barrage is a wall across the 10.8 units of the view.
        public float rowSpacing = 7f;
        public float firstRowDistance = 12f; // Above the snake's start.
        public float spawnDistance = 24f; // Above the snake's top.
        public float minBarHeight = 2.1f;
        public float maxBarHeight = 4f;

        // Private
        private float nextRowY;
        private bool restartRows = true;

        // Unity messages
        void Awake()
        {
            Game.onLoadGame += OnLoadGame;
        }

        void OnDestroy()
        {
            Game.onLoadGame -= OnLoadGame;
        }

        void Update()
        {
            BallSnake snake = BallSnake.Instance;
            if (snake == null || snake.MainBall == null)
                return;

            if (restartRows)
            {
                restartRows = false;
                nextRowY = snake.transform.position.y + firstRowDistance;
            }

            while (nextRowY < snake.TopY + spawnDistance)
            {
                SpawnRow(nextRowY);
                nextRowY += rowSpacing;
            }
        }

        // Methods

        /// <summary>
        /// A new run: every item goes back to its pool, rows start again above the snake, and a
        /// spawner stopped by a finished challenge runs again.
        /// </summary>
        private void OnLoadGame()
        {
            // Walks backwards because each item leaves its manager's list as it is disabled.
            var blocks = BlockManager.Instance.Blocks;
            for (int i = blocks.Count - 1; i >= 0; i--)
                blocks[i].DestroyPoolInstance();

            var bars = BarManager.Instance.Bars;
            for (int i = bars.Count - 1; i >= 0; i--)
                bars[i].DestroyPoolInstance();

            BallItemFactory.Instance.RealClear();

            restartRows = true;
            enabled = true;
        }

        private void SpawnRow(float y)
        {
            SpawnManager spawnManager = SpawnManager.Instance;

            if (Random.value < spawnManager.barrageChance)
                SpawnBarrage(y);
            else
                SpawnScatteredRow(y);

            for (int boundary = 1; boundary < columnCount; boundary++)
            {
                if (Random.value < spawnManager.barChance)
                    SpawnBar(boundary, y);
            }
        }

        /// <summary>
        /// Every column gets a block, except one left empty when holes are allowed. Without a hole,
        /// one block is below the snake's length so the snake can break through and live.
        /// </summary>
        private void SpawnBarrage(float y)
        {
            int hole = SpawnManager.Instance.forbidBarrageHole ? -1 : Random.Range(0, columnCount);
            int easyColumn = Random.Range(0, columnCount);

            for (int column = 0; column < columnCount; column++)
            {
                if (column == hole)
                    continue;

                bool easy = hole < 0 && column == easyColumn;
                SpawnBlock(column, y, easy ? EasyBlockValue() : RandomBlockValue());
            }
        }

        private void SpawnScatteredRow(float y)
        {
            SpawnManager spawnManager = SpawnManager.Instance;

            for (int column = 0; column < columnCount; column++)
            {
                if (Random.value < spawnManager.blockChance)
                    SpawnBlock(column, y, RandomBlockValue());
                else if (!spawnManager.disableBallItem && Random.value < spawnManager.ballItemChance)
                    SpawnBallItem(column, y);
            }
        }

        private void SpawnBlock(int column, float y, int value)
        {
            SpawnManager spawnManager = SpawnManager.Instance;

            Block block = BlockFactory.Instance.CreateBlock();
            Place(block.transform, ColumnX(column), y);

            block.furyBlock = FuryManager.FuryAvailable && Random.value < spawnManager.furyBlockChance;
            block.transform.Find("StarImage").gameObject.SetActive(block.furyBlock);
            // In colour mode the value is a colour, shown by the block's colour alone.
            block.valueTextComponent.enabled = !ColorModeManager.ModeEnabled;
            block.StartValue = value;

            // Only some blocks count up, never colour blocks.
            BlockValueAnimator animator = block.GetComponent<BlockValueAnimator>();
            if (animator != null)
                animator.enabled = !ColorModeManager.ModeEnabled && !block.furyBlock && Random.value < spawnManager.animatedBlockChance;
        }

        private void SpawnBallItem(int column, float y)
        {
            BallItem ballItem = BallItemFactory.Instance.CreateBallItem();
            Place(ballItem.transform, ColumnX(column), y);

            if (ColorModeManager.ModeEnabled)
                ballItem.Value = Random.Range(0, ColorModeManager.Instance.ColorCount);
            else
                ballItem.Value = Random.Range(1, SpawnManager.Instance.ballItemMaxValue + 1);
        }

        /// <summary>
        /// The bar hangs from the bottom of the row, on the boundary between two columns.
        /// </summary>
        private void SpawnBar(int boundary, float y)
        {
            Bar bar = BarFactory.Instance.CreateBar();
            bar.Height = Random.Range(minBarHeight, maxBarHeight);
            Place(bar.transform, BoundaryX(boundary), y - columnWidth * 0.5f - bar.Height * 0.5f);
        }

        /// <summary>
        /// 1 to the snake's length times the ratio, within 1 to maxBlockValue; in colour mode any
        /// colour.
        /// </summary>
        private int RandomBlockValue()
        {
            if (ColorModeManager.ModeEnabled)
                return Random.Range(0, ColorModeManager.Instance.ColorCount);

            SpawnManager spawnManager = SpawnManager.Instance;
            int high = Mathf.Clamp(Mathf.CeilToInt(BallSnake.Instance.BallCount * spawnManager.blockValueToSnakeLengthRatio), 1, spawnManager.maxBlockValue);

            return Random.Range(1, high + 1);
        }

        /// <summary>
        /// Less than the snake's length, so the snake still has a ball after breaking it.
        /// </summary>
        private int EasyBlockValue()
        {
            if (ColorModeManager.ModeEnabled)
                return RandomBlockValue();

            int high = Mathf.Clamp(BallSnake.Instance.BallCount - 1, 1, SpawnManager.Instance.maxBlockValue);

            return Random.Range(1, high + 1);
        }

        // Columns are centred on x = 0, where the head's amplitude is centred too. With 5 columns
        // of 2.16, centres are -4.32, -2.16, 0, 2.16, 4.32 and boundaries -3.24 ... 3.24.
        private float ColumnX(int column)
        {
            return (column + 0.5f - columnCount * 0.5f) * columnWidth;
        }

        private float BoundaryX(int boundary)
        {
            return (boundary - columnCount * 0.5f) * columnWidth;
        }

        private static void Place(Transform item, float x, float y)
        {
            Vector3 position = item.position;
            position.x = x;
            position.y = y;
            item.position = position;
        }
    }
}
