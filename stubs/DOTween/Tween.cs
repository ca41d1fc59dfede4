// Stand-in for DOTween (DG.Tweening): Tween and Tweener, a tween's timeline (delay, loops, ease, completion)
// and the ease curves the game names.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public class Tween
    {
        internal readonly UnityEngine.Object target; // what DOKill finds it by; null for DOTween.To
        internal float duration;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;                      // -1: until killed
        internal LoopType loopType = LoopType.Restart;
        internal float delay;
        internal TweenCallback onComplete;
        internal bool active = true;
        internal bool playing = true;

        readonly bool hasTarget;
        readonly Action startup;                     // reads the start value when the tween starts (after its delay)
        readonly Action<float, int> apply;           // sets the value at eased position t of cycle n (n > 0 only for Incremental)
        bool started;
        float waited;
        float elapsed;

        internal Tween(UnityEngine.Object target, float duration, Action startup, Action<float, int> apply)
        {
            this.target = target;
            hasTarget = !ReferenceEquals(target, null);
            this.duration = duration;
            this.startup = startup;
            this.apply = apply;
        }

        internal void Advance(float deltaTime)
        {
            if (waited < delay)
            {
                waited += deltaTime;
                if (waited < delay)
                {
                    return;
                }
                deltaTime = waited - delay;
            }
            elapsed += deltaTime;
            if (loops >= 0 && elapsed >= duration * loops)
            {
                Finish();
                return;
            }
            var cycle = duration > 0 ? (int)(elapsed / duration) : 0;
            Set(cycle, duration > 0 ? elapsed / duration - cycle : 1);
        }

        internal void Kill(bool complete)
        {
            if (complete && active && loops >= 0)
            {
                Finish();
            }
            active = false;
        }

        void Finish()
        {
            if (!Set(loops - 1, 1))
            {
                return;
            }
            active = false;
            if (onComplete != null)
            {
                try
                {
                    onComplete();
                }
                catch (Exception e)
                {
                    Debug.LogWarning("DOTween: an error inside OnComplete: " + e);
                }
            }
        }

        // Writes the value; a tween whose target was destroyed, or whose setter fails, is killed quietly.
        bool Set(int cycle, float position)
        {
            if (hasTarget && target == null)
            {
                active = false;
                return false;
            }
            if (loopType == LoopType.Yoyo && cycle % 2 == 1)
            {
                position = 1 - position;
            }
            try
            {
                if (!started)
                {
                    started = true;
                    startup();
                }
                apply(Evaluate(ease, position), loopType == LoopType.Incremental ? cycle : 0);
            }
            catch (Exception)
            {
                active = false;
                return false;
            }
            return true;
        }

        static float Evaluate(Ease ease, float x)
        {
            if (x <= 0)
            {
                return 0;
            }
            if (x >= 1)
            {
                return 1;
            }
            const float c1 = 1.70158f, c3 = c1 + 1;
            switch (ease)
            {
                case Ease.InOutSine:
                    return -(MathF.Cos(MathF.PI * x) - 1) / 2;
                case Ease.OutQuad:
                    return 1 - (1 - x) * (1 - x);
                case Ease.InOutQuad:
                    return x < 0.5f ? 2 * x * x : 1 - MathF.Pow(-2 * x + 2, 2) / 2;
                case Ease.OutQuart:
                    return 1 - MathF.Pow(1 - x, 4);
                case Ease.OutElastic:
                    return MathF.Pow(2, -10 * x) * MathF.Sin((x * 10 - 0.75f) * (2 * MathF.PI / 3)) + 1;
                case Ease.InBack:
                    return c3 * x * x * x - c1 * x * x;
                case Ease.OutBack:
                    return 1 + c3 * MathF.Pow(x - 1, 3) + c1 * MathF.Pow(x - 1, 2);
                // Any ease not handled above runs linear in this stub, unlike DOTween, which gives
                // each of its non-linear eases its own curve.
                default:
                    return x;
            }
        }
    }

    public sealed class Tweener : Tween
    {
        internal Tweener(UnityEngine.Object target, float duration, Action startup, Action<float, int> apply)
            : base(target, duration, startup, apply)
        {
        }
    }
}
