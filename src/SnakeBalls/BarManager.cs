/*
 * A singleton list of the Bars that are currently enabled. Bar fills it in OnEnable and empties it
 * in OnDisable, and Bars exposes the live list rather than a copy.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SnakeBalls
{
    [AddComponentMenu("SnakeBalls/BarManager")]
    public class BarManager : MonoBehaviour
    {
        // Private
        private static BarManager instance;

        private List<Bar> bars = new List<Bar>();

        public static BarManager Instance { get { return instance; } }
        public List<Bar> Bars { get { return bars; } }

        // Methods
        public void Register(Bar bar)
        {
            // No duplicate check is made. Remove below drops only the first matching entry.
            bars.Add(bar);
        }

        public void Unregister(Bar bar)
        {
            bars.Remove(bar);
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
