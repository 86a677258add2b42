/*
 * Pooled coin that animates hints flying into the counter. Fly splits the amount into coins of up
 * to 5 and pops one Hint per coin. Each coin gets its own DOTween sequence, staggered by 0.15 s:
 * it fades and scales in, jumps to the target, reports its share through land, then shrinks, fades
 * out and returns to the pool.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using MainApplication.Controllers;
using MainApplication.Models.Singletons;
using UnityEngine;
using static MainApplication.Models.Sounds;

namespace MainApplication.Views.Dialogs.Bonus
{
    /// <summary>
    /// A pooled coin that flies hints into the player's counter.
    /// </summary>
    [RequireComponent(typeof(RectTransform), typeof(CanvasGroup))]
    public class Hint : MonoBehaviour
    {
        /// <summary>
        /// Each use picks a sound from these lists at random, so adding a clip to a list varies the
        /// sound.
        /// </summary>
        public static readonly List<SoundType> SoundsTypesFly = new List<SoundType> {SoundType.WpSfxCoins2XTo};
        public static readonly List<SoundType> SoundsHintStart = new List<SoundType> {SoundType.SfxHint};
        public static readonly List<SoundType> SoundsHintFinish =
            new List<SoundType> {SoundType.WpSfxCoins2X, SoundType.SfxProgressBarClick};

        public RectTransform HintRectTransform => (RectTransform) transform;

        /// <summary>
        /// The component is looked up on every read, and RequireComponent keeps it present.
        /// </summary>
        public CanvasGroup HintCanvasGroup => GetComponent<CanvasGroup>();

        /// <summary>
        /// A popped coin starts invisible; the flight fades and scales it in.
        /// </summary>
        public void Clear()
        {
            HintCanvasGroup.alpha = 0f;
            HintRectTransform.localScale = Vector3.zero;
        }

        /// <summary>
        /// Flies the hints from "from" to "point" in coins of up to 5 each. land(n) runs as each
        /// coin arrives, finish after the last one.
        /// </summary>
        public static void Fly(RectTransform parent, RectTransform from, RectTransform point, int hints,
            Action<int> land, Action finish)
        {
            var pool = UnitySingleton<PoolController>.Instance.HintsPool;
            var sounds = UnitySingleton<SoundsController>.Instance;
            // Rounds up, so 23 hints give 5 coins. Zero hints makes no coins, and then neither
            // land nor finish is called.
            var coinCount = (hints + 4) / 5;
            for (var i = 0; i < coinCount; i++)
            {
                // Every coin carries 5 except the last, which carries the rest: with 23, coins 0
                // to 3 carry 5 each and coin 4 carries 3.
                var coinHints = Math.Min(5, hints - i * 5);
                // Only the last coin's sequence calls finish. All coins have the same durations
                // and growing delays, so the last one to start is the last to land.
                var last = i == coinCount - 1;
                var hint = pool.Pop();
                hint.HintRectTransform.SetParent(parent, false);
                // The position is set in world space after parenting, so the coin starts exactly
                // over "from" whatever the parent's layout.
                hint.HintRectTransform.position = from.position;
                // Insert delays each coin by i times 0.15 s, Join runs the scale alongside the
                // fade, and each Append waits for everything before it.
                DOTween.Sequence()
                    .InsertCallback(i * 0.15f, () =>
                    {
                        sounds.Play(SoundsTypesFly[UnityEngine.Random.Range(0, SoundsTypesFly.Count)]);
                        sounds.Play(SoundsHintStart[UnityEngine.Random.Range(0, SoundsHintStart.Count)]);
                    })
                    .Insert(i * 0.15f, hint.HintCanvasGroup.DOFade(1f, 0.15f))
                    .Join(hint.HintRectTransform.DOScale(Vector3.one, 0.15f))
                    .Append(hint.HintRectTransform.DOJump(point.position, -2f, 1, 0.7f))
                    .AppendCallback(() =>
                    {
                        sounds.Play(SoundsHintFinish[UnityEngine.Random.Range(0, SoundsHintFinish.Count)]);
                        // land receives this coin's share at the moment it arrives, before it
                        // shrinks away.
                        land(coinHints);
                        Effects.Play(Effects.TypeEffects.Two, point);
                    })
                    .Append(hint.HintRectTransform.DOScale(Vector3.zero, 0.2f))
                    .Join(hint.HintCanvasGroup.DOFade(0f, 0.2f))
                    .AppendCallback(() =>
                    {
                        // The coin returns to the pool only after its fade-out, so a later Pop
                        // cannot take a coin that is still animating.
                        pool.Push(hint);
                        if (last)
                            finish();
                    });
            }
        }
    }
}
