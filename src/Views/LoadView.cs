/*
 * Displays loading state: a title, a fill bar and a percent label, each set separately by the
 * caller.
 */
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MainApplication.Views
{
    /// <summary>
    /// The loading screen: title, progress bar and percent text.
    /// </summary>
    public class LoadView : MonoBehaviour
    {
        [Required] public TextMeshProUGUI TitleText;
        [Required] public Image ProgressImage;
        [Required] public TextMeshProUGUI ProgressText;

        public void SetTitle(string title)
        {
            TitleText.text = title;
        }

        public void SetProgressAmout(float amount)
        {
            // Unity clamps fillAmount to the 0–1 range, so the caller passes a fraction, for
            // example 0.45 for a bar that is 45% full.
            ProgressImage.fillAmount = amount;
        }

        public void SetProgressText(string text)
        {
            ProgressText.text = text;
        }
    }
}
