/*
 * Holds one flinger piece and two anchored positions: Hands tweens it to FinishPositon, and Clear
 * snaps it back to StartPosition.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace MainApplication.Views.Game.Cook
{
    public class Flinger : MonoBehaviour
    {
        [Required, SceneObjectsOnly] public RectTransform FlingerRectTransform;

        public Vector2 StartPosition;
        public Vector2 FinishPositon;

        public void Clear()
        {
            this.FlingerRectTransform.anchoredPosition = StartPosition;
        }
    }
}
