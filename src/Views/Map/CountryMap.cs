using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace MainApplication.Views.Map
{
    /// <summary>
    /// One country on the map: its towns (by town id) and its name label, if it has one.
    /// </summary>
    public class CountryMap : MonoBehaviour
    {
        public List<TownMap> TownsMap;
        public TextMeshProUGUI CountryNameText;
    }
}
