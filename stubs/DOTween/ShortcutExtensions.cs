// Stand-in for DOTween (DG.Tweening): ShortcutExtensions (Transform tweens, DOKill) and ShortcutExtensions46
// (uGUI tweens). Each shortcut's target is the object it was called on; values go through the engine properties.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 from = default, to = new Vector3(endValue, endValue, endValue);
            return DOTween.Add(target, duration, () => from = target.localScale,
                (t, n) => target.localScale = from + (to - from) * (t + n));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = default;
            return DOTween.Add(target, duration, () => from = target.localPosition,
                (t, n) => target.localPosition = from + (endValue - from) * (t + n));
        }

        // Moves x only; y and z stay whatever they are at each update.
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            float from = 0;
            return DOTween.Add(target, duration, () => from = target.localPosition.x, (t, n) =>
            {
                var p = target.localPosition;
                p.x = from + (endValue - from) * (t + n);
                target.localPosition = p;
            });
        }

        // Adds its share of the move to localPosition each update, so it blends with other moves.
        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration)
        {
            Vector3 last = default;
            return DOTween.Add(target, duration, () => last = default, (t, n) =>
            {
                var now = byValue * (t + n);
                target.localPosition += now - last;
                last = now;
            });
        }

        // Adds its share of the rotation to localEulerAngles each update.
        public static Tweener DOBlendableLocalRotateBy(this Transform target, Vector3 byValue, float duration)
        {
            Vector3 last = default;
            return DOTween.Add(target, duration, () => last = default, (t, n) =>
            {
                var now = byValue * (t + n);
                target.localEulerAngles += now - last;
                last = now;
            });
        }

        // From the current localPosition through every waypoint at constant speed. CatmullRom bends the way
        // through the points, each stretch cut into `resolution` straight pieces. The mode only matters for
        // look-ahead orientation, which the game never sets.
        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration,
            PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            var line = new List<Vector3>();
            return DOTween.Add(target, duration, () =>
            {
                var points = new List<Vector3> { target.localPosition };
                points.AddRange(path);
                line.Add(points[0]);
                for (var i = 1; i < points.Count; i++)
                {
                    if (pathType == PathType.Linear)
                    {
                        line.Add(points[i]);
                        continue;
                    }
                    Vector3 p0 = points[Math.Max(i - 2, 0)], p1 = points[i - 1], p2 = points[i], p3 = points[Math.Min(i + 1, points.Count - 1)];
                    for (var k = 1; k <= resolution; k++)
                    {
                        float s = (float)k / resolution, s2 = s * s, s3 = s2 * s;
                        line.Add((p1 * 2 + (p2 - p0) * s + (p0 * 2 - p1 * 5 + p2 * 4 - p3) * s2 + (p1 * 3 - p0 - p2 * 3 + p3) * s3) * 0.5f);
                    }
                }
            }, (t, n) => target.localPosition = PointAt(line, t) + (line[line.Count - 1] - line[0]) * n);
        }

        // Swings the scale toward `punch` and back, `vibrato` times, dying out to the start scale at the end;
        // elasticity scales the swings past the start (0: none, 1: as far as the punch).
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            Vector3 from = default;
            return DOTween.Add(target, duration, () => from = target.localScale, (t, n) =>
            {
                var wave = MathF.Sin(2 * MathF.PI * vibrato * t);
                target.localScale = from + punch * ((wave < 0 ? wave * elasticity : wave) * (1 - t));
            });
        }

        // Shakes localEulerAngles by up to `strength`, `vibrato` times, fading out to the start rotation
        // (a plain deterministic oscillation, no randomness).
        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10)
        {
            Vector3 from = default;
            return DOTween.Add(target, duration, () => from = target.localEulerAngles,
                (t, n) => target.localEulerAngles = from + strength * (MathF.Sin(2 * MathF.PI * vibrato * t) * (1 - t)));
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        static Vector3 PointAt(List<Vector3> line, float t)
        {
            var total = 0f;
            for (var i = 1; i < line.Count; i++)
            {
                total += (line[i] - line[i - 1]).magnitude;
            }
            var left = total * t;
            for (var i = 1; i < line.Count; i++)
            {
                var piece = (line[i] - line[i - 1]).magnitude;
                if (left <= piece && piece > 0)
                {
                    return line[i - 1] + (line[i] - line[i - 1]) * (left / piece);
                }
                left -= piece;
            }
            return line[line.Count - 1];
        }
    }

    public static class ShortcutExtensions46
    {
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            Vector2 from = default;
            return DOTween.Add(target, duration, () => from = target.anchoredPosition,
                (t, n) => target.anchoredPosition = from + (endValue - from) * (t + n));
        }

        public static Tweener DOFade(this Text target, float endValue, float duration)
        {
            float from = 0;
            return DOTween.Add(target, duration, () => from = target.color.a, (t, n) =>
            {
                var c = target.color;
                c.a = from + (endValue - from) * (t + n);
                target.color = c;
            });
        }
    }
}
