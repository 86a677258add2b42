/*
 * Shows one spice icon: ShowSpice sets the sprite for the given spice type and fades the group in
 * over 0.3 s, and Clear stops that fade and hides the icon at once. The component getters look up
 * and cache the Image, RectTransform and CanvasGroup on first use.
 */
using DG.Tweening;
using MainApplication.Models;
using UnityEngine;
using UnityEngine.UI;

namespace MainApplication.Views.Game
{
    [RequireComponent(typeof(Image), typeof(RectTransform), typeof(CanvasGroup))]
    public class Spice : MonoBehaviour
    {
        private RectTransform _rectTransform;
        private Sequence _sequence;
        private Image _image;
        private CanvasGroup _canvasGroup;
        public System.Collections.Generic.List<Sprite> ListSpices;
        public int IdWord { get; set; }
        public PepperView.TypeSpice TypeSpice { get; private set; }

        public RectTransform SpiceRectTransform =>
            _rectTransform ?? (_rectTransform = GetComponent<RectTransform>());

        public Image SpiceImage =>
            _image ?? (_image = GetComponent<Image>());

        public CanvasGroup SpiceCanvasGroup =>
            _canvasGroup ?? (_canvasGroup = GetComponent<CanvasGroup>());

        public void ShowSpice(PepperView.TypeSpice typeSpice)
        {
            TypeSpice = typeSpice;
            // The enum's integer value indexes the list, so ListSpices must follow the TypeSpice
            // order.
            SpiceImage.sprite = ListSpices[(int) typeSpice];
            _sequence = DOTween.Sequence().Append(SpiceCanvasGroup.DOFade(1f, 0.3f));
        }

        public void Clear()
        {
            if (_sequence != null)
            {
                // The fade is killed first so a running tween cannot raise the alpha again after
                // it is zeroed.
                _sequence.Kill();
                _sequence = null;
            }

            SpiceCanvasGroup.alpha = 0f;
        }
    }
}
