using System.Collections.Generic;
using UnityEngine;

namespace UniPool
{
    /// <summary>
    /// Makes instances of a model and reuses those given back. A reused instance is activated
    /// again, so its OnEnable runs on every reuse, as its OnDisable did when it was given back.
    /// </summary>
    public class Pool<T> : MonoBehaviour, IPool where T : PoolInstance
    {
        /// <summary>
        /// The prefab the instances are cloned from.
        /// </summary>
        public T model;

        // Instances given back, ready for reuse.
        private Stack<T> freeInstances;

        /// <summary>
        /// Sets up the pool; subclasses that override it call base.Awake.
        /// </summary>
        protected virtual void Awake()
        {
            freeInstances = new Stack<T>();
        }

        /// <summary>
        /// An active instance: one given back if any, else a new clone of the model. The caller
        /// places it.
        /// </summary>
        protected T CreatePoolInstance()
        {
            T instance;
            if (freeInstances.Count > 0)
            {
                instance = freeInstances.Pop();
            }
            else
            {
                instance = Instantiate(model);
                instance.pool = this;
            }

            instance.PoolInstanceIsDestroyed = false;
            instance.gameObject.SetActive(true);
            return instance;
        }

        void IPool.Release(PoolInstance instance)
        {
            freeInstances.Push((T)instance);
        }
    }
}
