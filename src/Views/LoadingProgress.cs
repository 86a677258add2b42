/*
 * Shows a rotating spinner at full opacity, and hides it either at once or after a fade before
 * calling finish.
 */
using System;
using DG.Tweening;
using MainApplication.Views.Animations;
using Sirenix.OdinInspector;
using UnityEngine;

namespace MainApplication.Views
{
    /// <summary>
    /// A spinner. Tweens only, since it starts while its dialog is still inactive.
    /// </summary>
    public class LoadingProgress : MonoBehaviour
    {
        [Required] public CircularRotation CircularRotation;
        [Required] public CanvasGroup CanvasGroup;

        public void StartLoadingProgress()
        {
            // Killing a running fade lets a restart during a fade-out show the spinner at full
            // alpha.
            CanvasGroup.DOKill();
            CanvasGroup.alpha = 1f;
            gameObject.SetActive(true);
            CircularRotation.Stop();
            // Stop before Play restarts the rotation when it is already running.
            CircularRotation.Play();
        }

        public void StopLoadingProgress(Action finish, bool immediately)
        {
            CanvasGroup.DOKill();
            // Both stop paths share this step, so the rotation stops, the object hides and finish
            // runs the same way. finish may be null.
            TweenCallback hide = () =>
            {
                CircularRotation.Stop();
                gameObject.SetActive(false);
                finish?.Invoke();
            };
            if (immediately)
                hide();
            else
                CanvasGroup.DOFade(0f, 0.3f).OnComplete(hide);
        }
    }
}
