/*
 * Stages the photographer reward scene for a country. One DOTween sequence moves the ShOne and
 * ShTwo panels and raises the fourth layer and the paparazzi. At fixed multiples of Duration it
 * then switches on the lights, starts the camera sparks and hands over to PhotographerAdwards.
 * Show records each panel's anchored position before animating, and Clear kills the sequence and
 * restores those positions. PickPrize leaves the scene through ScreensController and clears the
 * view inside that transition.
 */
using DG.Tweening;
using MainApplication.Controllers;
using MainApplication.Models;
using MainApplication.Models.Singletons;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace MainApplication.Views.Photographer
{
    public class PhotographerView : MonoBehaviour
    {
        [Required, SceneObjectsOnly] public RectTransform ShOneRectTransform;
        [Required, SceneObjectsOnly] public RectTransform ShTwoOneRectTransform;
        [Required, SceneObjectsOnly] public RectTransform ShTwoTwoRectTransform;
        [Required, SceneObjectsOnly] public RectTransform PovarRectTransform;
        [Required, SceneObjectsOnly] public CanvasScaler CanvasScaler;
        [Required, SceneObjectsOnly] public RectTransform PaparazziRectTransform;
        [Required, SceneObjectsOnly] public Lights Lights;
        [Required, SceneObjectsOnly] public PhotographerAdwards PhotographerAdwards;
        [Required, SceneObjectsOnly] public MainController MainController;
        [Required, SceneObjectsOnly] public Paparazzi Paparazzi;
        [Required, SceneObjectsOnly] public RectTransform LayerFourRectTransform;

        public float Duration;
        /// <summary>
        /// Country passed to Show, handed back to MainController when the prize is picked.
        /// </summary>
        private int _idCountry;

        private Vector2 _shOneAnchoredPosition;
        private Vector2 _shTwoOneAnchoredPosition;
        private Vector2 _shTwoTwoAnchoredPosition;
        private Vector2 _paparazziAnchorPosition;
        private Vector2 _layerFourAnchorPosition;

        private Sequence _sequence;

        public void Show(int idCountry)
        {
            _idCountry = idCountry;
            Singleton<Analytics>.Instance.TrackEvent(Analytics.EventNames.PaparazziScreen);

            // Captured before any tween starts, because Clear restores exactly these values.
            _shOneAnchoredPosition = ShOneRectTransform.anchoredPosition;
            _shTwoOneAnchoredPosition = ShTwoOneRectTransform.anchoredPosition;
            _shTwoTwoAnchoredPosition = ShTwoTwoRectTransform.anchoredPosition;
            _paparazziAnchorPosition = PaparazziRectTransform.anchoredPosition;
            _layerFourAnchorPosition = LayerFourRectTransform.anchoredPosition;

            // The two ShTwo panels slide sideways by half the Povar width, one right and one left,
            // a combined shift of its full width.
            var halfChefWidth = PovarRectTransform.rect.width / 2f;

            var soundController = UnitySingleton<SoundsController>.Instance;
            soundController.Play(Sounds.SoundType.SfxCurtain);
            // Timeline for Duration 1: the panels move from 0 to 1 s, the fourth layer rises by a
            // quarter of its height from 0 to 0.5 s, and the paparazzi rise by their own height
            // from 0.3 to 0.8 s. The lights turn on at 1 s, the sparks start at 2 s and the award
            // appears at 3 s. ShOne rises by the reference resolution height, one full reference
            // screen.
            _sequence = DOTween.Sequence().Append(
                ShOneRectTransform.DOAnchorPos(
                    new Vector2(ShOneRectTransform.anchoredPosition.x,
                        ShOneRectTransform.anchoredPosition.y + CanvasScaler.referenceResolution.y),
                    Duration).OnComplete(() =>
                {
                    // Once moved away, ShOne is deactivated, which is why Clear reactivates it.
                    ShOneRectTransform.gameObject.SetActive(false);
                })
            ).Join(
                ShTwoOneRectTransform.DOAnchorPos(
                    new Vector2(ShTwoOneRectTransform.anchoredPosition.x + halfChefWidth,
                        ShTwoOneRectTransform.anchoredPosition.y),
                    Duration)
            ).Join(ShTwoTwoRectTransform.DOAnchorPos(
                    new Vector2(ShTwoTwoRectTransform.anchoredPosition.x - halfChefWidth,
                        ShTwoTwoRectTransform.anchoredPosition.y),
                    Duration)
            ).Join(LayerFourRectTransform.DOAnchorPos(new Vector2(_layerFourAnchorPosition.x, _layerFourAnchorPosition.y + LayerFourRectTransform.rect.height / 4), Duration * 0.5f)).InsertCallback(Duration, () =>
            {
                Lights.Show();
            }).Insert(Duration * 0.3f, PaparazziRectTransform.DOAnchorPos(
                new Vector2(_paparazziAnchorPosition.x,
                    _paparazziAnchorPosition.y + PaparazziRectTransform.rect.height),
                Duration/2)
            ).InsertCallback(Duration * 2, () =>
                {
                    Paparazzi.PlaySparks();
                }).InsertCallback(Duration * 3, () =>
                {
                    // The award runs its own sequence, so killing this one does not stop it;
                    // PhotographerAdwards.Clear does that.
                    PhotographerAdwards.Show(idCountry);
                });
        }

        public void PickPrize()
        {
            // The flag is set before the screen change. The first callback hides the chef,
            // deactivates this view and resets it. The second returns the stored country to
            // MainController.
            MainController.DayliDialogActivity = true;
            UnitySingleton<SoundsController>.Instance.Play(Sounds.SoundType.BPickUp);
            UnitySingleton<ScreensController>.Instance.SetState(ScreensController.ScreensState.Main, null, () =>
            {
                MainController.HideChef();
                gameObject.SetActive(false);
                Clear();
            } ,() =>
            {
                MainController.ReturnPhotographer(_idCountry);
            });
        }

        /// <summary>
        /// Inspector preview with a fixed index 8, which needs PhotographerAdwards.Adwards to hold
        /// at least nine entries.
        /// </summary>
        [Button(ButtonSizes.Small)]
        private void PlayEditor()
        {
            _idCountry = 8;
            Show(_idCountry);
        }

        [Button(ButtonSizes.Small)]
        private void ResetEditor()
        {
            Clear();
        }

        public void Clear()
        {
            // Killing the sequence first stops its pending callbacks, so the lights, sparks or
            // award cannot start again after the reset.
            if (_sequence != null)
            {
                _sequence.Kill();
                _sequence = null;
            }

            ShOneRectTransform.gameObject.SetActive(true);

            LayerFourRectTransform.anchoredPosition = _layerFourAnchorPosition;
            ShOneRectTransform.anchoredPosition = _shOneAnchoredPosition;
            ShTwoOneRectTransform.anchoredPosition = _shTwoOneAnchoredPosition;
            ShTwoTwoRectTransform.anchoredPosition = _shTwoTwoAnchoredPosition;
            PaparazziRectTransform.anchoredPosition = _paparazziAnchorPosition;


            // Each child then resets its own tweens and objects.
            PhotographerAdwards.Clear();
            Paparazzi.Stop();
            Lights.Hide();
        }
    }
}
