/*
 * Plays a one-off salt or pepper shake. The shaker moves to a point and tilts three times. Each
 * tilt restarts one randomly chosen particle system and passes the matching TypeSpice to the
 * caller's callback. The shaker then slides away, goes back to DefaultPosition and disables
 * itself. A call made while the view is active is ignored, so only one run plays at a time.
 */
using DG.Tweening;
using MainApplication.Controllers;
using MainApplication.Models.Singletons;
using static MainApplication.Models.Sounds;
using Sirenix.OdinInspector;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MainApplication.Views.Game
{
    [RequireComponent(typeof(RectTransform))]
    public class PepperView : MonoBehaviour
    {
        RectTransform _rectTransform;

        public RectTransform PepperViewRectTransform
        {
            get { return _rectTransform ?? (_rectTransform = GetComponent<RectTransform>()); }
        }

        /// <summary>
        /// The chosen index is cast to TypeSpice, so the array order must match the enum: 0 Sale, 1
        /// PepperB, 2 PepperG.
        /// </summary>
        public ParticleSystem[] ParticleSystems;

        [Required]
        public Image PepperImage;

        [Required, SceneObjectsOnly]
        public RectTransform PizzaElementsRectTransform;

        [Required]
        public RectTransform PointRectTransform;

        /// <summary>
        /// The anchored position restored at the end of each run.
        /// </summary>
        public Vector2 DefaultPosition;

        /// <summary>
        /// The anchored position the shaker slides to before it is reset.
        /// </summary>
        public Vector2 FinishPosition;

        public float Duration;

        /// <summary>
        /// Put on PointRectTransform before the move, so the shaker travels to that point's world
        /// position.
        /// </summary>
        public Vector2 ShowPosition;

        public enum TypeSpice
        {
            Sale,
            PepperB,
            PepperG
        }

        public void Play(Action<TypeSpice> playShowSpice)
        {
            if (PepperViewRectTransform.gameObject.activeInHierarchy)
            {
                return;
            }

            PepperViewRectTransform.gameObject.SetActive(true);

            var random = new System.Random();
            PointRectTransform.anchoredPosition = ShowPosition;
            // Next() is never negative, so the index lies from 0 to Length - 1. An empty array
            // would throw on the modulo.
            var index = random.Next() % ParticleSystems.Length;
            // Insert uses absolute times and Append starts after the latest tween so far. For
            // Duration 0.5: the move runs 0 to 0.5, and the callbacks fire at 0.65, 1.0 and 1.3.
            // The return to zero rotation runs 1.4 to 1.9, overlapping the slide from 1.7 to 2.2,
            // and the reset comes at 2.2.
            DOTween.Sequence()
                .Append(PepperViewRectTransform.DOMove(PointRectTransform.position, Duration))
                .AppendCallback(() =>
                {
                    UnitySingleton<SoundsController>.Instance.Play(SoundType.SfxSalt);
                })
                .Append(PepperImage.rectTransform.DOLocalRotate(new Vector3(0f, 0f, -20f), 0.05f))
                .Append(PepperImage.rectTransform.DOLocalRotate(new Vector3(0f, 0f, 20f), 0.1f).SetEase(Ease.InQuart))
                .AppendCallback(() =>
                {
                    ParticleSystems[index].gameObject.SetActive(true);
                    ParticleSystems[index].Play();
                    playShowSpice?.Invoke((TypeSpice)index);
                })
                .Insert(Duration + 0.3f, PepperImage.rectTransform.DOLocalRotate(new Vector3(0f, 0f, -20f), 0.1f))
                .Append(PepperImage.rectTransform.DOLocalRotate(new Vector3(0f, 0f, 20f), 0.1f).SetEase(Ease.InQuart))
                .AppendCallback(() =>
                {
                    // Stop followed by Play restarts the same burst from the start, so each tilt
                    // shows a fresh puff.
                    ParticleSystems[index].Stop();
                    ParticleSystems[index].Play();
                    playShowSpice?.Invoke((TypeSpice)index);
                })
                .Insert(Duration + 0.6f, PepperImage.rectTransform.DOLocalRotate(new Vector3(0f, 0f, -20f), 0.1f))
                .Append(PepperImage.rectTransform.DOLocalRotate(new Vector3(0f, 0f, 20f), 0.1f).SetEase(Ease.InQuart))
                .AppendCallback(() =>
                {
                    ParticleSystems[index].Stop();
                    ParticleSystems[index].Play();
                    playShowSpice?.Invoke((TypeSpice)index);
                })
                .Insert(Duration + 0.9f, PepperImage.rectTransform.DOLocalRotate(Vector3.zero, 0.5f))
                .Insert(Duration + 1.2f, PepperViewRectTransform.DOAnchorPos(FinishPosition, Duration))
                .AppendCallback(() =>
                {
                    // Putting the position back before disabling means the next Play starts from
                    // DefaultPosition.
                    PepperViewRectTransform.anchoredPosition = DefaultPosition;
                    ParticleSystems[index].gameObject.SetActive(false);
                    ParticleSystems[index].Stop();
                    PepperViewRectTransform.gameObject.SetActive(false);
                   
                });
        }
        
    }
}
