/*
 * Shows one country and its towns in the progress list. SetCountry pops a TownView per town from a
 * pool, routes town clicks to starting a game and grows this view's height by the towns' total.
 * The popup, plushka and per-town strip overlays are opaque unless some town is active, and
 * HideGrayscale fades them out together. ShowInSocial can insert a social login row, growing this
 * view and the parent list through the callbacks passed to SetCountry; the removal action it
 * stores collapses both again when login succeeds or the view is disabled.
 */
using DG.Tweening;
using MainApplication.Controllers;
using MainApplication.Models;
using MainApplication.Models.Pool;
using MainApplication.Models.Singletons;
using MainApplication.Models.Social;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

namespace MainApplication.Views.Progress
{
	public class CountryView : MonoBehaviour
	{
		public delegate void OnClickTown(Town town);

		[Required]
		public RectTransform RectTransform;
		[Required]
		public TextMeshProUGUI Title;
		[Required]
		public TextMeshProUGUI TitleGraysScale;
		[Required]
		public RectTransform TownsRectTransform;
		[Required]
		public Stiker Stiker;
		[Required]
		public CanvasGroup PopupCanvasGroup;
		[Required]
		public CanvasGroup PlushkaCanvasGroup;
		[Required]
		public GameObject Background;
		[Required]
		public SocialButtonProgress SocialButtonProgress;

		public Vector2 MinMaxY
		{
			get
			{
				// Span in the parent's space: anchored y minus and plus half the height; y -2000
				// with height 800 gives (-2400, -1600).
				float halfHeight = RectTransform.rect.height / 2f;
				return new Vector2(RectTransform.anchoredPosition.y - halfHeight, RectTransform.anchoredPosition.y + halfHeight);
			}
		}

		public Country Country { get; private set; }

		Action _disableSocial;

		Action<float> _addSizeDelta;
		Action<float> _removeSizeDelta;

		public void ShowStiker(Action finish)
		{
			Stiker.ShowStiker(finish);
		}

		public readonly List<TownView> TownsViews = new List<TownView>();

		public TownView ReturnTownView(int id)
		{
			// The id is the position in TownsViews, which follows the order of Country.Towns.
			return TownsViews[id];
		}

		public void UpdateLanguage()
		{
			TitleGraysScale.text = Title.text = Singleton<Localized>.Instance.GetLanguageText(Country.Code);

			bool showSticker = false;
			bool anyTownActive = false;

			var towns = Country.Towns;
			// TownsViews[i] assumes this view was built from the same town list, one view per
			// town.
			for (var i = 0; i < towns.Count; i++)
			{
				Town town = towns[i];
				TownsViews[i].UpdateLanguage();
				// The value is overwritten on each pass, so only the last town's FirstGame decides
				// the sticker.
				showSticker = !town.FirstGame;

				if (town.ActivityTown)
				{
					anyTownActive = true;
				}
			}

			// Any active town makes the grayscale overlays transparent; otherwise they are fully
			// opaque.
			PlushkaCanvasGroup.alpha = PopupCanvasGroup.alpha = anyTownActive ? 0f : 1f;
			UpdateStrips(anyTownActive);

			Stiker.ShowStikerMoment(showSticker);
		}

		void UpdateStrips(bool anyTownActive)
		{
			foreach (TownView townView in TownsViews)
			{
				foreach (CanvasGroup canvasGroup in townView.StripsGraysScaleCanvasGroups)
				{
					canvasGroup.alpha = anyTownActive ? 0f : 1f;
				}
			}
		}

