/*
 * Keeps the list of enabled blocks and relays hit notifications. Blocks add themselves in OnEnable
 * and remove themselves in OnDisable. NotifyBlockHit, called by a block that survives a hit,
 * raises the static onBlockHit event. The first instance claims the singleton and later ones
 * destroy their GameObject.
 */
using GameFramework.SimpleGame;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Assertions;

namespace SnakeBalls
{
    [AddComponentMenu("SnakeBalls/BlockManager")]
    public class BlockManager : MonoBehaviour
    {

        public static Action onBlockHit;


        #region Fields

        private static BlockManager instance;
        /// <summary>
        /// Duplicates are not checked: Register adds a block again even if it is already listed.
        /// </summary>
        private List<Block> blocks = new List<Block>();

        #endregion

        #region Properties

        public static BlockManager Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Returns the live list itself, so callers see every later Register and Unregister.
        /// </summary>
        public List<Block> Blocks
        {
            get
            {
                return this.blocks;
            }
        }

        #endregion

        #region Methods

        public void Register(Block block)
        {
            this.blocks.Add(block);
        }

        public void Unregister(Block block)
        {
            this.blocks.Remove(block);
        }

        /// <summary>
        /// The block argument is not passed on; listeners learn only that some block was hit.
        /// </summary>
        public void NotifyBlockHit(Block block)
        {
            if (onBlockHit != null)
            {
                onBlockHit();
            }
        }

        #endregion

        #region MonoBehaviour Callbacks

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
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
