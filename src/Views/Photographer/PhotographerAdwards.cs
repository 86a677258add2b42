/*
 * Presents the award won for a country. Show activates that country's entry in Adwards, starts
 * LuchiCircularRotation and the award's pulse, and runs one sequence that pops the award in, lifts
 * the ribbon and finally starts the take-away button. Clear undoes each part of Show and returns
 * the award to scale zero and the background to transparent, so the next Show grows and fades in
 * from nothing.
 */
using DG.Tweening;
using MainApplication.Controllers;
using MainApplication.Models;
using MainApplication.Models.Singletons;
using MainApplication.Views.Animations;
using Sirenix.OdinInspector;
using UnityEngine;

namespace MainApplication.Views.Photographer
{
    public class PhotographerAdwards : MonoBehaviour
    {
        [Required, SceneObjectsOnly] public RectTransform PhotographerAdwardRectTransform;
        public AdwardPhotographer[] Adwards;
        [Required, SceneObjectsOnly] public CanvasGroup AdwardsBackgroundCanvasGroup;
        [Required, SceneObjectsOnly] public CircularRotation LuchiCircularRotation;
        [Required, SceneObjectsOnly] public RectTransform AdwardRectTransform;
        [Required, SceneObjectsOnly] public RectTransform RibbonRectTransform;
        private Vector2 _ribbonAnchorPos;

        [Required, SceneObjectsOnly] public TakeAwayButton TakeAwayButton;
        /// <summary>
        /// Index into Adwards of the award on screen, or -1 once Clear has hidden it.
        /// </summary>
        private int _idCountry;
        private Sequence _sequence;
        public float Duration;

        public void Show(int idCountry)
        {
            AdwardsBackgroundCanvasGroup.gameObject.SetActive(true);
            _idCountry = idCountry;
            Adwards[_idCountry].gameObject.SetActive(true);

            // Captured before the ribbon moves, so Clear can put it back.
            _ribbonAnchorPos = RibbonRectTransform.anchoredPosition;

            LuchiCircularRotation.Play();
            UnitySingleton<SoundsController>.Instance.Play(Sounds.SoundType.SfxReward);
            Adwards[_idCountry].Play();

            // Timeline for Duration 0.5: the award grows to 1.1 while the background fades in over
            // 0 to 0.5 s, then settles to 1 by about 0.67 s. The RewardYour sound plays at 1.5 s
            // as the ribbon rises to y = 300 from 1.5 to 2.0 s. The appended callback fires at the
            // sequence's end, 2.0 s, playing the pick-up sound and starting the button.
            _sequence = DOTween.Sequence().Append(AdwardRectTransform.DOScale(Vector3.one * 1.1f, Duration)).Join(AdwardsBackgroundCanvasGroup.DOFade(1, Duration))
                .Append(AdwardRectTransform.DOScale(Vector3.one, Duration/3)).InsertCallback(Duration * 3, () =>
                {
                    UnitySingleton<SoundsController>.Instance.Play(Sounds.SoundType.RewardYour);
                }).Insert(Duration * 3, RibbonRectTransform.DOAnchorPos(new Vector2(_ribbonAnchorPos.x, 300), Duration)).AppendCallback(() =>
                {
                    UnitySingleton<SoundsController>.Instance.Play(Sounds.SoundType.RewardPickUp);
                    TakeAwayButton.Play();
                });
        }

        public void ShowDescriptionDialog(Adwards.AdwardType adwardType)
        {
            UnitySingleton<DialogController>.Instance.ShowDescriptionAdwardDialog(adwardType);
        }

        public void Clear()
        {
            // The range check skips the award step when nothing is shown, so Clear can run more
            // than once.
            if (_idCountry >= 0 && _idCountry < Adwards.Length)
            {
                Adwards[_idCountry].Stop();
                Adwards[_idCountry].gameObject.SetActive(false);
                _idCountry = -1;
            }

            if (_sequence != null)
            {
                _sequence.Kill();
                _sequence = null;
            }
            
            TakeAwayButton.Clear();

            RibbonRectTransform.anchoredPosition = _ribbonAnchorPos;
            AdwardRectTransform.localScale = Vector3.zero;
            LuchiCircularRotation.Stop();

            AdwardsBackgroundCanvasGroup.alpha = 0;
            AdwardsBackgroundCanvasGroup.gameObject.SetActive(false);
        }
    }
}