		public void SetCountry(Country country, Action<float> addSizeDelta, Action<float> removeSizeDelta)
		{
			_addSizeDelta = addSizeDelta;
			_removeSizeDelta = removeSizeDelta;

			Country = country;
			TitleGraysScale.text = Title.text = Singleton<Localized>.Instance.GetLanguageText(Country.Code);

			var townsViewsPool = UnitySingleton<PoolController>.Instance.TownsViewsPool;

			float townsHeight = 0f;
			bool showSticker = false;
			bool anyTownActive = false;
			foreach (Town town in Country.Towns)
			{
				TownView townView = townsViewsPool.Pop();
				townView.transform.SetParent(TownsRectTransform);
				townView.Initialized();
				townView.SetTown(town, clickedTown => UnitySingleton<ProgressController>.Instance.StartGame(clickedTown));

				TownsViews.Add(townView);
				townsHeight += townView.RectTransform.rect.height;

				showSticker = !town.FirstGame;

				if (town.ActivityTown)
				{
					anyTownActive = true;
				}
			}

			PlushkaCanvasGroup.alpha = PopupCanvasGroup.alpha = anyTownActive ? 0f : 1f;
			UpdateStrips(anyTownActive);

			Stiker.ShowStikerMoment(showSticker);
			// The towns' heights are added to the current height; for example, a base of 200 with
			// three towns of 150 gives 650.
			RectTransform.sizeDelta = new Vector2(RectTransform.sizeDelta.x, RectTransform.sizeDelta.y + townsHeight);
		}

		public bool CountryActivity
		{
			get { return TownsViews.Any(townView => townView.ActivityTown); }
		}

		public void HideGrayscale(Action finish)
		{
			// Join runs all the fades in parallel over 1 second, and the callback after them calls
			// finish once every fade has ended.
			Sequence sequence = DOTween.Sequence().
										Append(PopupCanvasGroup.DOFade(0f, 1f)).
										Join(PlushkaCanvasGroup.DOFade(0f, 1f));

			foreach (TownView townView in TownsViews)
			{
				foreach (CanvasGroup canvasGroup in townView.StripsGraysScaleCanvasGroups)
				{
					sequence.Join(canvasGroup.DOFade(0f, 1f));
				}
			}
			sequence.AppendCallback(() =>
			{
				if (finish != null)
				{
					finish();
				}
			});

			// The first town's grayscale is hidden right away rather than after the fades; this
			// needs at least one town.
			TownsViews[0].HideGrayscale();
		}

		public void ShowGrayscale()
		{
			// Popup and plushka become opaque at once; strip alphas are not changed here.
			PopupCanvasGroup.alpha = 1f;
			PlushkaCanvasGroup.alpha = 1f;

			TownsViews[0].ShowGrayscaleMoment();
		}

		void OnDisable()
		{
			// A pending social row is collapsed when the view is disabled, and the field is
			// cleared so it runs once.
			if (_disableSocial != null)
			{
				_disableSocial();
				_disableSocial = null;
			}
		}

		public void Clear()
		{
		}

		public void ShowInSocial(int townIndex)
		{
			// Logged-in players get no login row, and no removal action is stored.
			if (Singleton<SocialPlatformFactory>.Instance.CurrentSocialPlatfom().IsLoggedIn)
			{
				return;
			}

			// The action clears its own field first, then shrinks the parent list. It fades the
			// row out over 0.15 seconds, hides it, then tweens this view's height down by the row
			// height over 0.3 seconds.
			_disableSocial = () =>
			{
				_disableSocial = null;
				_removeSizeDelta(SocialButtonProgress.SocialButtonProgressRectTransform.sizeDelta.y);
				DOTween.Sequence().
						Append(SocialButtonProgress.SocialCanvasGroup.DOFade(0f, 0.15f)).
						AppendCallback(() =>
						{
							SocialButtonProgress.Hide();
						}).
						Append(RectTransform.DOSizeDelta(new Vector2(RectTransform.sizeDelta.x, RectTransform.sizeDelta.y - SocialButtonProgress.SocialButtonProgressRectTransform.sizeDelta.y), 0.3f));
			};

			// This view and the parent content both grow by the row height before the row is
			// shown.
			RectTransform.sizeDelta = new Vector2(RectTransform.sizeDelta.x, RectTransform.sizeDelta.y + SocialButtonProgress.SocialButtonProgressRectTransform.sizeDelta.y);
			_addSizeDelta(SocialButtonProgress.SocialButtonProgressRectTransform.sizeDelta.y);

			// Index townIndex + 1 places the row right after the sibling at townIndex; for town 2
			// the row becomes the fourth child.
			SocialButtonProgress.SocialButtonProgressRectTransform.SetSiblingIndex(townIndex + 1);
			SocialButtonProgress.Set(_disableSocial);
		}
	}
}
