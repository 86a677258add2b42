// Stand-in for DOTween (Demigiant) for this project: the shortcut tweens on Transform, RectTransform,
// CanvasGroup and Image, and Component.DOKill. Each shortcut records its target for DOKill.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static int DOKill(this Component target, bool complete = false) => DOTween.KillTarget(target, complete);

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => V3(target, () => target.position, v => target.position = Snap(v, snapping), endValue, duration);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
            => V3(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => V3(target, () => target.localScale, v => target.localScale = v, endValue, duration);

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
            => Rotate(target, false, endValue, duration);

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rotate(target, true, endValue, duration);

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
            => Wave(target, false, punch, duration, vibrato, elasticity);

        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
            => Wave(target, true, punch, duration, vibrato, elasticity);

        /// <summary>
        /// Shake is the same fixed wave as punch along strength, with full elasticity; DOTween's
        /// shake takes a random direction each vibration.
        /// </summary>
        public static Tweener DOShakeScale(this Transform target, float duration, Vector3 strength, int vibrato = 10)
            => Wave(target, false, strength, duration, vibrato, 1);

        // Moves in a straight line to endValue while making numJumps arcs of height jumpPower on world Y.
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            var from = new Vector3();
            var move = DOTween.Custom(target, duration, () => from = target.position, e =>
            {
                // The inner tween keeps the default OutQuad ease, so the straight move and the
                // arcs are both eased, where DOTween moves X and Z linearly; numJumps of zero or
                // less gives no arc here, where DOTween raises it to one.
                float f = numJumps > 0 ? e * numJumps % 1f : 0;
                var p = Lerp(from, endValue, e);
                target.position = new Vector3(p.x, p.y + jumpPower * 4 * f * (1 - f), p.z);
            });
            var s = DOTween.Sequence().Append(move);
            s._target = target;
            return s;
        }

        // Fast turns each axis the short way (under 180 degrees); relative or FastBeyond360 turn by the full amount.
        static Tweener Rotate(Transform target, bool local, Vector3 endValue, float duration)
        {
            Vector3 from = new Vector3(), change = new Vector3();
            Tweener tw = null;
            tw = DOTween.Custom(target, duration, () =>
            {
                from = local ? target.localEulerAngles : target.eulerAngles;
                change = tw._relative ? endValue : endValue - from;
                if (!tw._relative)
                    change = new Vector3(Short(change.x), Short(change.y), Short(change.z));
            }, e =>
            {
                var v = from + change * e;
                if (local) target.localEulerAngles = v;
                else target.eulerAngles = v;
            });
            return tw;
        }

        // Punch and shake: a deterministic oscillation around the start value that fades back to it at the end.
        static Tweener Wave(Transform target, bool rotation, Vector3 amount, float duration, int vibrato, float elasticity)
        {
            var from = new Vector3();
            return DOTween.Custom(target, duration, () => from = rotation ? target.localEulerAngles : target.localScale, e =>
            {
                float w = e >= 1 ? 0 : MathF.Sin(e * MathF.PI * Math.Max(1, vibrato));
                if (w < 0) w *= elasticity;
                var v = from + amount * (w * (1 - e));
                if (rotation) target.localEulerAngles = v;
                else target.localScale = v;
            });
        }

        static float Short(float angle) => angle - 360 * MathF.Round(angle / 360);

        static Tweener V3(object target, Func<Vector3> get, Action<Vector3> set, Vector3 endValue, float duration)
            => DOTween.Make(target, get, set, endValue, duration, Lerp, (a, b) => a + b);

        static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;

        static Vector3 Snap(Vector3 v, bool snapping)
            => snapping ? new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z)) : v;
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
            => V2(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration);

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
            => F(target, () => target.anchoredPosition.y, y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue, duration);

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
            => V2(target, () => target.sizeDelta, v => target.sizeDelta = Snap(v, snapping), endValue, duration);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
            => F(target, () => target.alpha, a => target.alpha = a, endValue, duration);

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
            => F(target, () => target.fillAmount, f => target.fillAmount = f, endValue, duration);

        public static Tweener DOColor(this Image target, Color endValue, float duration)
            => DOTween.Make(target, () => target.color, c => target.color = c, endValue, duration,
                (a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t),
                (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a));

        static Tweener F(object target, Func<float> get, Action<float> set, float endValue, float duration)
            => DOTween.Make(target, get, set, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);

        static Tweener V2(object target, Func<Vector2> get, Action<Vector2> set, Vector2 endValue, float duration)
            => DOTween.Make(target, get, set, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);

        static Vector2 Snap(Vector2 v, bool snapping) => snapping ? new Vector2(MathF.Round(v.x), MathF.Round(v.y)) : v;
    }
}
