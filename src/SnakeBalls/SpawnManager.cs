using GameFramework;
using UnityEngine;

namespace SnakeBalls
{
    /// <summary>
    /// Says what the Spawner may put on the board. Challenges change disableBallItem and
    /// forbidBarrageHole for their run; each load puts back the values the scene started with.
    /// </summary>
    [AddComponentMenu("SnakeBalls/SpawnManager")]
    public class SpawnManager : MonoBehaviour
    {
        public int maxBlockValue = 50; // Block values lie in 1 to maxBlockValue.
        public bool forbidBarrageHole = true; // A barrage (full row of blocks) leaves no empty column.
        public bool disableBallItem; // No ball items at all.

        public float barrageChance = 0.3f; // Chance that a row is a barrage.
        public float blockChance = 0.35f; // Chance of a block in each column of any other row.
        public float ballItemChance = 0.3f; // Chance of a ball item in a column left without block.
        public float barChance = 0.25f; // Chance of a bar under a row, at each boundary between columns.
        public float furyBlockChance = 0.04f;
        public float animatedBlockChance = 0.1f; // Chance that a block counts up (BlockValueAnimator).
        public int ballItemMaxValue = 5; // Ball items give 1 to this many balls.
        public float blockValueToSnakeLengthRatio = 1.5f; // Blocks go up to the snake's length times this.

        // Private
        private static SpawnManager instance;

        private bool forbidBarrageHole_save;
        private bool disableBallItem_save;

        // Properties
        public static SpawnManager Instance { get { return instance; } }

        // Methods
        private void OnLoadGame()
        {
            forbidBarrageHole = forbidBarrageHole_save;
            disableBallItem = disableBallItem_save;
        }

        // Unity messages
        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
                forbidBarrageHole_save = forbidBarrageHole;
                disableBallItem_save = disableBallItem;
                Game.onLoadGame += OnLoadGame;
            }
            else
            {
                Debug.LogWarning("A singleton can only be instantiated once!");
                Destroy(gameObject);
            }
        }

        void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
                Game.onLoadGame -= OnLoadGame;
            }
        }
    }
}
