/*
 * Shows a pooled pop-up caption. Play sets the text, turns on the image for the given type and
 * plays a sound. It then runs one tween sequence that fades and scales the caption in, shakes it,
 * fades it out and calls the finish callback. Clear turns that same image off and sets alpha and
 * scale back to zero, so the next Play grows the caption from nothing.
 */
using MainApplication.Controllers;
using MainApplication.Models.Singletons;
using static MainApplication.Models.Sounds;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;

namespace MainApplication.Views.Game
{

    [RequireComponent(typeof(CanvasGroup), typeof(RectTransform))]
    public class Inscription : MonoBehaviour
    {
        /// <summary>
        /// Indexed by the TypeInscription value (Simple is 0, Epic is 1), so it needs at least two
        /// entries in enum order.
        /// </summary>
        public List<Image> ListImages;
        [Required]
        public TextMeshProUGUI InscriptionText;
        RectTransform _rectTransform;
        CanvasGroup _canvasGroup;
        public float Duration;

        public RectTransform InscriptionRectTransform
        {
            get { return _rectTransform ?? (_rectTransform = GetComponent<RectTransform>()); }
        }

        public CanvasGroup InscriptionCanvasGroup
        {
            get { return _canvasGroup ?? (_canvasGroup = GetComponent<CanvasGroup>()); }
        }

        /// <summary>
        /// Kept between calls so Clear turns off the image that the last Play turned on.
        /// </summary>
        private TypeInscription _currentType;

        public enum TypeInscription
        {
            Simple,
            Epic
        }

        public void Play(TypeInscription type, string inscription, Random random, Action finish)
        {
            _currentType = type;
            InscriptionText.text = inscription;
            ListImages[(int) _currentType].gameObject.SetActive(true);

            UnitySingleton<SoundsController>.Instance.Play(SoundType.PopUpCompliment3);
            // Timeline for Duration 0.5: fade and scale run together from 0 to 0.5, the shake runs
            // from 0.5 to 1.5 and the fade-out from 1.5 to 2.0, and then finish is called. DOScale
            // goes toward Vector3.one from whatever scale Clear left.
            DOTween.Sequence()
                .Append(InscriptionCanvasGroup.DOFade(1, Duration))
                .Join(InscriptionRectTransform.DOScale(Vector3.one, Duration))
                .Append(InscriptionRectTransform.DOShakeScale(Duration * 2, new Vector3(0.2f, 0.2f, 0f), 8))
                .Append(InscriptionCanvasGroup.DOFade(0, Duration))
                .AppendCallback(() => { finish?.Invoke(); });
        }

        public void Clear()
        {
            ListImages[(int) _currentType].gameObject.SetActive(false);
            InscriptionCanvasGroup.alpha = 0f;
            InscriptionRectTransform.localScale = Vector3.zero;
        }
    }
}
