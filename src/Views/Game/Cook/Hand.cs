/*
 * Holds one hand and two anchored positions: Hands tweens it to FinishPositon, and Clear snaps it
 * back to StartPosition.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace MainApplication.Views.Game.Cook
{
    public class Hand : MonoBehaviour
    {
        [Required, SceneObjectsOnly] public RectTransform HandRectTransform;

        public Vector2 StartPosition;
        public Vector2 FinishPositon;

        public void Clear()
        {
            this.HandRectTransform.anchoredPosition = StartPosition;
        }
    }
}
