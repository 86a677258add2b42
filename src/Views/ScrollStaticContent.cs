using System;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace MainApplication.Views
{
    /// <summary>
    /// The main menu shelf scroll. While disabled the player cannot drag it; scripted moves work
    /// either way.
    /// </summary>
    public class ScrollStaticContent : MonoBehaviour
    {
        [Required] public ScrollRect ScrollRect;
        public float Duration = 0.5f;

        private void OnEnable()
        {
            ScrollRect.enabled = true;
        }

        private void OnDisable()
        {
            ScrollRect.enabled = false;
        }

        /// <summary>
        /// Scrolls so that the content's x comes to the middle of the view (as far as the
        /// content reaches), then calls finish.
        /// </summary>
        public void MoveHorizontal(float x, Action finish)
        {
            var content = ScrollRect.content;
            var width = ((RectTransform) ScrollRect.transform).rect.width;
            var target = Mathf.Clamp(width / 2f - x, width - content.rect.width, 0f);
            content.DOKill();
            content.DOAnchorPos(new Vector2(target, content.anchoredPosition.y), Duration)
                .OnComplete(() => finish());
        }

        /// <summary>
        /// Keeps a vertical list's content on whole steps, so its art is not drawn between pixels.
        /// </summary>
        public static void ChangeValue(ScrollRect scroll, Vector2 value, float step)
        {
            var position = scroll.content.anchoredPosition;
            scroll.content.anchoredPosition = new Vector2(position.x, Mathf.Round(position.y / step) * step);
        }
    }
}
