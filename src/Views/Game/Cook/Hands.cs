/*
 * Animates a pair of hands, a platter and flingers that serve a dish and later take it away.
 * MakePizzaDuration brings all three in, calls middle, then pulls the hands and flingers back out
 * while the first two hands and flingers move to their finish positions. After that it resets them
 * and deactivates itself, leaving the platter at PizzaPositionShow. PickUpPizza later brings the
 * hands in and carries the platter out to PizzaPositionHide before calling finish. MakePizzaMoment
 * and Clear snap the same parts to the shown and hidden end states without tweens or sound.
 */
using DG.Tweening;
using MainApplication.Controllers;
using MainApplication.Models.Singletons;
using static MainApplication.Models.Sounds;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MainApplication.Views.Game.Cook
{
    public class Hands : MonoBehaviour
    {
        [Required, SceneObjectsOnly] public RectTransform HandsRectTransform;

        [Required, SceneObjectsOnly] public Flingers Flingers;
        [Required, SceneObjectsOnly] public Platter Platter;
        /// <summary>
        /// Both tween methods index entries 0 and 1 directly, so HandsCook and
        /// Flingers.FlingersCook each need at least two items.
        /// </summary>
        public List<Hand> HandsCook;

        /// <summary>
        /// Anchored positions; the platter shares the pizza positions with the hands, so it travels
        /// alongside them.
        /// </summary>
        public Vector2 PizzaPositionShow;
        public Vector2 PizzaPositionHide;
        public Vector2 FlingerPositionShow;
        public Vector2 FlingerPositionHide;

        /// <summary>
        /// Length of each step; each serve or pick-up has two steps, so it lasts 2 × Duration.
        /// </summary>
        public float Duration;

        /// <summary>
        /// middle runs once everything has arrived and before the retreat starts. The object is
        /// activated first so its tweens show, and it deactivates itself at the end.
        /// </summary>
        public void MakePizzaDuration(Action middle)
        {
            gameObject.SetActive(true);
            Flingers.gameObject.SetActive(true);

            UnitySingleton<SoundsController>.Instance.Play(SoundType.SfxDishIn);

            DOTween.Sequence().
                Append(HandsRectTransform.DOAnchorPos(PizzaPositionShow, Duration)).
                Join(Platter.PlatterRectTransform.DOAnchorPos(PizzaPositionShow, Duration)).
                Join(Flingers.FlingersRectTransform.DOAnchorPos(FlingerPositionShow, Duration)).
                AppendCallback(() => middle?.Invoke()).
                Append(HandsRectTransform.DOAnchorPos(PizzaPositionHide, Duration)).
                Join(Flingers.FlingersRectTransform.DOAnchorPos(FlingerPositionHide, Duration)).
                Join(HandsCook[0].HandRectTransform.DOAnchorPos(HandsCook[0].FinishPositon, Duration)).
                Join(HandsCook[1].HandRectTransform.DOAnchorPos(HandsCook[1].FinishPositon, Duration)).
                Join(Flingers.FlingersCook[0].FlingerRectTransform.DOAnchorPos(Flingers.FlingersCook[0].FinishPositon, Duration)).
                Join(Flingers.FlingersCook[1].FlingerRectTransform.DOAnchorPos(Flingers.FlingersCook[1].FinishPositon, Duration)).
                AppendCallback(() =>
                {
                    // Snapping the hands and flingers back to their start positions readies the
                    // next serve; the platter is not moved here.
                    foreach (var hand in HandsCook)
                        hand.Clear();
                    Flingers.Clear();
                    gameObject.SetActive(false);
                    Flingers.gameObject.SetActive(false);
                });
        }

        /// <summary>
        /// Instant version of the end state of a serve, with no sound or tween; the platter is left
        /// at PizzaPositionShow and the hands at PizzaPositionHide.
        /// </summary>
        public void MakePizzaMoment()
        {
            HandsRectTransform.anchoredPosition = PizzaPositionHide;
            Platter.PlatterRectTransform.anchoredPosition = PizzaPositionShow;
            Flingers.FlingersRectTransform.anchoredPosition = FlingerPositionHide;
        }

        public void PickUpPizza(Action finish)
        {
            gameObject.SetActive(true);
            Flingers.gameObject.SetActive(true);

            UnitySingleton<SoundsController>.Instance.Play(SoundType.SfxDishOut);

            // The flingers go to the anchored origin on the way in, then leave with the hands and
            // the platter.
            DOTween.Sequence().
                Append(HandsRectTransform.DOAnchorPos(PizzaPositionShow, Duration)).
                Join(Flingers.FlingersRectTransform.DOAnchorPos(Vector2.zero, Duration)).
                Append(HandsRectTransform.DOAnchorPos(PizzaPositionHide, Duration)).
                Join(Platter.PlatterRectTransform.DOAnchorPos(PizzaPositionHide, Duration)).
                Join(Flingers.FlingersRectTransform.DOAnchorPos(FlingerPositionHide, Duration)).
                AppendCallback(() =>
                {
                    // finish runs before deactivation, while this object is still active.
                    finish?.Invoke();
                    gameObject.SetActive(false);
                    Flingers.gameObject.SetActive(false);
                });
        }

        /// <summary>
        /// Snaps everything to the hidden positions at once; running tweens are not stopped here.
        /// </summary>
        public void Clear()
        {
            HandsRectTransform.anchoredPosition = PizzaPositionHide;
            Platter.PlatterRectTransform.anchoredPosition = PizzaPositionHide;
            Flingers.FlingersRectTransform.anchoredPosition = FlingerPositionHide;
        }
    }
}
