/*
 * Runs one level of a word game built around a pizza. It loads the saved state of the current town
 * from Prefs, fills the tray words and the platter letters, plays the intro animations and only
 * then turns on input. Once input is on, it handles the hint, shuffle, skip, store and back
 * actions. GameActivity is the shared gate: the hint, skip, shuffle and store handlers return
 * early while it is false, so it stays off during animations, dialogs and transitions. On success
 * the saved state of the town is wiped, Countries moves on one level, and an end-of-level dialog
 * is queued; it waits while a store dialog is open. Leaving the level or pausing the app writes
 * the pizza, spices, opened words and hints back to Prefs, keyed by country and town, which is
 * where StartGame reads them.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using MainApplication.Models;
using MainApplication.Models.Interfaces;
using MainApplication.Models.PizzaCooking;
using MainApplication.Models.Server;
using MainApplication.Models.Singletons;
using MainApplication.Views;
using MainApplication.Views.Animations;
using MainApplication.Views.Dialogs;
using MainApplication.Views.Dialogs.Store;
using MainApplication.Views.Game;
using MainApplication.Views.Game.Cook;
using static MainApplication.Views.Game.PepperView;
using MainApplication.Views.Game.PizzaCooking;
using MainApplication.Views.Map;
using MainApplication.Views.Photographer;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MainApplication.Controllers
{
    using static Sounds;
    using static Analytics;

    /// <summary>
    /// Scene singleton that also hands itself to the game panel's ScreenView in Initialized, so
    /// that view can call the IScreen methods at the end of the class.
    /// </summary>
    public class GameController : UnitySingleton<GameController>, IScreen, IInitialized
    {
        [Required] [SceneObjectsOnly] public ApplicationController ApplicationController;
        [Required] [SceneObjectsOnly] public ScreenView ScreenViewGamePanel;
        [Required] [SceneObjectsOnly] public GameObject GamePanel;
        [Required] [SceneObjectsOnly] public Platter Platter;
        [Required] [SceneObjectsOnly] public Podnos Podnos;
        [Required] [SceneObjectsOnly] public PizzaView PizzaView;
        [Required] [SceneObjectsOnly] public ScreensController ScreensController;
        [Required] [SceneObjectsOnly] public TextMeshProUGUI NameTownText;
        [Required] [SceneObjectsOnly] public MapView MapView;
        [Required] [SceneObjectsOnly] public DialogController DialogController;
        [Required] [SceneObjectsOnly] public PhotographerView PhotographerView;
        [Required] [SceneObjectsOnly] public ProgressController ProgressController;
        [Required] [SceneObjectsOnly] public RectTransform MoneyRectTransform;

        [Required] [SceneObjectsOnly] public FlagsSprites FlagsSprites;
        [Required] [SceneObjectsOnly] public Settings Settings;

        [Required] [SceneObjectsOnly] public UiMoneyView UiMoneyView;
        [Required] [SceneObjectsOnly] public TextMeshProUGUI HelpPriceText;
        [Required] [SceneObjectsOnly] public Image FlagImage;
        [Required] [SceneObjectsOnly] public Hands Hands;
        [Required] [SceneObjectsOnly] public Store Store;
        [Required] [SceneObjectsOnly] public Breath ContinueBreath;
        [Required] [SceneObjectsOnly] public Button ContinueSkipButton;
        [Required] [SceneObjectsOnly] public TutorialPizzaLetters TutorialPizzaLetters;
        [Required] [SceneObjectsOnly] public TutorialHint TutorialHint;

        /// <summary>
        /// Buttons switched on and off together by GameActivity. Entries 0 and 2 are also set on
        /// their own from Podnos.StateButtonHint, so the list needs at least three entries in a
        /// fixed order.
        /// </summary>
        public List<Button> ButtonsActivity;

        private bool _gameActivity;
        /// <summary>
        /// The setter writes the flag and then sets enabled on each button in ButtonsActivity. Any
        /// later assignment therefore undoes the hint-based state that StartGame and HintOnClick
        /// give to buttons 0 and 2.
        /// </summary>
        public bool GameActivity
        {
            get { return _gameActivity; }
            private set
            {
                _gameActivity = value;
                for (int i = 0; i < ButtonsActivity.Count; i++)
                {
                    ButtonsActivity[i].enabled = value;
                }
            }
        }

        /// <summary>
        /// True only while the current town is in country 0; it is set at each StartGame.
        /// </summary>
        public bool TutoralLongerLevelsActivity { get; private set; }

        private Countries _countries;
        private Prefs _prefs;
        private GameWords _gameWords;
        private Pizza _pizza;

        private StoreDialog _storeDialog;
        /// <summary>
        /// Pending end-of-level dialog built in SuccesGame. ShowFinalLevelDialog runs it once and
        /// then clears it, either at once or when an open store dialog closes. StartGame resets it
        /// to null so a stale dialog from the last level can't fire.
        /// </summary>
        private Action _showFinalLevelDialog;

        private ServerRequestManager _serverRequestManager;

        private StateController _stateController;

        /// <summary>
        /// When true, the StartGame callback may show the rating request. A promo dialog sets it
        /// false, and ActivityContinueSkip sets it to true only when no interstitial was shown.
        /// </summary>
        private bool _beggarDialog = true;
        /// <summary>
        /// Number of levels finished in this run of the app; the rating request needs at least one.
        /// </summary>
        private int _countLevelPast;

        private CacheLevel _cacheLevel;
        private Localized _localized;
        private Advertising _advertising;
        private SoundsController _soundsController;

        /// <summary>
        /// Start of the current timed stretch. Time is measured only when _activityStopwatch is
        /// true, that is, on the first play of the town, and it adds up in Prefs.CountSecondsGame
        /// across pauses and exits.
        /// </summary>
        private DateTime _startDateTime;
        private bool _activityStopwatch;

        private MainController _mainController;

        /// <summary>
        /// Caches the singletons and binds a new Pizza model to PizzaView and Podnos. It must run
        /// before StartGame, because every other method uses these fields.
        /// </summary>
        public void Initialized()
        {
            // Done first so all activity buttons start disabled.
            GameActivity = false;

            _serverRequestManager = UnitySingleton<ServerRequestManager>.Instance;
            _stateController = UnitySingleton<StateController>.Instance;

            _countries = Models.Singletons.Singleton<Countries>.Instance;

            ScreenViewGamePanel.SetInterface(this);

            _prefs = Models.Singletons.Singleton<Prefs>.Instance;
            _gameWords = Models.Singletons.Singleton<GameWords>.Instance;

            _pizza = new Pizza(PizzaView);

            Podnos.SetPizza(_pizza);

            // Price label: a help_piece sprite tag followed by Store.HintHelp. For example,
            // HintHelp 3 shows the sprite and then 3.
            HelpPriceText.text = string.Format("<sprite name=\"help_piece\">{0}", Store.HintHelp);

            _cacheLevel = Models.Singletons.Singleton<CacheLevel>.Instance;
            _localized = Models.Singletons.Singleton<Localized>.Instance;
            _advertising = UnitySingleton<Advertising>.Instance;
            _soundsController = UnitySingleton<SoundsController>.Instance;

            _mainController = UnitySingleton<MainController>.Instance;
        }

        /// <summary>
        /// Moves Countries to the chosen town, then starts with isProgress true so the intro waits
        /// 0.5 s.
        /// </summary>
        public void StartGame(Town town)
        {
            _countries.CurrentPositionTown(town);
            StartGame(true);
        }

        /// <summary>
        /// Unity calls this with true when the app goes to the background and with false when it
        /// returns. It does nothing unless a level is active. On pause, the elapsed seconds are
        /// added to CountSecondsGame. On resume, the stopwatch restarts so background time isn't
        /// counted. In both cases the level state is saved.
        /// </summary>
        void OnApplicationPause(bool pauseStatus)
        {
            if (GameActivity)
            {
                if (_activityStopwatch)
                {
                    if (pauseStatus)
                    {
                        _prefs.CountSecondsGame += (int)(DateTime.Now - _startDateTime).TotalSeconds;
                    }
                    else
                    {
                        _startDateTime = DateTime.Now;
                    }
                }

                // The same country and town keys that StartGame uses to restore the level.
                var idCountry = _countries.CurrentTown.CurrentCountry.Id;
                var idTown = _countries.CurrentTown.Id;
                _prefs.SetPizza(idCountry, idTown, _pizza.ToString());
                _prefs.SetSpices(idCountry, idTown, PizzaView.ToStringSpices());
                _prefs.SetOpenWords(idCountry, idTown, Podnos.OpensWords);
                _prefs.SetHint(idCountry, idTown, Podnos.HintOpens);
            }
        }

        /// <summary>
        /// Shows a promotional dialog naming the previous town. It needs ads to be on, the town to
        /// be past country 1 town 0, the town to be at local level 0, and the town to be in its
        /// first game.
        /// </summary>
        private void ShowPromoDialog()
        {
            var idCountry = _countries.CurrentTown.CurrentCountry.Id;
            var idTown = _countries.CurrentTown.Id;

            if (!_prefs.ActivityAds)
            {
                return;
            }

            // Returns for any town in country 0 and for town 0 of country 1. Country 1 town 2
            // passes, and so does any town of country 2 or higher, so the step back below always
            // finds a town.
            if (idCountry <= 1 && (idCountry != 1 || idTown < 1))
            {
                return;
            }

            if (_countries.CurrentTown.LocalCurrentLevel != 0)
            {
                return;
            }

            if (!_countries.CountriesGame[idCountry].Towns[idTown].FirstGame)
            {
                return;
            }

            // Stops the rating request from also opening in the same StartGame callback.
            _beggarDialog = false;
            var idCountryPrevious = idCountry;
            var idTownPrevious = idTown;
            // Steps back one town, or to the last town of the previous country. For example,
            // country 2 town 0 gives country 1 and its last town index.
            if (idTownPrevious - 1 >= 0)
            {
                idTownPrevious--;
            }
            else
            {
                idCountryPrevious--;
                idTownPrevious = _countries.CountriesGame[idCountryPrevious].Towns.Count - 1;
            }


            // The banner is hidden while the dialog is up and shown again in its close callback.
            _advertising.HideBanner();
            DialogController.ShowPromotionalDialog(_localized.GetLanguageText(_countries.CountriesGame[idCountryPrevious].Towns[idTownPrevious].Key),
                () => { _advertising.ShowBanner(); });
        }

        /// <summary>
        /// Rebuilds the current level from Countries and Prefs. If no levels are cached, it leaves
        /// through BackOnClick. Otherwise it sets up the words, pizza, tray, platter and spices,
        /// then runs the delayed animations, and after them it enables input and shows at most one
        /// dialog: the promo, the rating request or the daily bonus.
        /// </summary>
        private void StartGame(bool isProgress = false)
        {
            _showFinalLevelDialog = null;

            // The header is the town name, then the 1-based level within the town, then the level
            // count. For example, LocalCurrentLevel 7 with CountLevel 5 gives 7 % 5 + 1 = 3, so it
            // shows 3/5.
            NameTownText.text =
                string.Format("{0}\n{1}/{2}", _localized.GetLanguageText(_countries.CurrentTown.Key),
                    _countries.CurrentTown.LocalCurrentLevel % _countries.CurrentTown.CountLevel + 1,
                    _countries.CurrentTown.CountLevel);

            FlagImage.sprite = FlagsSprites.GetSprite(_countries.CurrentTown.CurrentCountry.Id);

            var idCountry = _countries.CurrentTown.CurrentCountry.Id;
            var idTown = _countries.CurrentTown.Id;
            var idLevel = _countries.CurrentTown.LocalCurrentLevel;

            // The timed hint tutorial is turned on only outside country 0.
            TutorialHint.Enable = idCountry > 0;

            // The letter tutorial runs only on level 0 of town 0 of country 0, and only on its
            // first game.
            var tutorialActivity = idCountry == 0 && idTown == 0 && idLevel == 0 && _countries.CurrentTown.FirstGame;
            TutoralLongerLevelsActivity = idCountry == 0;
            // Play time is measured only on the first play of a town.
            _activityStopwatch = _countries.CurrentTown.FirstGame;

            if (_activityStopwatch)
            {
                _startDateTime = DateTime.Now;
            }

            var cacheIds = _cacheLevel.GetLevels(idCountry, idTown, idLevel);
            // GameActivity is set true first, because Back() inside BackOnClick only succeeds
            // while the level is active, so the player returns to the progress screen.
            if (cacheIds.Count == 0)
            {
                GameActivity = true;
                BackOnClick();
                return;
            }

            var words = _gameWords.GetWords(cacheIds);

            // Restores the saved pizza string, sized to the word count. After a success the saved
            // string is empty, so the level starts fresh.
            _pizza.SetPizza(_prefs.GetPizza(idCountry, idTown), words.Count);

            var opensWord = _prefs.GetOpenWords(idCountry, idTown);
            // Restores the hints already used and the words already opened for this town.
            Podnos.SetWords(words, _prefs.GetHint(idCountry, idTown), opensWord);

            var otherLetters = _gameWords.CommonLetters(words);

            // Returns the platter places used by the letter tutorial below.
            var places = Platter.FillCommonLetters(otherLetters);

            PizzaView.LoadSpices(_prefs.Spices(idCountry, idTown));

            if (tutorialActivity)
            {
                TutorialPizzaLetters.SetWordsAndPositionsLetters(words, places, otherLetters, opensWord);
            }

            // The 0.5 s delay applies only when called with isProgress, that is, on entry from a
            // town choice or after the map; the next level in the same town starts at once.
            DOTween.Sequence().InsertCallback(isProgress ? 0.5f : 0, () =>
            {
                Hands.MakePizzaDuration(() =>
                {
                    Platter.ShowLetters(() =>
                    {
                        // Input is enabled only after both the hands and the platter animations
                        // have finished.
                        GameActivity = true;
                        if (tutorialActivity)
                        {
                            TutorialPizzaLetters.Play();
                        }
                        // Buttons 0 and 2 follow whether Podnos has anything left to hint, which
                        // overrides the blanket enable set just above.
                        var buttonEnable = Podnos.StateButtonHint();
                        ButtonsActivity[0].enabled = buttonEnable;
                        ButtonsActivity[2].enabled = buttonEnable;

                        // This may set _beggarDialog false, so it has to run before the check
                        // below.
                        ShowPromoDialog();

                        Action showDailyBonus = () => { _mainController
                            .ShowDailyBonus(MoneyRectTransform, UiMoneyView,
                                () => { _advertising.HideBanner(); }, () => { _advertising.ShowBanner(); }); };

                        if (_beggarDialog)
                        {
                            var currentLevel = _prefs.CurrentLevel;

                            // The rating request needs a level finished in this run, the flag
                            // still on, and the one-day cooldown passed. Then the level must equal
                            // LevelStartBeggar, or be above it and a multiple of RepeartBeggar.
                            // For example, with start 5 and repeat 10, levels 5, 10 and 20 show it
                            // and level 7 doesn't.
                            if (_countLevelPast > 0 &&
                                _prefs.BeggarDialogShow &&
                                _prefs.BeggarDateTime < DateTime.Now)
                            {
                                if (Settings.LevelStartBeggar == currentLevel ||
                                    (Settings.LevelStartBeggar < currentLevel && currentLevel % Settings.RepeartBeggar == 0))
                                {
                                    // Turns the flag off and sets a one-day cooldown. The dialog's
                                    // second callback turns the flag back on.
                                    _prefs.BeggarDialogShow = false;
                                    _prefs.BeggarDateTime = DateTime.Now.AddDays(1);
                                    _advertising.HideBanner();
                                    DialogController.ShowBeggarDialog(() =>
                                    {
                                        Application.OpenURL(Settings.UrlGooglePlayGame);
                                    }, () =>
                                    {
                                        _prefs.BeggarDialogShow = true;
                                    }, () => { _advertising.ShowBanner(); });
                                    // Called here because the return below skips the shared call
                                    // at the end of the callback.
                                    TutorialHint.PlayTimeTutorial();
                                    // Returning skips the daily bonus, so only one dialog opens
                                    // per start.
                                    return;
                                }
                            }

                            // Reached when the level number or the conditions above don't match.
                            showDailyBonus();
                        }
                        else
                        {
                            showDailyBonus();
                        }

                        TutorialHint.PlayTimeTutorial();
                    });
                });

                // The banner appears when the intro starts, not when input is enabled.
                _advertising.ShowBanner();
            });
        }

        /// <summary>
        /// Ignored while input is off or while Podnos blocks hints and skips. The dialog's first
        /// callback stops both tutorials, disables input, raises the platter and lets Podnos finish
        /// the level; Podnos then calls ActivityContinueSkip. The second callback only brings back
        /// the banner.
        /// </summary>
        public void Skip()
        {
            if (!GameActivity || Podnos.BlockHintAndSkip)
            {
                return;
            }

            _soundsController.Play(SoundType.BSkip);

            Singleton<Models.Analytics>.Instance
                .TrackEvent(EventNames.SkipLevelBoughtClick, Param.LevelId, _countries.CurrentTown.DescriptionLevel);

            _advertising.HideBanner();
            DialogController.ShowSkipDialog(_countries.CurrentTown.DescriptionLevel, () =>
            {
                TutorialHint.StopTutorial(false);
                TutorialPizzaLetters.StopTutorial();
                GameActivity = false;
                Platter.Up();
                Podnos.Skip(ActivityContinueSkip);
            }, () =>
            {
                _advertising.ShowBanner();
            });
        }

        /// <summary>
        /// Runs once the level's words are done. It tries to show an interstitial, reports
        /// first-play time, and then animates the continue button in.
        /// </summary>
        public void ActivityContinueSkip()
        {
            // If an interstitial was shown, the next start skips the rating request and the
            // continue button waits 1 s instead of 0.
            _beggarDialog = !_advertising.ShowInterstitial();
            
            TutorialHint.StopTutorialTime();

            if (_activityStopwatch)
            {
                // Seconds saved from earlier pauses or exits plus the current stretch. The counter
                // is reset after it is reported.
                var countSeconds = _prefs.CountSecondsGame + (int)(DateTime.Now - _startDateTime).TotalSeconds;
                _prefs.CountSecondsGame = 0;
                Singleton<Models.Analytics>.Instance
                    .TrackPlayingLevelTime(_prefs.CurrentLevel.ToString(), countSeconds);
            }

            DOTween.Sequence().InsertCallback(_beggarDialog ? 0 : 1, () =>
            {
                ContinueBreath.AnimationRectTransform.gameObject.SetActive(true);
                _soundsController.Play(SoundType.SfxContinueIn);

                DOTween.Sequence().Append(ContinueBreath.AnimationRectTransform.DOScale(Vector3.one, 0.3f))
                    .AppendCallback(() =>
                    {
                        ContinueBreath.Play();
                        // The button turns on only after the grow animation has finished.
                        ContinueSkipButton.enabled = true;
                    });
            });
        }

        public void PlaySpicesShow(TypeSpice typeSpice)
        {
            PizzaView.PlaySpicesShow(typeSpice);
        }

        public void OnClickContinueSkip()
        {
            // Disabled at once so a second tap can't start SuccesGame twice; ActivityContinueSkip
            // turns it back on.
            ContinueSkipButton.enabled = false;
            _soundsController.Play(SoundType.BContinue);
            ContinueBreath.Clear();
            _soundsController.Play(SoundType.SfxContinueOut);

            DOTween.Sequence().Append(ContinueBreath.AnimationRectTransform.DOScale(Vector3.zero, 0.3f))
                .AppendCallback(() => { ContinueBreath.AnimationRectTransform.gameObject.SetActive(false); });

            SuccesGame();
        }

        /// <summary>
        /// Public overload that only turns off input and runs finish when it isn't null. It doesn't
        /// advance progress.
        /// </summary>
        public void SuccesGame(Action finish)
        {
            GameActivity = false;
            if (finish != null)
            {
                finish();
            }
        }

        /// <summary>
        /// Success timeline: the cook sound, the letters hidden at 1 s, and at 2.8 s the hands pick
        /// up the pizza while the platter is cleared. The pickup callback resets the saved state,
        /// advances Countries and queues the end-of-level dialog.
        /// </summary>
        private void SuccesGame()
        {
            GameActivity = false;
            _countLevelPast++;

            _soundsController.Play(SoundType.SfxCook);

            PizzaView.Cooking();

            DOTween.Sequence()
                .InsertCallback(1f, () => { Platter.HideCommonLetters(); })
                .InsertCallback(2.8f, () =>
                {
                    Action pickUpPizza = () =>
                        Hands.PickUpPizza(() =>
                        {
                            _advertising.HideBanner();

                            var idCountry = _countries.CurrentTown.CurrentCountry.Id;
                            var idTown = _countries.CurrentTown.Id;
                            // Saved state is cleared so the next StartGame for this town begins
                            // with an empty pizza and no opened words.
                            _prefs.SetPizza(idCountry, idTown, string.Empty);
                            _prefs.SetOpenWords(idCountry, idTown, null);
                            _prefs.SetHint(idCountry, idTown, null);
                            Podnos.Clear();
                            _prefs.SetSpices(idCountry, idTown, string.Empty);

                            // Read before NextLevel, because that call changes CurrentTown.
                            var lastLevel = _countries.CurrentTown.LastLevel;
                            var lastTownCountry = _countries.CurrentTown.CurrentCountry.LastTown(_countries.CurrentTown);

                            Town currentTown = _countries.CurrentTown;
                            var currentLocalLevel = currentTown.LocalCurrentLevel;
                            // The first-play flag is captured here, before NextLevel, and is used
                            // later by the dialog and the progress flight.
                            var firstGameTown = currentTown.FirstGame;

                            // After this, CurrentTown may be a different town.
                            _countries.NextLevel();

                            Town nextTown = _countries.CurrentTown;

                            // The score request is sent with empty success and failure callbacks.
                            _serverRequestManager.SendRequest(new SetScoreRequest(() => { }, () => { }));
                            _stateController.SetScore();

                            // Deferred: it runs below unless a store dialog is open, and in that
                            // case it runs when the store closes.
                            _showFinalLevelDialog = () =>
                            {
                                DialogController.ShowFinalLevelDialog(PizzaView,
                                    currentTown.CurrentCountry.Id,
                                    _localized.GetLanguageText(
                                        currentTown.Key),
                                    currentLocalLevel,
                                    currentTown.CountLevel,
                                    () =>
                                    {
                                        _pizza.Clear();

                                        // On the last level of a town the flow goes to the map;
                                        // otherwise the next level starts at once through
                                        // StartGame().
                                        if (lastLevel)
                                        {
                                            Action showMap = () => ScreensController
                                                .PlayTransitionBetweenScreens(() =>
                                                        {
                                                            _soundsController.MusicKitchenDoFadeGame();
                                                        },
                                                    () =>
                                                    {
                                                        GamePanel.SetActive(false);
                                                        MapView.ShowActive(
                                                            currentTown.CurrentCountry.Id,
                                                            currentTown.Id,
                                                            nextTown.CurrentCountry.Id,
                                                            nextTown.Id);
                                                    },
                                                    () =>
                                                    {
                                                        MapView.ShowMap(
                                                            currentTown.CurrentCountry.Id,
                                                            currentTown.Id,
                                                            nextTown.CurrentCountry.Id,
                                                            nextTown.Id,
                                                            () =>
                                                            {
                                                                // If NextLevel stayed in the same town, the game
                                                                // restarts directly from the map. Otherwise the
                                                                // progress screen plays the flight to the next town
                                                                // and then refreshes the levels.
                                                                if (currentTown == nextTown)
                                                                {
                                                                    ScreensController
                                                                        .PlayTransitionBetweenScreens(
                                                                            () =>
                                                                            {
                                                                                _soundsController
                                                                                    .MusicGameDoFadeKitchen();
                                                                            },
                                                                            () =>
                                                                            {
                                                                                MapView.HideActive();
                                                                                GamePanel.SetActive(true);
                                                                                StartGame(true);
                                                                            });
                                                                }
                                                                else
                                                                {
                                                                    ScreensController.SetState(
                                                                        ScreensController.ScreensState.Progress,
                                                                        null,
                                                                        () =>
                                                                        {
                                                                            MapView.HideActive();
                                                                            Podnos.TablePanel.Clear();
                                                                            ProgressController
                                                                                .ShowProgressAirTown(
                                                                                    firstGameTown,
                                                                                    currentTown,
                                                                                    nextTown,
                                                                                    () =>
                                                                                    {
                                                                                        _countries
                                                                                            .UpdateLevels(
                                                                                                false);
                                                                                    });
                                                                        });
                                                                }
                                                            });
                                                    });

                                            // After the last town of a country, the achievement
                                            // and photographer scene run once per country; in
                                            // every other case the map is shown.
                                            if (lastTownCountry)
                                            {
                                                // AdwardsLastId only rises, so a country whose id
                                                // isn't above it goes straight to the map.
                                                if (_prefs.AdwardsLastId < idCountry)
                                                {
                                                    UnitySingleton<StateController>.Instance.SetReportProgress(
                                                        _countries.Achievements[idCountry], 100.0f, null);

                                                    _prefs.AdwardsLastId = idCountry;
                                                    _prefs.ShowMapOnClickStart = true;
                                                    ScreensController.PlayTransitionBetweenScreens(null, () =>
                                                    {
                                                        GamePanel.SetActive(false);
                                                        PhotographerView.gameObject.SetActive(true);
                                                        _countries.UpdateLevels(false);
                                                        Podnos.TablePanel.Clear();
                                                    }, () =>
                                                    {
                                                        _soundsController.MusicStop();
                                                        _soundsController.Play(SoundType.WpMWin);
                                                        var lengthWpMWin =
                                                            UnitySingleton<Models.Sounds>.Instance.LengthSounds(
                                                                SoundType.WpMWin);

                                                        // The kitchen music fades in after the win jingle,
                                                        // timed by its length.
                                                        DOTween.Sequence().InsertCallback(lengthWpMWin, () =>
                                                        {
                                                            _soundsController.MusicKitchenDoFadeGame();
                                                        });
                                                        PhotographerView.Show(idCountry);
                                                    });
                                                }
                                                else
                                                {
                                                    showMap();
                                                }
                                            }
                                            else
                                            {
                                                showMap();
                                            }
                                        }
                                        else
                                        {
                                            StartGame();
                                        }
                                    }, UiMoneyView, MoneyRectTransform, firstGameTown);

                                _stateController.SaveDate();
                            };

                            // While the store is open, StoreShow's close callback calls
                            // ShowFinalLevelDialog instead.
                            if (_storeDialog == null)
                            {
                                ShowFinalLevelDialog();
                            }
                        });

                    pickUpPizza();
                    Platter.ClearCommonLetters();
                });
        }

        /// <summary>
        /// Runs the pending dialog once and clears it. With nothing pending it only brings back the
        /// banner, for example when the store closes during play.
        /// </summary>
        private void ShowFinalLevelDialog()
        {
            if (_showFinalLevelDialog != null)
            {
                _showFinalLevelDialog();
                _showFinalLevelDialog = null;
            }
            else
            {
                _advertising.ShowBanner();
            }
        }

        /// <summary>
        /// From the main screen: switch to the game state, hide the panel, run middle, animate the
        /// map from the previous town to the next, and then open the progress screen with the
        /// sticker.
        /// </summary>
        public void ShowMapInMain(Town previousTown, Town nextTown, Action middle)
        {
            ScreensController.SetState(ScreensController.ScreensState.Game, null, () =>
            {
                GamePanel.SetActive(false);
                if (middle != null)
                {
                    middle();
                }

                MapView.ShowActive(previousTown.CurrentCountry.Id, previousTown.Id, nextTown.CurrentCountry.Id,
                    nextTown.Id);
            }, () =>
            {
                MapView.ShowMap(previousTown.CurrentCountry.Id, previousTown.Id, nextTown.CurrentCountry.Id,
                    nextTown.Id,
                    () =>
                    {
                        ScreensController.SetState(ScreensController.ScreensState.Progress, null,
                            () =>
                            {
                                MapView.HideActive();
                                ProgressController.ShowProgressAndStiker(previousTown.CurrentCountry,
                                    nextTown.CurrentCountry);
                            });
                    });
            });
        }

        public void MixOnClick()
        {
            if (!GameActivity)
            {
                return;
            }

            // The letter tutorial is paused during the shuffle and played again only if it was on
            // before.
            var currentTutorialActivity = TutorialPizzaLetters.Enable;
            if (currentTutorialActivity)
            {
                TutorialPizzaLetters.Enable = false;
            }

            Singleton<Models.Analytics>.Instance.TrackEvent(EventNames.ClickShuffle);

            Platter.Mix(() =>
            {
                if (currentTutorialActivity)
                {
                    TutorialPizzaLetters.Play();
                }
            });
        }

        /// <summary>
        /// If enough hints remain, they are spent at once. Otherwise the store opens, and
        /// actionHint runs when it closes. For example, Hints 2 with HintHelp 3 gives -1, so the
        /// store opens.
        /// </summary>
        public void HintOnClick()
        {
            if (!GameActivity || Podnos.BlockHintAndSkip)
            {
                return;
            }

            Action actionHint = () =>
            {
                // Checked again inside the action because it may run later, after a store purchase
                // that may not have bought enough hints; found words may have left no letter to open.
                if (_prefs.Hints - Store.HintHelp >= 0 && Podnos.StateButtonHint())
                {
                    _prefs.Hints -= Store.HintHelp;
                    Podnos.Hint();
                    Singleton<Models.Analytics>.Instance.TrackHintsAmountChanges(false, Store.HintHelp, ResouceItemTypes.Hint,
                        ResouceItemTypes.Hint.ToString());
                }
            };

            TutorialHint.StopTutorial(false);

            if (_prefs.Hints - Store.HintHelp >= 0)
            {
                Singleton<Models.Analytics>.Instance
                    .TrackEvent(EventNames.ClickHint, Param.LevelId, _countries.CurrentTown.DescriptionLevel);
                actionHint();
            }
            else
            {
                Singleton<Models.Analytics>.Instance.TrackEvent(EventNames.ClickHintWithoutHints, Param.LevelId,
                    _countries.CurrentTown.DescriptionLevel);
                StoreShow(actionHint);
            }

            // When the store was opened, this refresh runs before any purchase.
            var buttonEnable = Podnos.StateButtonHint();
            ButtonsActivity[0].enabled = buttonEnable;
            ButtonsActivity[2].enabled = buttonEnable;
        }

        /// <summary>
        /// Works only while a level is active. Clear runs as the screen-state callback.
        /// </summary>
        public void BackOnClick()
        {
            if (Back())
            {
                _soundsController.Play(SoundType.WpBBackP);
                ScreensController.SetState(ScreensController.ScreensState.Progress, null, Clear);
            }
        }

        /// <summary>
        /// Saves the level state the same way OnApplicationPause does, then empties the views,
        /// refreshes the levels and returns ProgressController to the current town.
        /// </summary>
        private void Clear()
        {
            TutorialHint.StopTutorialTime();
            TutorialHint.StopTutorial(true);
            var idCountry = _countries.CurrentTown.CurrentCountry.Id;
            var idTown = _countries.CurrentTown.Id;

            if (_activityStopwatch)
            {
                _prefs.CountSecondsGame += (int)(DateTime.Now - _startDateTime).TotalSeconds;
            }

            // Must come before _pizza.Clear, which would otherwise save an empty pizza.
            _prefs.SetPizza(idCountry, idTown, _pizza.ToString());
            _prefs.SetSpices(idCountry, idTown, PizzaView.ToStringSpices());

            _pizza.Clear();

            // Must come before Podnos.Clear for the same reason.
            _prefs.SetOpenWords(idCountry, idTown, Podnos.OpensWords);
            _prefs.SetHint(idCountry, idTown, Podnos.HintOpens);

            Podnos.Clear();

            Podnos.TablePanel.Clear();

            Platter.ClearCommonLetters();

            _countries.UpdateLevels(false);

            UnitySingleton<ProgressController>.Instance.ReturnGame(_countries.CurrentTown);

            Hands.Clear();
            Podnos.Back();
            TutorialPizzaLetters.StopTutorial();
            TutorialHint.StopTutorialTime();
        }

        /// <summary>
        /// Returns true only while a level is active. It turns input off, so a second call returns
        /// false and callers can't run Clear twice.
        /// </summary>
        private bool Back()
        {
            if (GameActivity)
            {
                GameActivity = false;
                _advertising.HideBanner();
                _soundsController.MusicKitchenDoFadeGame();
                return true;
            }

            return false;
        }

        public void StoreOnClick()
        {
            StoreShow();
        }

        public void OnClickNotAds()
        {
            Singleton<Models.Analytics>.Instance.TrackEvent(EventNames.NoadsHelperClick);
            StoreShow();
        }

        public void NoteBookOnclick()
        {
            if (GameActivity)
            {
                TutorialHint.Reset();
            }
        }

        /// <summary>
        /// Ignored while input is off. The dialog reference makes SuccesGame defer its dialog. The
        /// close callback clears the reference, runs finish, and then shows the pending dialog or
        /// the banner.
        /// </summary>
        private void StoreShow(Action finish = null, bool activityShowVideo = true)
        {
            if (!GameActivity)
            {
                return;
            }

            TutorialHint.Reset();
            _advertising.HideBanner();
            _storeDialog = ApplicationController.StoreOnClick(() =>
            {
                _storeDialog = null;
                if (finish != null)
                {
                    finish();
                }

                ShowFinalLevelDialog();
            }, activityShowVideo);
        }

        public bool LetHide()
        {
            return GameActivity;
        }

        public void ShowStartScreen()
        {
            Singleton<Models.Analytics>.Instance.TrackEvent(EventNames.GameScreen);
        }

        public void ShowFinishScreen()
        {
        }

        /// <summary>
        /// Leaving the game screen while a level is active saves and clears it, without the back
        /// sound or the state change.
        /// </summary>
        public void HideStartScreen()
        {
            if (Back())
            {
                Clear();
            }
        }

        public void HideFinishScreen()
        {
            // Brings back the panel that was hidden before the map or photographer view.
            GamePanel.SetActive(true);
        }

        public void ShowDialogsActivity()
        {
        }
    }
}
