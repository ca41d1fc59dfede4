// Stand-in for DOTween (DG.Tweening): TweenSettingsExtensions (SetEase, SetLoops, SetDelay, OnComplete) and
// TweenExtensions (Play, Pause, Kill).
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            t.playing = true;
            return t;
        }

        // As in DOTween, a null tween (one never made) is left alone.
        public static T Pause<T>(this T t) where T : Tween
        {
            if (t == null)
            {
                return t;
            }
            t.playing = false;
            return t;
        }

        // As with Pause, a null tween is left alone.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null)
            {
                t.Kill(complete);
            }
        }
    }
}
