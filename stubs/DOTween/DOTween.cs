// Stand-in for DOTween's DOTween class (DG.Tweening): makes sequences and advances every playing tween each frame.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            // Tweens advance from Engine.onUpdate, not DOTween's own runtime component, and
            // Engine.onReset drops them all.
            Engine.onUpdate += Update;
            Engine.onReset += tweens.Clear;
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        internal static void Kill(object target)
        {
            foreach (var t in tweens)
            {
                if (t.target == target) t.Kill();
            }
        }

        static void Update()
        {
            foreach (var t in tweens.ToArray())
            {
                if (t.playing && !t.isComplete) t.Seek(t.elapsed + Time.deltaTime);
            }
            tweens.RemoveAll(t => t.killed || t.isComplete && t.autoKill);
        }
    }
}
