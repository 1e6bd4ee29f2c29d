// Stand-in for DOTween's Tweener (DG.Tweening): moves one value from where it is when it starts to its end, eased.
using System;

namespace DG.Tweening
{
    public abstract class Tweener : Tween
    {
        public Tweener From()
        {
            JumpFrom();
            return this;
        }

        internal abstract void JumpFrom();

        internal abstract void Set(float f);

        internal override void Apply(float time)
        {
            Set(Evaluate(duration > 0 ? time / duration : 1));
        }

        float Evaluate(float f)
        {
            switch (ease)
            {
                case Ease.InQuad: return f * f;
                case Ease.OutQuad: return f * (2 - f);
                case Ease.OutBack:
                    const float s = 1.70158f;
                    var g = f - 1;
                    return 1 + g * g * ((s + 1) * g + s);
                // Any ease other than these three runs linear in this stub, whereas DOTween
                // computes the curve of each of its Ease values.
                default: return f;
            }
        }
    }

    class ValueTweener<T> : Tweener
    {
        readonly Func<T> get;
        readonly Action<T> set;
        readonly Func<T, T, float, T> lerp;
        T start, end;

        public ValueTweener(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
        {
            this.target = target;
            this.get = get;
            this.set = set;
            this.end = end;
            this.duration = duration;
            this.lerp = lerp;
        }

        internal override void Begin()
        {
            start = get();
        }

        internal override void Set(float f)
        {
            set(lerp(start, end, f));
        }

        internal override void JumpFrom()
        {
            var now = get();
            set(end);
            end = now;
        }
    }
}
