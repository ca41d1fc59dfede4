/*
 * A singleton pool for Block instances. CreateBlock takes an instance from the UniPool base and
 * parents it under blocksRoot. The first factory to wake becomes Instance and sets up the pool;
 * later copies destroy their GameObject. OnDestroy clears the static only when the live instance
 * goes.
 */
using UniPool;
using UnityEngine;
using UnityEngine.Assertions;

namespace SnakeBalls
{
    [AddComponentMenu("SnakeBalls/BlockFactory")]
    public class BlockFactory : UniPool.Pool<Block>
    {
        #region Inspector Configured fields

        public Transform blocksRoot;

        #endregion

        #region Singleton

        private static BlockFactory instance;
        public static BlockFactory Instance
        {
            get
            {
                return instance;
            }
        }

        #endregion

        #region Methods

        public Block CreateBlock()
        {
            Block block = this.CreatePoolInstance();
            block.transform.SetParent(this.blocksRoot, false);
            return block;
        }

        #endregion

        #region MonoBehaviour Callbacks

        protected override void Awake()
        {
            if (instance == null)
            {
                instance = this;
                // base.Awake runs only for the accepted instance, so a duplicate never sets up a
                // pool of its own.
                base.Awake();
            }
            else
            {
                Debug.LogWarning("A singleton can only be instantiated once!");
                Destroy(this.gameObject);
            }
        }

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
