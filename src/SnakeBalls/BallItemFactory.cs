using UnityEngine;

namespace SnakeBalls
{
    /// <summary>
    /// Pooled ball item creator with a single instance, used by the Spawner.
    /// </summary>
    [AddComponentMenu("SnakeBalls/BallItemFactory")]
    public class BallItemFactory : UniPool.Pool<BallItem>
    {
        // Components
        public Transform ballItemsRoot;

        // Static
        private static BallItemFactory instance;

        // Properties
        public static BallItemFactory Instance { get { return instance; } }

        // Unity messages
        protected override void Awake()
        {
            if (instance == null)
            {
                instance = this;
                base.Awake();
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
                instance = null;
        }

        // Methods
        public BallItem CreateBallItem()
        {
            var ballItem = CreatePoolInstance();
            // Passing false keeps the prefab's local layout under ballItemsRoot.
            ballItem.transform.SetParent(ballItemsRoot, false);

            return ballItem;
        }

        /// <summary>
        /// Takes every ball item off the board, back to the pool: after a skin change (items
        /// show the skin's ball) and when a challenge turns ball items off.
        /// </summary>
        public void RealClear()
        {
            // Walks backwards because each item leaves the manager's list as it is disabled.
            var ballItems = BallItemManager.Instance.BallItems;
            for (int i = ballItems.Count - 1; i >= 0; i--)
                ballItems[i].DestroyPoolInstance();
        }
    }
}
