/*
 * Bobs a list of RectTransforms in a staggered wave. Each one moves to FinishPosition and back to
 * StartPosition, starting Step seconds after the previous one, and the wave repeats while the
 * object is enabled.
 */
using System.Collections.Generic;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;

namespace MainApplication.Views.AutoAnimations
{
    public class StartsAnimation : MonoBehaviour
    {
        public List<RectTransform> StartsRectTransforms;

        [BoxGroup("Settings")] public float Step;
        [BoxGroup("Settings")] public float Duration;
        [BoxGroup("Settings")] public float StartPosition;
        [BoxGroup("Settings")] public float FinishPosition;
        [BoxGroup("Settings")] public float Sleep;

        private Sequence _sequence;

        private void OnEnable()
        {
            _sequence = DOTween.Sequence();
            var startTime = 0f;
            foreach (var starsRectTransform in StartsRectTransforms)
            {
                // Item i starts at i × Step. For example, with Step 0.2 and Duration 0.5 the third
                // item rises from 0.4 to 0.9 s and returns from 0.9 to 1.4 s.
                _sequence.Insert(startTime, starsRectTransform.DOAnchorPosY(FinishPosition, Duration))
                    .Insert(startTime + Duration, starsRectTransform.DOAnchorPosY(StartPosition, Duration));
                startTime += Step;
            }

            // The empty callback at Sleep stretches the sequence to at least Sleep seconds, which
            // adds a pause before the next loop when Sleep is longer than the wave.
            _sequence.InsertCallback(Sleep, () => { });
            _sequence.SetLoops(-1);
        }

        private void OnDisable()
        {
            if (_sequence != null)
            {
                // Kill(true) completes the tweens before killing them. The loop below then puts
                // every item's y back to StartPosition.
                _sequence.Kill(true);
                _sequence = null;
            }

            foreach (var starsRectTransform in StartsRectTransforms)
            {
                starsRectTransform.anchoredPosition = new Vector2(starsRectTransform.anchoredPosition.x, StartPosition);
            }
        }
    }
}
