/*
 * Picks a random localized phrase for a simple or epic caption. It shows that phrase on an
 * Inscription taken from the pool and centred under this object. The Inscription goes back to the
 * pool when its animation calls finish. Initialized must run before ShowInscription, because it
 * sets the localization source and the random generator.
 */
using MainApplication.Controllers;
using MainApplication.Models;
using MainApplication.Models.Interfaces;
using MainApplication.Models.Singletons;
using Sirenix.OdinInspector;
using System;
using UnityEngine;
using Random = System.Random;

namespace MainApplication.Views.Game
{
    [RequireComponent(typeof(RectTransform))]
    public class Inscriptions : MonoBehaviour, IInitialized
    {
        [Required, SceneObjectsOnly]
        public PoolController PoolController;

        Localized _localized;
        Random _random;
        RectTransform _rectTransform;

        public RectTransform InscriptionsRectTransform
        {
            get { return _rectTransform ?? (_rectTransform = GetComponent<RectTransform>()); }
        }

        public void Initialized()
        {
            _localized = Singleton<Localized>.Instance;
            // The seed is only the millisecond part of the clock (0 to 999), so at most 1000
            // different sequences can occur.
            _random = new Random(DateTime.Now.Millisecond);
        }

        public void ShowInscription(Inscription.TypeInscription typeInscription)
        {
            // The localized text holds a semicolon-separated list of phrases. Text without ';'
            // gives a single phrase, and an empty text gives one empty phrase.
            var inscriptions =
                _localized.GetLanguageText(typeInscription == Inscription.TypeInscription.Simple
                    ? "inscriptions_simple"
                    : "inscriptions_epic").Split(';');
            // The upper bound is exclusive, so three phrases give an index from 0 to 2.
            var index = _random.Next(0, inscriptions.Length);
            var inscription = PoolController.InscriptionsPool.Pop();
            inscription.InscriptionRectTransform.SetParent(InscriptionsRectTransform);
            inscription.InscriptionRectTransform.anchoredPosition = Vector3.zero;
            inscription.Play(typeInscription, inscriptions[index], _random,
                () =>
                {
                    // The pool gets the Inscription back only after its whole sequence has played.
                    PoolController.InscriptionsPool.Push(inscription);
                });
        }
    }
}
