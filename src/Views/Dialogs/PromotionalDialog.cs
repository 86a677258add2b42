using System;
using MainApplication.Controllers;
using MainApplication.Models;
using MainApplication.Models.Singletons;
using Sirenix.OdinInspector;
using TMPro;
using static MainApplication.Models.Sounds;

namespace MainApplication.Views.Dialogs
{
    /// <summary>
    /// After a town is finished while ads are on: congratulates and offers the store, where any
    /// purchase turns ads off.
    /// </summary>
    public class PromotionalDialog : Dialog
    {
        [Required] public TextMeshProUGUI TitleText;
        [Required] public TextMeshProUGUI BodyText;

        public override void Show()
        {
            SoundsController.Play(SoundType.PopUpNotification);
            base.Show();
        }

        public void Set(string townName, Action close)
        {
            var localized = Singleton<Localized>.Instance;
            TitleText.text = string.Format(localized.GetLanguageText("promotional_title"), townName);
            BodyText.text = localized.GetLanguageText("promotional_body");
            EventCloseFinish += close;
        }

        /// <summary>
        /// The store opens once this dialog has closed (and its close callback has run).
        /// </summary>
        public void StoreOnClick()
        {
            EventCloseFinish += UnitySingleton<GameController>.Instance.StoreOnClick;
            Close();
        }
    }
}
