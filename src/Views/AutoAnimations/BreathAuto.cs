/*
 * Eases a RectTransform to MinScale on start, then loops it between MaxScale and MinScale. The
 * loop pauses while the object is disabled and resumes when it is enabled again.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;

namespace MainApplication.Views.AutoAnimations
{
    public class BreathAuto : MonoBehaviour
    {
        public float Duration;

        [Required] [SceneObjectsOnly] public RectTransform BreathRectTransform;

        [BoxGroup("MinMax Scale")] public Vector3 MinScale;
        [BoxGroup("MinMax Scale")] public Vector3 MaxScale;

        private Sequence _animation;

        private void Start()
        {
            BreathRectTransform.DOScale(MinScale, Duration).OnComplete(() =>
            {
                // The second tween is inserted at Duration, so one cycle goes from MinScale to
                // MaxScale and back in 2 × Duration.
                _animation = DOTween.Sequence().Append(BreathRectTransform.DOScale(MaxScale, Duration))
                    .Insert(Duration, BreathRectTransform.DOScale(MinScale, Duration))
                    .SetLoops(-1);
            });
        }

        private void OnEnable()
        {
            // _animation stays null until the opening tween completes, so enabling the object
            // before then does nothing.
            if (_animation != null)
            {
                _animation.Play();
            }
        }

        private void OnDisable()
        {
            if (_animation != null)
            {
                _animation.Pause();
            }
        }
    }
}
