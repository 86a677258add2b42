/*
 * Sells a level skip for Price hints. Set fills the texts and stores the success action and the
 * close callback. Skip either sends a player who is short of hints to the store, or spends the
 * hints, logs the purchase, runs the success action and closes. The close callback runs once the
 * close animation has ended.
 */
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
    /// Offers to skip the level for Price hints; without enough hints Skip opens the store.
    /// </summary>
    public class SkipDialog : Dialog
    {
        public int Price = 150;
        [Required] public TextMeshProUGUI BodyText;
        [Required] public TextMeshProUGUI PriceText;

        private Action _succes;
        /// <summary>
        /// Used only as the level id in the analytics events.
        /// </summary>
        private string _currentLevel;
        private Prefs _prefs;

        public override void Initialized()
        {
            base.Initialized();
            _prefs = Singleton<Prefs>.Instance;
        }

        public override void Show()
        {
            SoundsController.Play(SoundType.PopUpNotification);
            base.Show();
        }

        public void Set(string currentLevel, Action succes, Action close)
        {
            _currentLevel = currentLevel;
            _succes = succes;
            BodyText.text = Singleton<Localized>.Instance.GetLanguageText("skip_body");
            PriceText.text = Price.ToString();
            EventCloseFinish += close;
        }

        public void SkipOnClick()
        {
            var analytics = Singleton<Analytics>.Instance;
            analytics.TrackEvent(Analytics.EventNames.SkipLevelBoughtStart, Analytics.Param.LevelId, _currentLevel);
            // With too few hints nothing is spent and this dialog stays open under the store. For
            // example, 120 hints against a Price of 150 takes this branch.
            if (_prefs.Hints < Price)
            {
                UnitySingleton<GameController>.Instance.StoreOnClick();
                return;
            }

            _prefs.Hints -= Price;
            analytics.TrackHintsAmountChanges(false, Price, Analytics.ResouceItemTypes.Hint, "Skip");
            analytics.TrackEvent(Analytics.EventNames.SkipLevelBoughtComplete, Analytics.Param.LevelId, _currentLevel);
            // Silences the usual close sound so the skip sound plays alone. Clear turns it back on
            // after the close.
            ActivitySoundClose = false;
            SoundsController.Play(SoundType.BSkip);
            // The success action runs before Close starts, so it comes ahead of the close callback
            // stored in Set.
            _succes();
            Close();
        }
    }
}
