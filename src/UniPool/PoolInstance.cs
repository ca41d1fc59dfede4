using UnityEngine;

namespace UniPool
{
    /// <summary>
    /// An object a Pool hands out. DestroyPoolInstance gives it back to its pool instead of
    /// destroying it; an instance made by no pool is destroyed for real.
    /// </summary>
    public class PoolInstance : MonoBehaviour
    {
        // Set by the pool that made this instance.
        internal IPool pool;

        /// <summary>
        /// True while the instance waits in its pool; cleared when the pool hands it out again.
        /// </summary>
        public bool PoolInstanceIsDestroyed { get; internal set; }

        /// <summary>
        /// Deactivates the instance (OnDisable runs), marks it destroyed, calls OnDestroy_Pool and
        /// puts it back in its pool. Does nothing if it is already back.
        /// </summary>
        public void DestroyPoolInstance()
        {
            if ((pool as Object) == null)
            {
                Destroy(gameObject);
                return;
            }

            if (PoolInstanceIsDestroyed)
                return;

            gameObject.SetActive(false);
            PoolInstanceIsDestroyed = true;
            OnDestroy_Pool();
            pool.Release(this);
        }

        /// <summary>
        /// Called when the instance goes back to its pool: undo here what a use changed.
        /// </summary>
        public virtual void OnDestroy_Pool()
        {
        }
    }
}
