/*
 * Pulses a RectTransform between two scales in an endless loop; Play starts the loop and Clear
 * stops it.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;

namespace MainApplication.Views.Animations
{
    [RequireComponent(typeof(RectTransform))]
    public class Breath : MonoBehaviour
    {
        private RectTransform _animationRectTransform;
        [BoxGroup("Settings")] public Vector3 ScaleStart;
        [BoxGroup("Settings")] public Vector3 ScaleFinish;
        [BoxGroup("Settings")] public float Duration;

        private Sequence _sequence;

        public RectTransform AnimationRectTransform =>
            _animationRectTransform ?? GetComponent<RectTransform>();

        public void Play()
        {
            AnimationRectTransform.localScale = ScaleStart;
            // One cycle lasts 2 × Duration: grow to ScaleFinish, then shrink back to ScaleStart.
            // SetLoops(-1) repeats it until the sequence is killed.
            _sequence = DOTween.Sequence().Append(AnimationRectTransform.DOScale(ScaleFinish, Duration))
                .Append(AnimationRectTransform.DOScale(ScaleStart, Duration))
                .SetLoops(-1);
        }

        public void Clear()
        {
            if (_sequence != null)
            {
                _sequence.Kill();
                _sequence = null;
                // Once the loop is killed, the scale is set to one rather than to ScaleStart. When
                // no loop is running, Clear resets nothing.
                AnimationRectTransform.localScale = Vector3.one;
            }
        }
    }
}
