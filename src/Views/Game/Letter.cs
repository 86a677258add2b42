/*
 * A letter tile that reports pointer enter and exit to one registered callback, passing its world
 * position and itself, but only while Activity is true. Show, Hide and Clear drive its fade. Clear
 * also drops the callback and kills running fades, so a reused tile starts hidden and reports
 * nothing until SetOnClick is called again.
 */
using System;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MainApplication.Views.Game
{
    [RequireComponent(typeof(CanvasGroup))]
    public class Letter : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [Required]
        public RectTransform LetterRectTransform;
        [Required]
        public CanvasGroup LetterCanvasGroup;
        [Required]
        public Image LetterImage;

        public char Character { get; set; }
        public bool Activity { get; set; }

        Action<Vector3, Letter> _onClick;

        public void SetSpriteLetter(Sprite sprite)
        {
            LetterImage.sprite = sprite;
        }

        public void Show()
        {
            // The tile starts at 1.3 scale, fades in over 0.3 s and then shrinks to 1 over another
            // 0.3 s.
            LetterRectTransform.localScale = Vector3.one * 1.3f;
            DOTween.Sequence()
                .Append(LetterCanvasGroup.DOFade(1, 0.3f))
                .Append(LetterRectTransform.DOScale(Vector3.one, 0.3f));
        }

        /// <summary>
        /// With the default duration of zero, the fade to invisible takes no time.
        /// </summary>
        public void Hide(float duration = 0f)
        {
            LetterCanvasGroup.DOFade(0, duration);
        }

        public void SetOnClick(Action<Vector3, Letter> onClick)
        {
            _onClick = onClick;
        }

        public void Clear()
        {
            _onClick = null;
            // Running fades are killed before alpha is set, so a Show still in progress cannot
            // raise alpha again afterwards.
            LetterCanvasGroup.DOKill();
            LetterCanvasGroup.alpha = 0f;
        }

        #region IPointerEnterHandler & IPointerExitHandler

        /// <summary>
        /// Enter and exit both call the same callback with the same arguments, so the receiver must
        /// tell the two apart by its own state.
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
            if (_onClick != null && Activity)
            {
                _onClick.Invoke(LetterRectTransform.position, this);
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (_onClick != null && Activity)
            {
                _onClick.Invoke(LetterRectTransform.position, this);
            }
        }

        #endregion
    }
}
