using UnityEngine;

namespace SnakeBalls
{
    /// <summary>
    /// Break blockCount blocks whose start value is at least blockValue.
    /// </summary>
    [AddComponentMenu("SnakeBalls/SkinItem_ChallengeGoal_BreakBlock")]
    public class SkinItem_ChallengeGoal_BreakBlock : SkinItem_ChallengeGoal
    {
        public int blockCount;
        public int blockValue;

        private int brokenCount;

        public override string GetProgressText()
        {
            return Mathf.Min(this.brokenCount, this.blockCount) + "/" + this.blockCount;
        }

        protected override void CheckGoal()
        {
            if (this.brokenCount >= this.blockCount)
            {
                this.Succeed();
            }
        }

        private void OnEnable()
        {
            Block.onBlockKilled += this.OnBlockKilled;
        }

        private void OnDisable()
        {
            Block.onBlockKilled -= this.OnBlockKilled;
        }

        /// <summary>
        /// Blocks cleared by the game itself (self kills) raise no event and do not count.
        /// </summary>
        private void OnBlockKilled(Block block)
        {
            if (!this.Decided && block.StartValue >= this.blockValue)
            {
                this.brokenCount++;
            }
        }
    }
}
