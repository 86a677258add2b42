/*
 * Drives the main menu screen: it starts play, opens the settings and daily bonus dialogs, runs
 * the lamp and award animations, and moves the chef as the menu scrolls. Initialized must run
 * first, because it fills the cached singletons, registers this object as the main panel's screen
 * interface, and activates the social platform before loading friends. OnClickPlay uses prefs and
 * the current town to choose between the progress screen, the map between two towns, and starting
 * a game. ShowLamp is guarded by a flag so its animation chain cannot start twice at once.
 */
using System;
using DG.Tweening;
using MainApplication.Controllers;
using MainApplication.Models;
using MainApplication.Models.Interfaces;
using MainApplication.Models.Singletons;
using MainApplication.Models.Social;
using MainApplication.Views;
using MainApplication.Views.Game;
using MainApplication.Views.Map;
using Sirenix.OdinInspector;
using UnityEngine;

using MainApplication.Controllers.Friends;

namespace MainApplication.Controllers
{
	public class MainController : UnitySingleton<MainController>, IScreen, IInitialized
	{
		[SceneObjectsOnly, Required]
		public ScreenView ScreenViewMainPanel;
		[SceneObjectsOnly, Required]
		public ScreensController ScreensController;
		[SceneObjectsOnly, Required]
		public ApplicationController ApplicationController;
		[SceneObjectsOnly, Required]
		public Adwards Adwards;
		[SceneObjectsOnly, Required]
		public GameController GameController;
		[SceneObjectsOnly, Required]
		public ProgressController ProgressController;
		[SceneObjectsOnly, Required]
		public Lamp Lamp;
		[SceneObjectsOnly, Required]
		public MapView MapView;
		[Required]
		public RectTransform HintRectTransform;
		[Required]
		public UiMoneyView MoneyBackgroundUiMoneyView;
		[Required]
		public Notebook Notebook;
		[Required]
		public TutorialPlayChef TutorialPlayChef;
		private Prefs _prefs;
		private Countries _countries;
		public bool DayliDialogActivity { get; set; }
		[Required]
		public Chef Chef;
		/// <summary>
		/// Only y and z are read: y is the chef's x at scroll 0 and z its x at scroll 1.
		/// </summary>
		public Vector3 CenterLeftRightPosition;

		public Birdie[] Birdies;
		void OnEnable()
		{
			StartAndStopBirdie(true);
		}
		void OnDisable()
		{
			StartAndStopBirdie(false);
		}
		public void StartAndStopBirdie(bool start = true)
		{
			foreach (var birdie in Birdies)
			{
				if (start)
					birdie.StartAnimation();
				else
					birdie.StopAnimation();
			}
		}
		public void ChangeScroll(Vector2 changeVector2)
		{
			// Scroll values outside 0 to 1, such as overscroll, leave the chef where it is.
			if (changeVector2.x < 0 || changeVector2.x > 1)
				return;
			// Linear interpolation y + (z - y) * t: with y = -200, z = 200 and t = 0.25 the chef
			// lands at x = -100.
			var posX = (CenterLeftRightPosition.y * -1f + CenterLeftRightPosition.z) * changeVector2.x + CenterLeftRightPosition.y;
			Chef.ChefRectTransform.anchoredPosition = new Vector2(posX, Chef.ChefRectTransform.anchoredPosition.y);
		}
		SocialButtonView _currentButtonView;

