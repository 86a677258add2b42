using System;
using DG.Tweening;
using MainApplication.Controllers;
using MainApplication.Models.Singletons;
using UnityEngine;
using static MainApplication.Models.Sounds;

namespace MainApplication.Views.Progress
{
    /// <summary>
    /// The "country done" sticker on a country.
    /// </summary>
    public class Stiker : MonoBehaviour
    {
        /// <summary>
        /// Stamps the sticker on (from twice its size), then calls finish.
        /// </summary>
        public void ShowStiker(Action finish)
        {
            transform.localScale = Vector3.one * 2f;
            gameObject.SetActive(true);
            UnitySingleton<SoundsController>.Instance.Play(SoundType.SfxReward);
            transform.DOScale(Vector3.one, 0.3f).OnComplete(() => finish());
        }

        public void ShowStikerMoment(bool show)
        {
            transform.localScale = Vector3.one;
            gameObject.SetActive(show);
        }
    }
}
