/*
 * A singleton pool that hands out BlockFx effects and parents each under blockFxsRoot. Block.Kill
 * takes one from here for every kill, and each effect returns itself to the pool when its
 * particles finish. The first factory to wake claims Instance and runs the pool setup; duplicates
 * log a warning and destroy their GameObject.
 */
using UniPool;
using UnityEngine;
using UnityEngine.Assertions;

namespace SnakeBalls
{
    [AddComponentMenu("SnakeBalls/BlockFxFactory")]
    public class BlockFxFactory : Pool<BlockFx>
    {
        #region Inspector Configured fields

        public BlockFx blockFxModel;
        public Transform blockFxsRoot;

        #endregion

        #region Singleton

        private static BlockFxFactory instance;
        public static BlockFxFactory Instance
        {
            get
            {
                return instance;
            }
        }

        #endregion

        #region Methods

        public BlockFx CreateBlockFx()
        {
            BlockFx blockFx = this.CreatePoolInstance();
            // With worldPositionStays false, the local transform is kept under blockFxsRoot. Callers
            // set the world position afterwards.
            blockFx.transform.SetParent(this.blockFxsRoot, false);

            return blockFx;
        }

        #endregion

        #region MonoBehaviour Callbacks

        protected override void Awake()
        {
            if (instance == null)
            {
                instance = this;
                // Pool setup runs only for the accepted singleton, never for a duplicate that is
                // about to be destroyed.
                base.Awake();
            }
            else
            {
                Debug.LogWarning("A singleton can only be instantiated once!");
                Destroy(this.gameObject);
            }
        }

        /// <summary>
        /// Clears Instance only if this object owns it, so a destroyed duplicate never wipes the
        /// live singleton.
        /// </summary>
        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        #endregion
    }
}
