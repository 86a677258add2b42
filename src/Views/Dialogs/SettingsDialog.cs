/*
 * Toggles the music and sound flags stored in Prefs, and opens the language dialog. Set stores the
 * caller's language-change routine and draws the current state. Each toggle flips its flag, plays
 * the click sound, starts or stops music or logs a mute, then redraws.
 */
using System;
using MainApplication.Controllers;
using MainApplication.Models;
using MainApplication.Models.Singletons;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static MainApplication.Models.Sounds;

namespace MainApplication.Views.Dialogs
{
    /// <summary>
    /// Music and sound switches (kept in Prefs) and the way to the language dialog.
    /// </summary>
    public class SettingsDialog : Dialog
    {
        [Required] public Image MusicImage;
        [Required] public Image SoundImage;
        public Sprite OnSprite;
        public Sprite OffSprite;
        [Required] public TextMeshProUGUI TitleText;
        [Required] public TextMeshProUGUI LanguageText;

        /// <summary>
        /// This is the caller's language-change routine. It receives a continuation to run when the
        /// change is done. Set supplies it, so Set must run before the language button is used.
        /// </summary>
        private Action<Action> _changeLanguage;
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

        public void Set(Action<Action> changeLanguage)
        {
            _changeLanguage = changeLanguage;
            UpdateState();
        }

        /// <summary>
        /// Rebuilds both icons and both texts from Prefs and the current localization. It runs
        /// after every toggle and language change, so the view matches Prefs.
        /// </summary>
        private void UpdateState()
        {
            var localized = Singleton<Localized>.Instance;
            MusicImage.sprite = _prefs.MusicActivity ? OnSprite : OffSprite;
            SoundImage.sprite = _prefs.SoundActivity ? OnSprite : OffSprite;
            TitleText.text = localized.GetLanguageText("settings_title");
            // The label key is "language_" followed by the current language value, so each
            // language needs its own key.
            LanguageText.text = localized.GetLanguageText("language_" + _prefs.CurrentLanguage);
        }

        public void MusicOnClick()
        {
            _prefs.MusicActivity = !_prefs.MusicActivity;
            SoundsController.Play(SoundType.BSettings);
            // Turning music on fades the game music in. Turning it off stops the music and logs a
            // mute, so only mutes are tracked.
            if (_prefs.MusicActivity)
            {
                SoundsController.MusicKitchenDoFadeGame();
            }
            else
            {
                SoundsController.MusicStop();
                Singleton<Analytics>.Instance.TrackEvent(Analytics.EventNames.SettingsMusicMute);
            }
            UpdateState();
        }

        public void SoundOnClick()
        {
            _prefs.SoundActivity = !_prefs.SoundActivity;
            SoundsController.Play(SoundType.BSettings);
            // As with music, only switching sound off is logged.
            if (!_prefs.SoundActivity)
                Singleton<Analytics>.Instance.TrackEvent(Analytics.EventNames.SettingsSoundMute);
            UpdateState();
        }

        /// <summary>
        /// After a change the reload runs, then these texts follow the new language, then the
        /// language dialog closes.
        /// </summary>
        public void LanguageOnClick()
        {
            SoundsController.Play(SoundType.BSettings);
            // The language dialog passes its own finish callback. This code wraps it so that the
            // caller's routine runs first, then the redraw, and only then finish. If
            // _changeLanguage never calls its continuation, this code never finishes the language
            // dialog.
            UnitySingleton<DialogController>.Instance.ShowLanguageDialog(finish => _changeLanguage(() =>
            {
                UpdateState();
                finish();
            }));
        }
    }
}
