/*
 * Groups the flinger pieces. Clear resets every listed Flinger, and Hands tweens the group and its
 * first two entries.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

namespace MainApplication.Views.Game.Cook
{
    public class Flingers : MonoBehaviour
    {
        [Required, SceneObjectsOnly] public RectTransform FlingersRectTransform;

        public List<Flinger> FlingersCook;

        public void Clear()
        {
            foreach (var flinger in FlingersCook)
                flinger.Clear();
        }
    }
}
