/*
 * Builds and drives a vertical scrolling list with one CountryView per country. Load pops the
 * views from a pool, parents them into the scroll content and sizes the content to their total
 * height. It also gives each view callbacks that grow or shrink the content when a social button
 * row is inserted or removed. Lookups index CountriesViewsList by Country.Id, so list position
 * must equal Id. On enable the breathing highlight moves to the current town's play button and the
 * town before it is marked for inviting friends. Each frame, country backgrounds are toggled by
 * how close each country is to the viewport; the scroll methods derive a content position from the
 * summed heights of the preceding countries.
 */
using DG.Tweening;
using JetBrains.Annotations;
using MainApplication.Controllers;
using MainApplication.Controllers.Friends;
using MainApplication.Models;
using MainApplication.Models.Pool;
using MainApplication.Models.Singletons;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using System.Linq;
using MainApplication.Models.Social;
using static MainApplication.Models.Sounds;
using MainApplication.Views.Dialogs;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MainApplication.Views.Progress
{
	public class CountriesView : MonoBehaviour
	{
		[Required]
		public RectTransform RectTransform;
		[Required]
		public ScrollRect ScrollRect;

		public float Step;

		public readonly List<CountryView> CountriesViewsList = new List<CountryView>();

		Countries _countries;

		TownView _breathingTownView;

		TownView _townViewInviteFriends;

		/// <summary>
		/// Load must have run before the first enable, because _countries is read here.
		/// </summary>
		void OnEnable()
		{
			Town currentTown = _countries.CurrentTown;
			TownView currentTownView = CountriesViewsList[currentTown.CurrentCountry.Id].ReturnTownView(currentTown.Id);

			// The breath animation moves only when the current town changed, so re-enabling does
			// not restart it.
			if (currentTownView != _breathingTownView)
			{
				currentTownView.PlayButtonBreath.Play();
				if (_breathingTownView != null)
				{
					_breathingTownView.PlayButtonBreath.Clear();
				}

				_breathingTownView = currentTownView;
			}

			ShowInviteFriends();

			CountriesViewsList[currentTown.CurrentCountry.Id].ShowInSocial(currentTown.Id);
		}

		[UsedImplicitly]
		public void ShowInviteFriends()
		{
			Town currentTown = _countries.CurrentTown;

			// The previously marked town is reset first, so at most one town shows the invite
			// state at a time.
			if (_townViewInviteFriends != null)
			{
				_townViewInviteFriends.InviteFriends.Enable = false;
				_townViewInviteFriends.InviteFriends.ReturnCurrentButton.gameObject.SetActive(false);
				_townViewInviteFriends.ShowInviteFriends();
				_townViewInviteFriends.ShowCountLetterOrFriends();
				_townViewInviteFriends = null;
			}

			if (Singleton<Prefs>.Instance.GiveMoneyAddFriends && Singleton<SocialPlatformFactory>.Instance.CurrentSocialPlatfom().IsLoggedIn)
			{
				int townId = currentTown.Id;
				int countryId = currentTown.CurrentCountry.Id;
				// The target is the town just before the current one. Town 3 of country 2 gives
				// town 2 of country 2. Town 0 of country 2 gives the last town of country 1. Town
				// 0 of country 0 gives country -1, so nothing is marked.
				if (townId > 0)
				{
					townId--;
				}
				else
				{
					countryId--;
					if (countryId >= 0)
					{
						townId = _countries.CountriesGame[countryId].Towns.Count - 1;
					}
				}

				// This also skips the case where the previous country has no towns, which leaves
				// townId at -1.
				if (countryId >= 0 && townId >= 0)
				{
					_townViewInviteFriends = CountriesViewsList[countryId].TownsViews[townId];

					_townViewInviteFriends.InviteFriends.Enable = true;
					_townViewInviteFriends.InviteFriends.ReturnCurrentButton.gameObject.SetActive(true);
					_townViewInviteFriends.InviteFriends.UpdateText();
					_townViewInviteFriends.ShowInviteFriends();
					_townViewInviteFriends.ShowCountLetterOrFriends();
				}
			}
		}

		public void Load(Countries countries)
		{
			_countries = countries;

			CountriesViewsPool countriesViewsPool = UnitySingleton<PoolController>.Instance.CountriesViewsPool;

			float contentHeight = 0f;
			foreach (Country country in _countries.CountriesGame)
			{
				CountryView countryView = countriesViewsPool.Pop();
				countryView.transform.SetParent(ScrollRect.content, false);
				countryView.SetCountry(country,
					height =>
					{
						// Growth callback: the content height grows by the inserted height, and
						// the anchored y moves by the same amount in the negative direction.
						ScrollRect.content.sizeDelta = new Vector2(ScrollRect.content.sizeDelta.x, ScrollRect.content.sizeDelta.y + height);
						ScrollRect.content.anchoredPosition = new Vector2(ScrollRect.content.anchoredPosition.x, ScrollRect.content.anchoredPosition.y - height);
					},
					height =>
					{
						// Shrink callback: only the height changes here; the position is left as
						// it is.
						ScrollRect.content.sizeDelta = new Vector2(ScrollRect.content.sizeDelta.x, ScrollRect.content.sizeDelta.y - height);
					}
				);
				contentHeight += countryView.RectTransform.rect.height;
				CountriesViewsList.Add(countryView);
			}
			// Content height is the sum of the country view heights measured right after each
			// SetCountry.
			ScrollRect.content.sizeDelta = new Vector2(ScrollRect.content.sizeDelta.x, contentHeight);
		}

		public void UpdateLanguage()
		{
			foreach (CountryView countryView in CountriesViewsList)
			{
				countryView.UpdateLanguage();
			}
		}

		public CountryView ReturnCountryView(Country country)
		{
			return CountriesViewsList[country.Id];
		}

		public void Update()
		{
			HideNotShow();
		}

		public void ChangeValue(Vector2 normalizedPosition)
		{
			ScrollStaticContent.ChangeValue(ScrollRect, normalizedPosition, Step);
		}

		void HideNotShow()
		{
			float heightProgressScreen = RectTransform.rect.height;
			// Example: a screen height of 1000 and a content height of 3000 give a half of 1000.
			// At anchored y 0 the centre is 0 + 1000 + 500 = 1500, so the shown range is 500 to
			// 2500, twice the screen height.
			float halfHeightProgressScreen = (ScrollRect.content.rect.height - heightProgressScreen) / 2f;

			float viewportCenterY = ScrollRect.content.anchoredPosition.y + halfHeightProgressScreen + heightProgressScreen / 2f;
			foreach (CountryView countryView in CountriesViewsList)
			{
				Vector2 countryViewMinMaxY = countryView.MinMaxY;
				Vector2 shownRange = new Vector2(viewportCenterY - heightProgressScreen, viewportCenterY + heightProgressScreen);

				// The country's span is negated to match the range. A country spanning -2400 to
				// -1600 becomes 1600 to 2400; it overlaps 500 to 2500, so its background is shown.
				bool showBackground = shownRange.x < -countryViewMinMaxY.x && shownRange.y > -countryViewMinMaxY.y;
				// SetActive is called only when the state differs, which avoids a call for every
				// country on every frame.
				if (showBackground != countryView.Background.activeInHierarchy)
				{
					countryView.Background.SetActive(showBackground);
				}
			}
		}

		public bool ScrollInsideCountry(Country country, float heightProgressScreen)
		{
			CountryView countryView = Find(country);
			if (countryView != null)
			{
				// The result is true only when the country is taller than the screen and more than
				// half its towns are active; with integer division, 5 towns need at least 3
				// active.
				bool result = heightProgressScreen < countryView.RectTransform.rect.height;
				if (result)
				{
					int count = countryView.TownsViews.Count(view => view.ActivityTown);
					result = count > countryView.TownsViews.Count / 2;
				}

				return result;
			}

			return false;
		}

		public void ScrollToCountries(Country country = null, bool scrollInsideCountry = false, float heightProgressScreen = 0f)
		{
			if (scrollInsideCountry)
			{
				CountryView countryView = Find(country);

				float offsetY = 0f;
				if (countryView != null)
				{
					// The offset moves the content past the country's start by the country height
					// minus the screen height; a country that is not found adds no offset.
					offsetY = countryView.RectTransform.rect.height - heightProgressScreen;
				}

				ScrollRect.content.anchoredPosition = AnchoredPosition(country) + new Vector2(0f, offsetY);
			}
			else
			{
				ScrollRect.content.anchoredPosition = AnchoredPosition(country);
			}

			HideNotShow();
		}

		CountryView Find(Country country)
		{
			// A null country means the last country that has any active town; otherwise the view
			// is matched by its Country.
			return country == null ? CountriesViewsList.FindLast(view => view.CountryActivity) : CountriesViewsList.Find(view => view.Country == country);
		}

		Vector2 AnchoredPosition(Country country)
		{
			CountryView countryView = Find(country);
			if (countryView == null)
			{
				return Vector2.zero;
			}

			float halfRectContentHeight = ScrollRect.content.rect.height / 2f;
			float halfHeightProgressScreen = RectTransform.rect.height / 2f;

			float max = halfRectContentHeight - halfHeightProgressScreen;
			// The position is -max plus the heights of all views before the target. With content
			// 3000 and screen 1000, max is 1000, so the first country gives -1000. Preceding
			// heights of 2500 give 1500, which is clamped to 1000. The sum is never negative, so
			// no lower clamp is needed.
			float result = -max + CountriesViewsList.TakeWhile(view => view != countryView).Sum(view => view.RectTransform.rect.height);
			if (result > max)
			{
				result = max;
			}

			return new Vector2(ScrollRect.content.anchoredPosition.x, result);
		}

		[UsedImplicitly]
		public void ScrollToCountriesDuration(Country country, Action finish, float duration)
		{
			// The tween is not stored, so nothing here can kill it; finish runs only if the tween
			// completes.
			ScrollRect.content.DOAnchorPos(AnchoredPosition(country), duration).OnComplete(() =>
			{
				if (finish != null)
				{
					finish();
				}
			});
		}

		[UsedImplicitly]
		public void ShowGrayscale(Country country)
		{
			CountryView countryView = CountriesViewsList.Find(c => c.Country == country);
			if (countryView != null)
			{
				countryView.ShowGrayscale();
			}
		}

		[UsedImplicitly]
		public void HideStateActivityMoment(Town town)
		{
			// Both indexes rely on Country.Id and Town.Id matching the list positions.
			CountriesViewsList[town.CurrentCountry.Id].TownsViews[town.Id].HideStateActivity();
		}

		[UsedImplicitly]
		public void ShowStateActivity(Town town, Action finish)
		{
			CountriesViewsList[town.CurrentCountry.Id].TownsViews[town.Id].ShowStateActivity(finish);
		}

		[UsedImplicitly]
		public void HideGrayscale(Town town)
		{
			CountriesViewsList[town.CurrentCountry.Id].TownsViews[town.Id].HideGrayscale();
		}

		[UsedImplicitly]
		public void HideGrayscale(Country country, Action finish)
		{
			CountryView countryView = CountriesViewsList.Find(c => c.Country == country);
			if (countryView != null)
			{
				countryView.HideGrayscale(finish);
			}
		}

		[UsedImplicitly]
		public void UpdateFriends(Friend friend)
		{
			foreach (CountryView countryView in CountriesViewsList)
			{
				// Countries are scanned in list order, and the friend goes to the first town whose
				// global level range contains the friend's level. When no town matches, nothing is
				// shown.
				TownView townView = countryView.TownsViews.Find(t => t.Town.MinGlobalLevel <= friend.CurrentLevel && friend.CurrentLevel <= t.Town.MaxGlobalLevel);
				if (townView == null)
				{
					continue;
				}

				townView.ShowFriend(friend.FriendView);
				break;
			}
		}
	}
}
