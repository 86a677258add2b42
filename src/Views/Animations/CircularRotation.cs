/*
 * Spins a RectTransform around its z axis without end, one full turn per Duration. It runs on
 * demand through Play and Stop, or, when AutoRotate is set, by itself whenever the object is
 * enabled.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;

namespace MainApplication.Views.Animations
{
    [RequireComponent(typeof(RectTransform))]
    public class CircularRotation : MonoBehaviour
    {
        private RectTransform _circularRotationRectTransform;
        public Direction CircularRotationDirection;
        public float Duration;
        public bool AutoRotate;

        private Sequence _sequence;

        public RectTransform CircularRotationRectTransform =>
            _circularRotationRectTransform ??
            (_circularRotationRectTransform = GetComponent<RectTransform>());

        private void OnEnable()
        {
            if (AutoRotate)
            {
                Play();
            }
        }

        private void OnDisable()
        {
            if (AutoRotate)
            {
                // The sequence is killed rather than paused, so the next OnEnable builds a fresh
                // one starting from the current angle.
                Stop();
            }
        }

        public void Play()
        {
            // Left gives +360 degrees per turn and Right gives -360.
            var direction = CircularRotationDirection == Direction.Left ? 1f : -1f;
            _sequence = DOTween.Sequence()
                .Append(
                    CircularRotationRectTransform
                        .DOLocalRotate(new Vector3(0, 0, 360 * direction), Duration, RotateMode.Fast).SetRelative()
                        .SetEase(Ease.Linear)
                )
                .SetLoops(-1);
        }

        public void Stop()
        {
            if (_sequence != null)
            {
                _sequence.Kill();
                _sequence = null;
            }
        }

        public enum Direction
        {
            Left,
            Right
        }
    }
}
