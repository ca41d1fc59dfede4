using System.Collections.Generic;
using UnityEngine;

namespace SnakeBalls
{
    /// <summary>
    /// Registry of the ball items currently enabled. Ball items add themselves in OnEnable and
    /// remove themselves in OnDisable.
    /// </summary>
    [AddComponentMenu("SnakeBalls/BallItemManager")]
    public class BallItemManager : MonoBehaviour
    {
        // Private
        private static BallItemManager instance;

        private List<BallItem> ballItems = new List<BallItem>();

        // Properties
        public static BallItemManager Instance { get { return instance; } }

        /// <summary>
        /// The live list, not a copy: loops that return items to the pool must walk it backwards.
        /// </summary>
        public List<BallItem> BallItems { get { return ballItems; } }

        // Methods
        public void Register(BallItem ballItem)
        {
            ballItems.Add(ballItem);
        }

        public void Unregister(BallItem ballItem)
        {
            ballItems.Remove(ballItem);
        }

        // Unity messages
        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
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
    }
}
