// Stand-in for DOTween (DG.Tweening): the DOTween class (DOTween.To, the list of live tweens) and the hidden
// updater component that advances every tween each frame by Time.deltaTime.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static TweenUpdater updater;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float from = 0;
            return Add(null, duration, () => from = getter(), (t, n) => setter(from + (endValue - from) * (t + n)));
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            Vector3 from = default;
            return Add(null, duration, () => from = getter(), (t, n) => setter(from + (endValue - from) * (t + n)));
        }

        // Registers a new playing tween; the first one creates the updater object (kept across scene loads).
        internal static Tweener Add(UnityEngine.Object target, float duration, Action startup, Action<float, int> apply)
        {
            if (updater == null)
            {
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                updater = go.AddComponent<TweenUpdater>();
            }
            var tween = new Tweener(target, duration, startup, apply);
            tweens.Add(tween);
            return tween;
        }

        // Kills every live tween on that target (completing it first if asked); answers how many.
        internal static int Kill(UnityEngine.Object target, bool complete)
        {
            var count = 0;
            foreach (var tween in tweens.ToArray())
            {
                if (tween.active && ReferenceEquals(tween.target, target))
                {
                    tween.Kill(complete);
                    count++;
                }
            }
            return count;
        }

        internal static void Step(float deltaTime)
        {
            foreach (var tween in tweens.ToArray())
            {
                if (tween.active && tween.playing)
                {
                    tween.Advance(deltaTime);
                }
            }
            tweens.RemoveAll(t => !t.active);
        }

        // Runner.Boot: kill every tween and forget the updater (its object is destroyed by the boot).
        static void ResetForBoot()
        {
            foreach (var tween in tweens)
            {
                tween.active = false;
            }
            tweens.Clear();
            updater = null;
        }
    }

    internal class TweenUpdater : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Step(Time.deltaTime);
        }
    }
}
