/*
 * Runs game startup in Awake. It handles the first-launch flags, builds the pool, loads words and
 * countries, initializes the listed objects and loads progress. It then either opens the game
 * directly or starts the kitchen music, depending on AdwardsLastId. StoreOnClick chains the store
 * dialog, the video offer dialog, a rewarded video and the hint reward.
 */
using MainApplication.Models;
using MainApplication.Models.Interfaces;
using MainApplication.Models.Singletons;
using MainApplication.Views;
using MainApplication.Views.Dialogs;
using MainApplication.Views.Dialogs.Store;
using Sirenix.OdinInspector;
using System;
using UnityEngine;

namespace MainApplication.Controllers
{
    public class ApplicationController : UnitySingleton<ApplicationController>
    {
		public GameObject[] ObjectsInitialized;
		[Required, SceneObjectsOnly]
		public PromoController PromoController;
		[Required, SceneObjectsOnly]
		public Store Store;
		[Required, SceneObjectsOnly]
		public Advertising Advertising;
		[Required, SceneObjectsOnly]
		public SoundsController SoundsController;

		private DialogController _dialogController;
		private Prefs _prefs;

		private void Awake()
		{
			_prefs = Prefs.Instance;
			var startTime = DateTime.Now;
			if (_prefs.FirstLoading)
			{
				_prefs.FirstLoading = false;
				// On first launch, the daily bonus becomes due one day later.
				_prefs.DailyBonusDateTime = DateTime.Now.AddDays(1);

				UnitySingleton<MainController>.Instance.DayliDialogActivity = true;
			}

			_dialogController = UnitySingleton<DialogController>.Instance;
			UnitySingleton<PoolController>.Instance.CreatedPool();
			Singleton<GameWords>.Instance.LoadWords();

			var countries = Singleton<Countries>.Instance;
			countries.Load();

			// Components implementing IInitialized run in array order; objects without one are
			// skipped.
			foreach (var objectInitialized in ObjectsInitialized)
			{
				var initialized = objectInitialized.GetComponent<IInitialized>();
				initialized?.Initialized();
			}

			// Runs after the initializers and uses the countries loaded above.
			UnitySingleton<ProgressController>.Instance.Load(countries);

			// A negative AdwardsLastId switches straight to the game screen and starts at the
			// current town.
			if (_prefs.AdwardsLastId < 0)
			{
				SoundsController.MusicGameDoFadeKitchen();
				UnitySingleton<ScreensController>.Instance.SetStateMoment(ScreensController.ScreensState.Game);
				UnitySingleton<GameController>.Instance.StartGame(countries.CurrentTown);
			}
			else
				SoundsController.MusicKitchenDoFadeGame();

			// Logs how long startup took.
			Debug.Log(DateTime.Now - startTime);
		}
		
		public StoreDialog StoreOnClick(Action finish = null, bool activityShowVideo = true)
		{
			SoundsController.Play(Sounds.SoundType.BSelStore);

			// The second argument is the video action handed to the store dialog;
			// activityShowVideo is passed on with it.
			return _dialogController.ShowStoreDialog(finish,
				() =>
				{
					_dialogController.ShowVideoAdversingDialog(() =>
					{
						// If no rewarded video is loaded, this action does nothing.
						if (Advertising.IsLoadRewardedVideo())
						{
							Advertising.ShowRewardedVideo(() =>
							{
								// Runs only after the rewarded video finishes, through
								// Advertising's main-thread queue. It grants HintShowVideo hints,
								// shows the reward dialog, records VideoTime and reports to
								// analytics.
								_prefs.Hints += Store.HintShowVideo;
								_dialogController.ShowUniversalDialog(UniversalDialog.TypeDialog.Video, Store.HintShowVideo, finish);

								_prefs.VideoTime = DateTime.Now;
								Singleton<Analytics>.Instance.TrackHintsAmountChanges(true, Store.HintShowVideo, Analytics.ResouceItemTypes.VideoStore, Analytics.ResouceItemTypes.VideoStore.ToString());
							});
						}
					}, finish);
				}, activityShowVideo);
		}
    }
}
