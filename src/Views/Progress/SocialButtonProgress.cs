/*
 * Shows the login prompt for the current social platform and handles the login. Set uses button 0
 * for Facebook and button 1 for VK and keeps the removal action it receives. Any other platform
 * leaves the prompt as it was. The body text carries the coin reward while it has not been
 * claimed. On a successful login, LoginIn runs the removal action and grants the reward if it is
 * still unclaimed. It then sets InSocial and refreshes the invite marking, analytics id, bindings
 * and friend list.
 */
using DG.Tweening;
using MainApplication.Controllers;
using MainApplication.Models;
using MainApplication.Models.Singletons;
using MainApplication.Models.Social;
using static MainApplication.Models.Sounds;
using MainApplication.Views.Dialogs;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace MainApplication.Views.Progress
{
	[RequireComponent(typeof(RectTransform), typeof(CanvasGroup))]
	public class SocialButtonProgress : MonoBehaviour
	{
		RectTransform _rectTransform;
		CanvasGroup _canvasGroup;
		public List<GameObject> Buttons;
		public List<TextMeshProUGUI> BodyesTexts;

		public RectTransform SocialButtonProgressRectTransform
		{
			// The component is fetched on first access and cached in the field after that.
			get { return _rectTransform ?? (_rectTransform = GetComponent<RectTransform>()); }
		}

		public CanvasGroup SocialCanvasGroup
		{
			get { return _canvasGroup ?? (_canvasGroup = GetComponent<CanvasGroup>()); }
		}

		Action _disable;

		public void Set(Action disable)
		{
			// Any fade still running from an earlier removal is killed, so it cannot override the
			// alpha of 1.
			SocialCanvasGroup.DOKill();
			SocialCanvasGroup.alpha = 1f;

			_disable = disable;
			int index = -1;

			switch (Singleton<SocialPlatformFactory>.Instance.CurrentSocialPlatfom().SocialPlatform)
			{
				case SocialPlatform.Facebook:
					index = 0;
					break;
				case SocialPlatform.Vk:
					index = 1;
					break;
			}

			// Unsupported platforms return here with the row still inactive, although _disable was
			// already replaced.
			if (index < 0 || index >= 2)
			{
				return;
			}

			gameObject.SetActive(true);
			Buttons[index].gameObject.SetActive(true);

			string body = Singleton<Localized>.Instance.GetLanguageText("button_friends_body");
			if (!Singleton<Prefs>.Instance.InSocial)
			{
				// With a CountMoneyInSocial of 50, the text gains the piece sprite followed by
				// "+50"; this stops once InSocial is true.
				body += string.Format(" <sprite name=\"piece\"> +{0}", UnitySingleton<Store>.Instance.CountMoneyInSocial);
			}

			BodyesTexts[index].text = body;
		}

		public void Hide()
		{
			gameObject.SetActive(false);
			foreach (GameObject button in Buttons)
			{
				button.SetActive(false);
			}
		}

		public void LoginIn()
		{
			BaseSocialPlatform baseSocialPlatform = Singleton<SocialPlatformFactory>.Instance.CurrentSocialPlatfom();
			UnitySingleton<SoundsController>.Instance.Play(SoundType.BSocial);
			baseSocialPlatform.LogIn(() =>
			{
				// The login callback can arrive without a logged-in user; in that case nothing
				// changes.
				if (baseSocialPlatform.IsLoggedIn)
				{
					if (_disable != null)
					{
						_disable();
					}

					Prefs prefs = Singleton<Prefs>.Instance;
					// InSocial is set to true further down, so the hints and the dialog are
					// granted only once.
					if (!prefs.InSocial)
					{
						int hints = UnitySingleton<Store>.Instance.CountMoneyInSocial;
						prefs.Hints += hints;
						UnitySingleton<DialogController>.Instance.ShowUniversalDialog(UniversalDialog.TypeDialog.InSocial, hints);
					}

					ProgressController progressController = UnitySingleton<ProgressController>.Instance;
					progressController.ShowInviteFriends();
					progressController.Social();
					prefs.InSocial = true;
					Singleton<Analytics>.Instance.SetSocialId(baseSocialPlatform.UserId);

					UnitySingleton<StateController>.Instance.Binding();
					UnitySingleton<Controllers.Friends.FriendsController>.Instance.LoadFriends();
				}
			});
		}
	}
}
