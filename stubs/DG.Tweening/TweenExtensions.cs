// Stand-in for DOTween (Demigiant) for this project: chainable settings, sequence building and tween control.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t._ease = ease;
            t._curve = null;
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            t._curve = animCurve;
            return t;
        }

        // -1 loops forever.
        public static T SetLoops<T>(this T t, int loops) where T : Tween => t.SetLoops(loops, t._loopType);

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t._loops = loops == 0 ? 1 : loops;
            t._loopType = loopType;
            return t;
        }

        // The end value becomes an offset from the value read when the tween starts.
        public static T SetRelative<T>(this T t) where T : Tween
        {
            t._relative = true;
            return t;
        }

        // The object that DOKill on it (DOTween.Kill) kills the tween by.
        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t._target = target;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t._onComplete = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t._onUpdate = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t) => s.Add(s._duration, t, null);

        // Starts together with the last tween appended, joined or inserted.
        public static Sequence Join(this Sequence s, Tween t) => s.Add(s._lastAt, t, null);

        public static Sequence Insert(this Sequence s, float atPosition, Tween t) => s.Add(atPosition, t, null);

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) => s.Add(s._duration, null, callback);

        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
            => s.Add(atPosition, null, callback);
    }

    public static class TweenExtensions
    {
        // complete: jump to the end first (end values, OnComplete), as DOTween's Kill(true).
        public static void Kill(this Tween t, bool complete = false)
        {
            if (!t._active) return;
            if (complete) t.Complete();
            t.DoKill();
        }

        // Sends a finite tween to its end; infinite loops are left alone.
        public static void Complete(this Tween t)
        {
            if (t._active && t._loops >= 0) t.Goto(t.FullDuration);
        }

        public static T Play<T>(this T t) where T : Tween
        {
            t._playing = true;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            t._playing = false;
            return t;
        }

        // Like DOTween, a killed tween (top-level tweens die when they complete) is invalid: false / 0.
        public static bool IsComplete(this Tween t) => t._active && t._complete;

        public static float Duration(this Tween t, bool includeLoops = true)
            => !t._active ? 0 : includeLoops ? t.FullDuration : t.LoopDuration;

        public static float Elapsed(this Tween t, bool includeLoops = true)
            => !t._active ? 0 : includeLoops ? t._elapsed : t._elapsed - t._doneLoops * t.LoopDuration;
    }
}