		BaseSocialPlatform _baseSocialPlatform;
		FriendsController _friendsController;
		DialogController _dialogController;
		SoundsController _soundsController;
		public void OnClickPlay()
		{
			_soundsController.Play(Models.Sounds.SoundType.BPizza);
			#region OnClickStartGameLocal
			// Used both by the normal path and when no two-town map can be shown; it calls
			// LoadFriends first.
			Action onClickStartGameLocal = () =>
				{
					_friendsController.LoadFriends();
					var town = _countries.CurrentTown;
					// A town at level 0 opens the progress screen instead of a game; in both
					// branches the tutorial stops and the chef is unblocked in the screen change
					// callback.
					if (town.LocalCurrentLevel == 0)
					{
						ScreensController.SetState(ScreensController.ScreensState.Progress, null, () => {
							TutorialPlayChef.StopTutorial();
							Chef.NotBlock();
						});
						ProgressController.ShowProgress();
					}
					else
					{
						_soundsController.MusicGameDoFadeKitchen();
						ScreensController.SetState(ScreensController.ScreensState.Game, null, () => {
							TutorialPlayChef.StopTutorial();
							GameController.StartGame(town);
							Chef.NotBlock();
						});
					}
				};
			#endregion

			// The tutorial flag is cleared on every press, before the map flag is checked, so
			// ShowFinishScreen no longer starts the tutorial.
			_prefs.TutorialPlayChef = false;
			if (_prefs.ShowMapOnClickStart)
			{
				// The map flag is consumed at once, so only the first press after it was set can
				// take this branch.
				_prefs.ShowMapOnClickStart = false;
				// When AdwardsLastId is 14, the progress screen with a sticker for the current
				// country is shown instead of the map.
				if (_prefs.AdwardsLastId == 14)
				{
					ScreensController.SetState(ScreensController.ScreensState.Progress, null, () =>
					{
						TutorialPlayChef.StopTutorial();
						ProgressController.ShowProgressAndStiker(_countries.CurrentTown.CurrentCountry, _countries.CurrentTown.CurrentCountry);
						Chef.NotBlock();
					}, () => { });
				}
				else
				{
					var towns = _countries.PreviousNext();
					// The map is shown only when PreviousNext returns exactly two towns; any other
					// count starts play normally.
					if (towns.Count == 2)
						GameController.ShowMapInMain(towns[0], towns[1], () => {
							TutorialPlayChef.StopTutorial();
							Chef.NotBlock();
						});
					else
						onClickStartGameLocal();
				}
			}
			else
			{
				onClickStartGameLocal();
			}
		}
		public void ShowDialogAdward(Adwards.AdwardType adwardType)
		{
			_dialogController.ShowDescriptionAdwardDialog(adwardType);
		}
		public void StoreOnClick()
		{
			ApplicationController.StoreOnClick();
		}
		public void SettingOnClick()
		{
			_soundsController.Play(Models.Sounds.SoundType.BSettings);
			// After settings close, the callback reloads localized text, levels, progress, words,
			// awards, map and notebook, then calls finish if one is given.
			_dialogController.ShowSettingsDialog((Action finish) =>
				{
					Singleton<Localized>.Instance.UpdateLocalized();
					Singleton<Countries>.Instance.UpdateLevels(true);
					UnitySingleton<ProgressController>.Instance.UpdateLanguage();
					Singleton<GameWords>.Instance.LoadWords();
					Adwards.UpdateState();
					MapView.LoadOrUpdate();
					Notebook.UpdateLanguage();
					if (finish != null)
						finish();
				});
		}
		public void HideChef()
		{
			Chef.HideChef();
		}
		public void ReturnPhotographer(int idCountry)
		{
			ShowLamp(() =>
				{
					// Award scrolling stays disabled through the whole sequence and is re-enabled
					// only after the chef is shown again, half a second after the award finishes.
					Adwards.ScrollStaticContent.enabled = false;
					Adwards.ShowAdward(idCountry, () =>
					{
						DOTween.Sequence().InsertCallback(0.5f, () =>
						{
							Chef.ShowChef(() =>
						{
							Adwards.ScrollStaticContent.enabled = true;
						});
						});
					});
				});
		}
		public bool LetHide()
		{
			return true;
		}
		public void ShowStartScreen()
		{
			Singleton<Analytics>.Instance.TrackEvent(Analytics.EventNames.MainMenuScreen);
		}
		public void UpdateStateGame()
		{
			Singleton<Countries>.Instance.UpdateLevels(true);
			ProgressController.UpdateLanguage();
			Adwards.UpdateState();
		}
		public void ShowFinishScreen()
		{
			if (_prefs.TutorialPlayChef)
				TutorialPlayChef.PlayTutorial();
		}
		/// <summary>
		/// Set while ShowLamp's sequence runs; further calls return at once and their finish
		/// callbacks are dropped.
		/// </summary>
		bool _block;
		void ShowLamp(Action finish = null)
		{
			if (_block)
				return;
			_block = true;
			// The lamp animation plays only when the lamp is inactive in the hierarchy and ads are
			// off; otherwise finish runs at once.
			if (!Lamp.gameObject.activeInHierarchy && !Singleton<Prefs>.Instance.ActivityAds)
			{
				Adwards.ScrollStaticContent.enabled = false;
				Adwards.ScrollStaticContent.MoveHorizontal(Lamp.PointRectTransform.anchoredPosition.x, () =>
					{
						Lamp.Show(() =>
						{
							// The flag and scrolling are restored only in the lamp's callback, so
							// if Show never calls back both stay locked. Scrolling comes back before
							// finish, which may lock it again.
							Adwards.ScrollStaticContent.enabled = true;
							if (finish != null)
								finish();
							_block = false;
						});
					});
			}
			else
			{
				if (finish != null)
					finish();
				_block = false;
			}
		}
		public void HideStartScreen()
		{
		}
		public void HideFinishScreen()
		{
			DayliDialogActivity = false;
		}
		public void ShowDialogsActivity()
		{
			// Nothing is shown while a map press is pending.
			if (_prefs.ShowMapOnClickStart)
				return;
			ShowLamp(() => { ShowDailyBonus(HintRectTransform, MoneyBackgroundUiMoneyView); });
		}
		public void ShowDailyBonus(RectTransform hintTransform, UiMoneyView uiMoneyView, Action start = null, Action finish = null)
		{
			// The bonus dialog opens only when no daily dialog is marked active and the stored
			// bonus time has passed; start runs before the dialog, and finish is handed to the
			// dialog controller.
			if (!DayliDialogActivity && System.DateTime.Now >= _prefs.DailyBonusDateTime)
			{
				if (start != null)
					start();
				_dialogController.ShowDailyBonusDialog(hintTransform, uiMoneyView, finish);
			}
		}
		public void Initialized()
		{
			_prefs = Singleton<Prefs>.Instance;
			ScreenViewMainPanel.SetInterface(this);
			_countries = Singleton<Countries>.Instance;
			_dialogController = UnitySingleton<DialogController>.Instance;
			_soundsController = UnitySingleton<SoundsController>.Instance;
			Lamp.gameObject.SetActive(!_prefs.ActivityAds);
			_baseSocialPlatform = Singleton<SocialPlatformFactory>.Instance.CurrentSocialPlatfom();
			_friendsController = UnitySingleton<FriendsController>.Instance;
			Action activateAndLoadFriends = () =>
			{
				_baseSocialPlatform.ActivateApp();
				_friendsController.LoadFriends();
			};
			// Friends load at once if the platform is already initialized, otherwise from Init's
			// callback.
			if (_baseSocialPlatform.IsInitialized)
				activateAndLoadFriends();
			else
				_baseSocialPlatform.Init(() => { activateAndLoadFriends(); });
		}
	}
}
