using System;
using DG.Tweening;
using MainApplication.Controllers;
using MainApplication.Models.Singletons;
using Sirenix.OdinInspector;
using UnityEngine;
using static MainApplication.Models.Sounds;

namespace MainApplication.Views
{
    /// <summary>
    /// The shelf lamp, the reward for turning ads off. A tap describes it.
    /// </summary>
    public class Lamp : MonoBehaviour
    {
        /// <summary>
        /// Its anchoredPosition.x is where the shelf scrolls to show the lamp.
        /// </summary>
        [Required] public RectTransform PointRectTransform;

        public void Show(Action finish)
        {
            transform.localScale = Vector3.zero;
            gameObject.SetActive(true);
            UnitySingleton<SoundsController>.Instance.Play(SoundType.SfxRewardInKitchen);
            DOTween.Sequence()
                .Append(transform.DOScale(Vector3.one * 1.1f, 0.3f))
                .Append(transform.DOScale(Vector3.one, 0.1f))
                .AppendCallback(() => finish());
        }

        public void OnClick()
        {
            UnitySingleton<DialogController>.Instance.ShowDescriptionLampDialog();
        }
    }
}
