// Stand-in for DOTween's ShortcutExtensions (DG.Tweening): the DO* shortcuts on Transform, Rigidbody, Camera and Material.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform t, Vector3 end, float duration)
        {
            return To(t, () => t.localScale, v => t.localScale = v, end, duration, Vector3.LerpUnclamped);
        }

        public static Tweener DOScale(this Transform t, float end, float duration)
        {
            return t.DOScale(new Vector3(end, end, end), duration);
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration)
        {
            return To(t, () => t.localPosition, v => t.localPosition = v, end, duration, Vector3.LerpUnclamped);
        }

        public static Tweener DOLocalMoveX(this Transform t, float end, float duration)
        {
            return To(t, () => t.localPosition.x, x =>
            {
                var p = t.localPosition;
                p.x = x;
                t.localPosition = p;
            }, end, duration, Mathf.LerpUnclamped);
        }

        public static Tweener DOLocalMoveY(this Transform t, float end, float duration)
        {
            return To(t, () => t.localPosition.y, y =>
            {
                var p = t.localPosition;
                p.y = y;
                t.localPosition = p;
            }, end, duration, Mathf.LerpUnclamped);
        }

        public static Tweener DOMoveY(this Transform t, float end, float duration)
        {
            return To(t, () => t.position.y, y =>
            {
                var p = t.position;
                p.y = y;
                t.position = p;
            }, end, duration, Mathf.LerpUnclamped);
        }

        public static Tweener DORotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast)
        {
            if (mode == RotateMode.LocalAxisAdd)
            {
                return To(t, () => t.rotation, q => t.rotation = q, Quaternion.identity, duration,
                    (a, b, f) => a * Quaternion.Euler(end * f));
            }
            return To(t, () => t.rotation, q => t.rotation = q, Quaternion.Euler(end), duration, Quaternion.Slerp);
        }

        public static Sequence DOJump(this Transform t, Vector3 end, float power, int numJumps, float duration)
        {
            return Jump(t, () => t.position, v => t.position = v, end, power, numJumps, duration);
        }

        public static Sequence DOJump(this Rigidbody body, Vector3 end, float power, int numJumps, float duration)
        {
            return Jump(body, () => body.position, v =>
            {
                body.position = v;
                body.transform.position = v;
            }, end, power, numJumps, duration);
        }

        /// <summary>
        /// Vibrato, randomness and snapping are ignored in this stub. Each frame adds a fresh
        /// random offset up to strength, shrinking toward the end when fadeOut is set. DOTween
        /// instead shakes vibrato times with the given randomness.
        /// </summary>
        public static Tweener DOShakePosition(this Transform t, float duration, Vector3 strength, int vibrato = 10,
            float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            return To(t, () => t.localPosition, v => t.localPosition = v, Vector3.zero, duration,
                (a, b, f) => a + Shake(strength, f, fadeOut)).SetEase(Ease.Linear);
        }

        public static Tweener DOShakePosition(this Camera camera, float duration, float strength, int vibrato = 10,
            float randomness = 90, bool fadeOut = true)
        {
            return camera.transform.DOShakePosition(duration, new Vector3(strength, strength, strength), vibrato,
                randomness, false, fadeOut);
        }

        /// <summary>
        /// Vibrato and randomness are ignored here too, unlike DOTween; each frame gets a fresh
        /// random angle offset.
        /// </summary>
        public static Tweener DOShakeRotation(this Transform t, float duration, Vector3 strength, int vibrato = 10,
            float randomness = 90, bool fadeOut = true)
        {
            return To(t, () => t.localRotation, q => t.localRotation = q, Quaternion.identity, duration,
                (a, b, f) => a * Quaternion.Euler(Shake(strength, f, fadeOut))).SetEase(Ease.Linear);
        }

        /// <summary>
        /// Has no complete flag and returns nothing, unlike DOTween's DOKill, which can complete
        /// the tweens and returns how many it killed.
        /// </summary>
        public static void DOKill(this Transform t)
        {
            DOTween.Kill(t);
        }

        public static Tweener DOFade(this Material m, float end, float duration)
        {
            return To(m, () => m.color.a, a =>
            {
                var c = m.color;
                c.a = a;
                m.color = c;
            }, end, duration, Mathf.LerpUnclamped);
        }

        public static Tweener DOColor(this Material m, Color end, float duration)
        {
            return To(m, () => m.color, c => m.color = c, end, duration, Color.Lerp);
        }

        static Tweener To<T>(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
        {
            return new ValueTweener<T>(target, get, set, end, duration, lerp);
        }

        static Sequence Jump(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float power, int numJumps,
            float duration)
        {
            return DOTween.Sequence().Append(To(target, get, set, end, duration, (a, b, f) =>
                f >= 1 ? b : Vector3.LerpUnclamped(a, b, f) + new Vector3(0, power * MathF.Abs(MathF.Sin(MathF.PI * numJumps * f)), 0))
                .SetEase(Ease.Linear));
        }

        static Vector3 Shake(Vector3 strength, float f, bool fadeOut)
        {
            if (f >= 1) return Vector3.zero;
            var r = new Vector3(strength.x * Jitter(), strength.y * Jitter(), strength.z * Jitter());
            return fadeOut ? r * (1 - f) : r;
        }

        static float Jitter()
        {
            return UnityEngine.Random.Range(-1f, 1f);
        }
    }
}
