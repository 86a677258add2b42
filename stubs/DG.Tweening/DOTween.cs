// Stand-in for DOTween (Demigiant) for this project: the DOTween entry point, enums and delegates.
// Tweens are driven by the host's frame loop: UnityEngine.Runtime.Frame calls DOTween.ManualUpdate.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease
    {
        Linear, InOutSine,
        // In, Out, InOut of the powers 2, 3 and 4, in that order (Evaluate counts on it).
        InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InQuart, OutQuart, InOutQuart
    }

    public enum LoopType { Restart, Yoyo }

    public enum RotateMode { Fast }

    public static class DOTween
    {
        // Every live top-level tween; tweens added to a sequence leave this list (the sequence drives them).
        internal static readonly List<Tween> _tweens = new List<Tween>();

        public static Sequence Sequence()
        {
            var s = new Sequence();
            _tweens.Add(s);
            return s;
        }

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
            => Custom(null, duration, null, e => setter(startValue + (endValue - startValue) * e));

        // Advances every live, playing, top-level tween; tweens made during this update wait for the next one.
        public static void ManualUpdate(float deltaTime)
        {
            foreach (var t in _tweens.ToArray())
                if (t._active && t._playing && t._parent == null) t.Goto(t._elapsed + deltaTime);
        }

        internal static void KillAll()
        {
            foreach (var t in _tweens.ToArray()) t.Kill();
            _tweens.Clear();
        }

        // Kills the top-level tweens whose target is the given object (as DOKill does).
        internal static int KillTarget(object target, bool complete)
        {
            int n = 0;
            foreach (var t in _tweens.ToArray())
                if (t._active && t._target == target) { t.Kill(complete); n++; }
            return n;
        }

        // A tweener that calls startup when it starts and apply with the eased progress (0..1) on every render.
        internal static Tweener Custom(object target, float duration, Action startup, Action<float> apply)
        {
            var t = new Tweener { _target = target, _duration = duration, _startup = startup, _apply = apply };
            _tweens.Add(t);
            return t;
        }

        // A tweener from the value read at start to endValue (or start + endValue when relative).
        internal static Tweener Make<T>(object target, Func<T> get, Action<T> set, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            T from = default, to = endValue;
            Tweener tw = null;
            tw = Custom(target, duration, () =>
            {
                from = get();
                to = tw._relative ? add(from, endValue) : endValue;
            }, e => set(lerp(from, to, e)));
            return tw;
        }

        // Callbacks run in safe mode: an exception is logged and the tweens go on.
        internal static void Call(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { UnityEngine.Runtime.Log("[dotween] error inside a tween callback: " + e); }
        }

        internal static float Evaluate(Ease ease, float t)
        {
            if (t <= 0) return 0;
            if (t >= 1) return 1;
            if (ease == Ease.Linear) return t;
            if (ease == Ease.InOutSine) return (1 - MathF.Cos(t * MathF.PI)) / 2;
            int k = ease - Ease.InQuad, n = k / 3 + 2;
            switch (k % 3)
            {
                case 0: return MathF.Pow(t, n);
                case 1: return 1 - MathF.Pow(1 - t, n);
                default: return t < 0.5f ? MathF.Pow(2, n - 1) * MathF.Pow(t, n) : 1 - MathF.Pow(2 - 2 * t, n) / 2;
            }
        }
    }
}
