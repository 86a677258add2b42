/*
 * Tints an Image to StartColor on start, then loops its colour between FinishColor and StartColor.
 * The loop pauses while the object is disabled and resumes when it is enabled.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace MainApplication.Views.AutoAnimations
{
    [RequireComponent(typeof(Image))]
    public class ColorAnimation : MonoBehaviour
    {
        public float Duration;
        public Color StartColor;
        public Color FinishColor;

        private Sequence _animation;
        private Image _image;

        /// <summary>
        /// Caches the Image on this object; RequireComponent makes sure one exists.
        /// </summary>
        public Image ColorAnimtaionImage => _image ?? (_image = GetComponent<Image>());

        private void Start()
        {
            ColorAnimtaionImage.DOColor(StartColor, Duration).OnComplete(() =>
            {
                // Each cycle takes Duration to reach FinishColor and another Duration to return to
                // StartColor. The loop exists only after the first tint completes, so OnEnable and
                // OnDisable skip it before then.
                _animation = DOTween.Sequence().Append(ColorAnimtaionImage.DOColor(FinishColor, Duration))
                    .Insert(Duration, ColorAnimtaionImage.DOColor(StartColor, Duration))
                    .SetLoops(-1);
            });
        }

        private void OnEnable()
        {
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
