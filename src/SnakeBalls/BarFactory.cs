/*
 * A singleton pool of Bars. CreateBar takes an instance from the pool and parents it under
 * barsRoot.
 */
using UnityEngine;

namespace SnakeBalls
{
    [AddComponentMenu("SnakeBalls/BarFactory")]
    public class BarFactory : UniPool.Pool<Bar>
    {
        // Components
        public Transform barsRoot;

        // Static
        private static BarFactory instance;

        // Properties
        public static BarFactory Instance { get { return instance; } }

        // Unity messages
        protected override void Awake()
        {
            if (instance == null)
            {
                instance = this;
                // Only the kept instance initializes the pool, so a duplicate is destroyed without
                // touching it.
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
        public Bar CreateBar()
        {
            var bar = CreatePoolInstance();
            // Passing false keeps the bar's local transform values under the new parent.
            bar.transform.SetParent(barsRoot, false);

            return bar;
        }
    }
}
