/*
 * Pulses an award's CanvasGroup alpha in an endless loop, opens that award type's description
 * dialog on request, and kills the pulse on Stop.
 */
using DG.Tweening;
using MainApplication.Controllers;
using MainApplication.Models.Singletons;
using UnityEngine;

namespace MainApplication.Views.Photographer
{
    public class AdwardPhotographer : MonoBehaviour
    {
        public CanvasGroup CanvasGroup;
        public float DurationFade;
        public Adwards.AdwardType AdwardType;
        private Sequence _sequence;

        public void Play()
        {
            // Each Play picks a random low alpha between 0.3 and 0.6. It fades down to that value
            // and back to 1, each over DurationFade, and loops forever (-1) until Stop kills the
            // loop. With no CanvasGroup, nothing is started.
            var endValue = Random.Range(0.3f, 0.6f);
            if (CanvasGroup != null)
            {
                _sequence = DOTween.Sequence().Append(CanvasGroup.DOFade(endValue, DurationFade)).Append(CanvasGroup.DOFade(1, DurationFade)).SetLoops(-1);
            }
        }

        public void ShowDescription()
        {
            UnitySingleton<DialogController>.Instance.ShowDescriptionAdwardDialog(AdwardType);
        }

        public void Stop()
        {
            if (_sequence != null)
            {
                _sequence.Kill();
                _sequence = null;
            }
        }
    }
}
