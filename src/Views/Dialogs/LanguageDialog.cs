/*
 * Lets the player pick a language from slots that list every language except the current one, in
 * enum order. Set fills the slots and records the current language's enum index. OnClickLanguage
 * maps the slot back to a language, saves it in Prefs, tracks the change and gives the caller a
 * callback that closes the dialog.
 */
using System;
using System.Collections.Generic;
using MainApplication.Models;
using MainApplication.Models.Singletons;
using static MainApplication.Models.Sounds;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MainApplication.Views.Dialogs
{
	public class LanguageDialog : Dialog
	{
		public List<Image> FlagsImages;
		public List<TextMeshProUGUI> ListTexts;

		private Action<Action> _changeLanguage;
		private bool _chosen;
		public List<Sprite> Sprites;

		private Localized _localized;
		private Prefs _prefs;
		private int _currentIndex;

		public override void Initialized()
		{
			base.Initialized();
			_localized = Singleton<Localized>.Instance;
			_prefs = Singleton<Prefs>.Instance;
		}

		public override void Show()
		{
			SoundsController.Play(SoundType.PopUpLanguage);
			base.Show();
		}

		public void Set(Action<Action> changeLanguage)
		{
			_changeLanguage = changeLanguage;

			var currentLanguage = _prefs.CurrentLanguage.ToString();
			var languageNames = Enum.GetNames(typeof(Prefs.Language));

			var slot = 0;

			for (var i = 0; i < languageNames.Length; i++)
			{
				if (currentLanguage.Equals(languageNames[i]))
				{
					_currentIndex = i;
					continue;
				}

				// Sprites is indexed by enum position; the slots use the order with the current
				// language removed.
				FlagsImages[slot].sprite = Sprites[i];
				ListTexts[slot].text = _localized.GetLanguageText("language_" + languageNames[i]);
				slot++;
			}
		}

		public void OnClickLanguage(int index)
		{
			// Only the first click counts until Clear resets the flag.
			if (_chosen)
				return;

			ReactionPlayer = true;
			_chosen = true;
			ActivitySoundClose = false;

			SoundsController.Play(SoundType.BSelLanguage);

			// Example: with the current language at enum index 2, slots 0 and 1 map to 0 and 1,
			// and slot 2 maps to 3.
			if (_currentIndex <= index)
				index += 1;

			var oldLanguage = _prefs.CurrentLanguage;
			var newLanguage = (Prefs.Language) Enum.Parse(typeof(Prefs.Language), Enum.GetNames(typeof(Prefs.Language))[index]);
			
			_prefs.CurrentLanguage = newLanguage;
			
			Singleton<Analytics>.Instance.TrackEvent(Analytics.EventNames.SettingsChangeLangeage, Analytics.Param.Language, string.Format("{0}-{1}",oldLanguage,newLanguage));
			
			if (_changeLanguage != null)
				_changeLanguage(() => Close(false));
		}

		protected override void Clear()
		{
			base.Clear();
			_chosen = false;
			ReactionPlayer = false;
		}
	}
}
