// Stand-in for DOTween, not the real library: Transform.DOMove as a linear tween that the
// engine stand-in's frame moves (scaled time), with SetEase and OnComplete.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear }

    public class Tweener
    {
        internal Transform target;
        internal Vector3 from, to;
        internal float duration, elapsed;
        internal TweenCallback onComplete;

        public Tweener SetEase(Ease ease) => this;
        public Tweener OnComplete(TweenCallback action) { onComplete = action; return this; }
    }

    public static class DOTween
    {
        internal static readonly List<Tweener> tweens = new List<Tweener>();

        internal static void Step(float delta)
        {
            foreach (var tween in tweens.ToList())
            {
                tween.elapsed += delta;
                float t = tween.duration <= 0 ? 1 : tween.elapsed / tween.duration;
                // Progress is linear whatever SetEase gets, and also with no SetEase at all, while
                // DOTween eases with OutQuad by default.
                tween.target.position = Vector3.Lerp(tween.from, tween.to, t);
                if (t < 1) continue;
                tweens.Remove(tween);
                if (tween.onComplete != null) Engine.Guard(() => tween.onComplete());
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            var tween = new Tweener { target = target, from = target.position, to = endValue, duration = duration };
            DOTween.tweens.Add(tween);
            return tween;
        }
    }
}
