// Stand-in for DOTween (DG.Tweening): Tween, Tweener and Sequence, played on scaled time each frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal float delay;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease;
        internal TweenCallback onComplete;
        internal bool active = true;
        internal bool complete;
        internal bool nested;
        bool started;
        float elapsed;

        internal Tween()
        {
            TweenManager.Add(this);
        }

        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : duration * loops; }
        }

        // One frame of a top-level tween: waits out its delay, then plays; killed when complete or its target is gone.
        internal void Update(float dt)
        {
            elapsed += dt;
            if (elapsed < delay) return;
            if (!Goto(elapsed - delay) || complete) TweenManager.Kill(this);
        }

        // Jumps to the end (DOKill with complete = true).
        internal void Finish()
        {
            if (loops >= 0) Goto(FullDuration);
        }

        // Shows the tween at `time` seconds after its delay (all loops). Returns false if its target is gone.
        internal bool Goto(float time)
        {
            if (!started)
            {
                started = true;
                if (!Startup()) return false;
            }
            int loop;
            float local;
            if (duration <= 0f || time >= FullDuration)
            {
                loop = loops < 0 ? 0 : loops - 1;
                local = duration;
            }
            else
            {
                loop = (int)(time / duration);
                local = time - loop * duration;
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1) local = duration - local;
            if (!Render(local, loop)) return false;
            if (time >= FullDuration && !complete)
            {
                complete = true;
                if (onComplete != null) onComplete();
            }
            return true;
        }

        internal abstract bool Startup();

        // Shows one loop's position (0..duration, already mirrored for Yoyo).
        internal abstract bool Render(float local, int loop);
    }

    public abstract class Tweener : Tween
    {
    }

    // A Tweener moving one value of a target from its value at start-up to an end value.
    internal sealed class ValueTweener<T> : Tweener
    {
        readonly Func<T> getter;
        readonly Action<T> setter;
        readonly Func<T, T, float, T> lerp;
        readonly T end;
        T start;

        internal ValueTweener(UnityEngine.Object target, Func<T> getter, Action<T> setter, T end, float duration, Func<T, T, float, T> lerp)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.duration = duration;
            this.lerp = lerp;
        }

        internal override bool Startup()
        {
            if (target == null) return false;
            start = getter();
            return true;
        }

        internal override bool Render(float local, int loop)
        {
            if (target == null) return false;
            float t = duration > 0f ? local / duration : 1f;
            setter(lerp(start, end, TweenManager.Evaluate(ease, t)));
            return true;
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();
        readonly List<float> starts = new List<float>();
        float position;
        int lastLoop;

        internal Sequence()
        {
        }

        // Plays t after everything appended before it (its delay becomes a gap in front of it).
        public Sequence Append(Tween t)
        {
            TweenManager.Detach(t);
            t.nested = true;
            if (t.loops < 0) t.loops = 1;
            float at = duration + t.delay;
            t.delay = 0f;
            items.Add(t);
            starts.Add(at);
            duration = at + t.FullDuration;
            return this;
        }

        internal override bool Startup()
        {
            return true;
        }

        internal override bool Render(float local, int loop)
        {
            if (loop != lastLoop)
            {
                // Finish the previous loop, go to the new loop's start (rewinding for Restart), then play on.
                bool yoyo = loopType == LoopType.Yoyo;
                if (!MoveTo(yoyo && lastLoop % 2 == 1 ? 0f : duration)) return false;
                if (!MoveTo(yoyo && loop % 2 == 1 ? duration : 0f)) return false;
                lastLoop = loop;
            }
            return MoveTo(local);
        }

        // Shows every nested tween whose span lies between the last position and `to`, in playing order.
        bool MoveTo(float to)
        {
            float from = position;
            position = to;
            if (to >= from)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    float s = starts[i];
                    if (s <= to && s + items[i].FullDuration >= from && !items[i].Goto(Math.Min(to - s, items[i].FullDuration))) return false;
                }
            }
            else
            {
                for (int i = items.Count - 1; i >= 0; i--)
                {
                    float s = starts[i];
                    if (s <= from && s + items[i].FullDuration >= to && !items[i].Goto(Math.Max(to - s, 0f))) return false;
                }
            }
            return true;
        }
    }

    internal sealed class WaitForTween : YieldInstruction
    {
        readonly Tween tween;

        internal WaitForTween(Tween tween)
        {
            this.tween = tween;
        }

        internal override bool KeepWaiting
        {
            get { return tween.active && !tween.complete; }
        }
    }
}
