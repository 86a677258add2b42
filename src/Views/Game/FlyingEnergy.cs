/*
 * Flies an energy icon to a world position while resizing it, then calls finish; Clear restores
 * the image's native size.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MainApplication.Views.Game
{
    public class FlyingEnergy : MonoBehaviour
    {
        [Required] public RectTransform RectTransform;
        [Required] public Image FlyingEnergyImage;

        public float Duration;

        public void Move(Vector3 position, Vector2 sizeDelta, Action finish)
        {
            // DOJump tweens transform.position, so position is in world space; the sequence is not
            // stored, so nothing here can stop it.
            DOTween.Sequence().
                Append(this.RectTransform.DOJump(position, -1, 0, Duration)).
                Join(this.RectTransform.DOSizeDelta(sizeDelta, Duration)).
                OnComplete(() => finish?.Invoke());
        }

        public void Clear()
        {
            this.FlyingEnergyImage.SetNativeSize();
        }
    }
}
