// Stand-in for DOTween's Sequence (DG.Tweening): tweens, callbacks and intervals placed on one timeline.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();
        float lastAt;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        public Sequence Append(Tween t)
        {
            return Insert(duration, t);
        }

        public Sequence Join(Tween t)
        {
            return Insert(lastAt, t);
        }

        public Sequence AppendCallback(Action callback)
        {
            return Append(new Tween { onComplete = callback });
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        public Sequence PrependInterval(float interval)
        {
            for (int i = 0; i < items.Count; i++)
            {
                items[i] = (items[i].at + interval, items[i].tween);
            }
            lastAt += interval;
            duration += interval;
            return this;
        }

        Sequence Insert(float at, Tween t)
        {
            DOTween.tweens.Remove(t);
            items.Add((at, t));
            lastAt = at;
            duration = Math.Max(duration, at + t.duration);
            return this;
        }

        internal override void Begin()
        {
            foreach (var (_, t) in items)
            {
                t.elapsed = 0;
                t.started = t.isComplete = false;
            }
        }

        /// <summary>
        /// The sequence's own ease is never applied; DOTween eases a sequence's whole timeline.
        /// </summary>
        internal override void Apply(float time)
        {
            foreach (var (at, t) in items)
            {
                if (at <= time && !t.isComplete) t.Seek(time - at);
            }
        }
    }
}
