// Stand-in for DOTween (DG.Tweening): the static entry point, the enums and the frame-driven tween manager.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    // Upstream order, so that serialised integer values match.
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic,
        InOutCubic, InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce, Flash, InFlash, OutFlash, InOutFlash, INTERNAL_Zero, INTERNAL_Custom
    }

    public enum LoopType { Restart, Yoyo, Incremental }

    public static class DOTween
    {
        public static Sequence Sequence()
        {
            return new Sequence();
        }
    }

    // Keeps the playing (top-level) tweens and drives them from the engine stand-in's frame loop.
    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager()
        {
            Host.FrameTick += Update;
            Host.Resetting += Clear;
        }

        internal static void Add(Tween t)
        {
            tweens.Add(t);
        }

        // Taken out of the playing list because a Sequence now drives it.
        internal static void Detach(Tween t)
        {
            tweens.Remove(t);
        }

        internal static void Kill(Tween t)
        {
            t.active = false;
            tweens.Remove(t);
        }

        internal static int KillTarget(UnityEngine.Object target, bool complete)
        {
            int count = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active || (object)t.target != (object)target) continue;
                if (complete) t.Finish();
                Kill(t);
                count++;
            }
            return count;
        }

        static void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.active) t.Update(dt);
            }
        }

        static void Clear()
        {
            foreach (Tween t in tweens) t.active = false;
            tweens.Clear();
        }

        // Ease curves used by the game; other values play as OutQuad (upstream's default ease).
        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.OutCubic: t -= 1f; return t * t * t + 1f;
                case Ease.InBack: return t * t * ((s + 1f) * t - s);
                case Ease.OutBack: t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
                default: return -t * (t - 2f);
            }
        }
    }
}
