using DG.Tweening;
using MainApplication.Views.Animations;
using Sirenix.OdinInspector;
using UnityEngine;

namespace MainApplication.Views.Game
{
    /// <summary>
    /// A finger pointing at the hint button: after IdleSeconds without a found word, or at once
    /// after a failed word. Only while Enable is set (not in the first country).
    /// </summary>
    public class TutorialHint : MonoBehaviour
    {
        [Required] public Breath Finger;
        public float IdleSeconds = 20f;

        public bool Enable { get; set; }

        private Sequence _timer;
        private bool _show;

        /// <summary>
        /// (Re)starts the idle timer.
        /// </summary>
        public void PlayTimeTutorial()
        {
            StopTutorialTime();
            _timer = DOTween.Sequence().InsertCallback(IdleSeconds, PlayTutorial);
        }

        public void PlayTutorial()
        {
            if (!Enable || _show)
                return;
            _show = true;
            Finger.AnimationRectTransform.DOKill();
            Finger.gameObject.SetActive(true);
            Finger.Play();
        }

        public void StopTutorial(bool immediately)
        {
            _show = false;
            Finger.Clear();
            Finger.AnimationRectTransform.DOScale(Vector3.zero, immediately ? 0f : 0.2f)
                .OnComplete(() => Finger.gameObject.SetActive(false));
        }

        public void StopTutorialTime()
        {
            _timer?.Kill();
            _timer = null;
        }

        /// <summary>
        /// The player did something: hides the finger and, while the timer runs, starts it again.
        /// </summary>
        public void Reset()
        {
            StopTutorial(false);
            if (_timer != null)
                PlayTimeTutorial();
        }
    }
}
