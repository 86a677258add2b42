using MainApplication.Models;
using MainApplication.Models.Singletons;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;

namespace MainApplication.Views
{
    /// <summary>
    /// Shows the player's hint count (Prefs.Hints); Prefs refreshes every one on a change.
    /// </summary>
    public class HintText : MonoBehaviour
    {
        [Required] public TextMeshProUGUI Text;

        void OnEnable()
        {
            UpdateHint();
        }

        public void UpdateHint()
        {
            Text.text = Singleton<Prefs>.Instance.Hints.ToString();
        }
    }
}
