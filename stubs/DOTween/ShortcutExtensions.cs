// Stand-in for DOTween (DG.Tweening): the shortcut extensions (DOMove, DOScale, DOFade, DOKill...) and the tween settings.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Vector3 Lerp3(Vector3 a, Vector3 b, float e)
        {
            return new Vector3(a.x + (b.x - a.x) * e, a.y + (b.y - a.y) * e, a.z + (b.z - a.z) * e);
        }

        static float Lerp1(float a, float b, float e)
        {
            return a + (b - a) * e;
        }

        // Euler angles the short way round, as RotateMode.Fast does.
        static Vector3 LerpAngles(Vector3 a, Vector3 b, float e)
        {
            return new Vector3(a.x + Turn(b.x - a.x) * e, a.y + Turn(b.y - a.y) * e, a.z + Turn(b.z - a.z) * e);
        }

        static float Turn(float d)
        {
            d %= 360f;
            if (d > 180f) d -= 360f;
            else if (d < -180f) d += 360f;
            return d;
        }

        static Tweener Vector(Transform t, System.Func<Vector3> get, System.Action<Vector3> set, Vector3 end, float duration)
        {
            return new ValueTweener<Vector3>(t, get, set, end, duration, Lerp3);
        }

        static Tweener Axis(Object target, System.Func<float> get, System.Action<float> set, float end, float duration)
        {
            return new ValueTweener<float>(target, get, set, end, duration, Lerp1);
        }

        /// <summary>
        /// The snapping argument is ignored in this stub, here and in the other move and
        /// DOAnchorPos shortcuts, so values always move smoothly; in DOTween, true snaps every
        /// tweened value to whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, () => target.position.x, x => { Vector3 p = target.position; p.x = x; target.position = p; }, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, () => target.position.y, y => { Vector3 p = target.position; p.y = y; target.position = p; }, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, () => target.localPosition.x, x => { Vector3 p = target.localPosition; p.x = x; target.localPosition = p; }, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, () => target.localPosition.y, y => { Vector3 p = target.localPosition; p.y = y; target.localPosition = p; }, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return Axis(target, () => target.localScale.x, x => { Vector3 s = target.localScale; s.x = x; target.localScale = s; }, endValue, duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Axis(target, () => target.localScale.y, y => { Vector3 s = target.localScale; s.y = y; target.localScale = s; }, endValue, duration);
        }

        // endValue is in Euler angles (RotateMode.Fast: the shortest way).
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return new ValueTweener<Vector3>(target, () => target.eulerAngles, v => target.rotation = Quaternion.Euler(v), endValue, duration, LerpAngles);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return new ValueTweener<Vector2>(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration,
                (a, b, e) => new Vector2(a.x + (b.x - a.x) * e, a.y + (b.y - a.y) * e));
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return Axis(target, () => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Axis(target, () => target.alpha, a => target.alpha = a, endValue, duration);
        }

        // Stops the playing tweens whose target is this component (not those nested in a Sequence), without completing them
        // unless complete is true. Returns how many were stopped.
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenManager.KillTarget(target, complete);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        // loops = -1 repeats for ever.
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loopType = loopType;
            return t.SetLoops(loops);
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
        // Tweens play by themselves from creation (DOTween's default autoplay), so this only returns the tween.
        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }

        // Stops the tween where it is.
        public static void Kill(this Tween t)
        {
            TweenManager.Kill(t);
        }

        public static YieldInstruction WaitForCompletion(this Tween t)
        {
            return new WaitForTween(t);
        }
    }
}
