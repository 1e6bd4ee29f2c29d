// Stand-in for DOTween's Tween (DG.Tweening): a timed animation advanced by DOTween on game time.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public class Tween
    {
        internal object target;
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal Action onComplete;
        internal bool autoKill = true, playing = true, started, isComplete, killed;

        internal Tween()
        {
            DOTween.tweens.Add(this);
        }

        internal virtual void Begin() { }

        internal virtual void Apply(float time) { }

        internal void Seek(float time)
        {
            if (killed) return;
            if (target is UnityEngine.Object o && o == null)
            {
                killed = true;
                return;
            }
            if (!started)
            {
                started = true;
                Begin();
            }
            elapsed = Math.Min(time, duration);
            Apply(elapsed);
            if (elapsed >= duration && !isComplete)
            {
                isComplete = true;
                onComplete?.Invoke();
            }
        }

        public void Kill(bool complete = false)
        {
            if (complete && !isComplete) Seek(duration);
            killed = true;
        }

        /// <summary>
        /// Nothing is rewound: the next Begin reads a new start from the target's current value,
        /// unlike DOTween.
        /// </summary>
        public void Restart()
        {
            elapsed = 0;
            started = isComplete = false;
            playing = true;
        }

        public CustomYieldInstruction WaitForCompletion()
        {
            return new WaitForTween(this);
        }

        class WaitForTween : CustomYieldInstruction
        {
            readonly Tween tween;

            public WaitForTween(Tween tween)
            {
                this.tween = tween;
            }

            public override bool keepWaiting => !tween.isComplete && !tween.killed;
        }
    }
}
