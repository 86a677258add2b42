/*
 * Pairs a map town's RectTransform, used for positioning and flights, with its name label.
 */
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;

namespace MainApplication.Views.Map
{
    public class TownMap : MonoBehaviour
    {
        [Required, SceneObjectsOnly] public RectTransform TownRectTransform;
        [Required] public TextMeshProUGUI TownNameText;
    }
}
