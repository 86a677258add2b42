/*
 * Shows one reward item in a horizontal strip: it places the item on a chosen anchor point, shows
 * or hides it, and plays an appearance animation. ShowPlayAdward sets scale and alpha to zero and
 * plays a sound. It then starts a DOTween sequence that grows the item past full size while fading
 * it in, fires the particles, settles the scale and runs the caller's callback. It calls Show in
 * the same frame, so the tween runs on an active object.
 */
using System;
using DG.Tweening;
using MainApplication.Controllers;
using static MainApplication.Models.Sounds;
using MainApplication.Models.Singletons;
using Sirenix.OdinInspector;
using UnityEngine;

namespace MainApplication.Views
{
    [RequireComponent(typeof(CanvasGroup))]
    public class Adward : MonoBehaviour
    {
        [Required] public RectTransform RectTransform;
        [Required] public RectTransform PointInMainRectTransform;
        [Required] public ParticleSystem ParticleSystem;
        public Adwards.AdwardType AdwardType;

        private CanvasGroup _adwardCanvasGroup;

        /// <summary>
        /// Looks up the CanvasGroup once and caches it; RequireComponent makes sure one exists on
        /// this object.
        /// </summary>
        public CanvasGroup AdwardCanvasGroup =>
            _adwardCanvasGroup ?? (_adwardCanvasGroup = GetComponent<CanvasGroup>());

        public bool Activity => gameObject.activeInHierarchy;

        public float XLocalPosition()
        {
            return RectTransform.anchoredPosition.x;
        }

        public void ShowDialog()
        {
            UnitySingleton<MainController>.Instance.ShowDialogAdward(AdwardType);
        }

        [Button]
        public void ShowPlayAdward()
        {
            ShowPlayAdward(null);
        }

        public void ShowPlayAdward(Action finish)
        {
            RectTransform.localScale = Vector3.zero;
            AdwardCanvasGroup.alpha = 0;
            UnitySingleton<SoundsController>.Instance.Play(SoundType.SfxRewardInKitchen);

            // Timeline: from 0 to 0.3 s the item scales to 1.1 while fading to 1, the particles
            // start at 0.1 s, from 0.3 to 0.4 s it scales back to 1, and the callback fires at 0.4
            // s.
            DOTween.Sequence()
                .Append(RectTransform.DOScale(Vector3.one * 1.1f, .3f))
                .Join(AdwardCanvasGroup.DOFade(1f, 0.3f))
                .InsertCallback(0.1f, () =>
                {
                    if (ParticleSystem != null)
                    {
                        ParticleSystem.Play();
                    }
                })
                .Append(RectTransform.DOScale(Vector3.one, .1f))
                .AppendCallback(() =>
                {
                    if (finish != null)
                    {
                        finish();
                    }
                });
            Show();
        }

        [Button]
        [HideIf("Activity", true)]
        public void Show()
        {
            RectTransform.position = PointInMainRectTransform.position;
            gameObject.SetActive(true);
        }

        [Button]
        [ShowIf("Activity", true)]
        public void Hide()
        {
            // Show never sets the scale, so this reset keeps an item hidden partway through the
            // animation from reappearing shrunken.
            RectTransform.localScale = Vector3.one;
            gameObject.SetActive(false);
        }
    }
}
