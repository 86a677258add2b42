/*
 * Runs the progress screen, a scrollable map of countries and towns, and leaves all layout and
 * animation to CountriesView. Every scroll takes two inputs: the result of ScrollInsideCountry and
 * the height of ProgressRectTransform. ShowProgressAndStiker chains delayed DOTween callbacks.
 * First the last town's activity plays, then the country sticker is shown, then the map scrolls to
 * the next country and removes its grayscale. While that chain runs, input is locked, and it is
 * unlocked only at its end. Initialized must run before StartGame or BackOnClick, because it
 * fetches the SoundsController they use.
 */
using System;
using DG.Tweening;
using MainApplication.Models;
using MainApplication.Models.Interfaces;
using MainApplication.Models.Singletons;
using MainApplication.Views;
using MainApplication.Views.Progress;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using static MainApplication.Models.Sounds;

namespace MainApplication.Controllers
{
    public class ProgressController : UnitySingleton<ProgressController>, IScreen, IInitialized
    {
        /// <summary>
        /// These are scene references set in the inspector; Odin's Required and SceneObjectsOnly
        /// attributes restrict what can be assigned here.
        /// </summary>
        [Required, SceneObjectsOnly]
        public ScreenView ScreenProgressPanel;
        
        [Required, SceneObjectsOnly]
        public CountriesView CountriesView;
        
        [Required, SceneObjectsOnly]
        public ScreensController ScreensController;

        [Required, SceneObjectsOnly]
        public GameController GameController;
        
        [Required, SceneObjectsOnly]
        public Button BackButton;
        
        [Required, SceneObjectsOnly]
        public RectTransform ProgressRectTransform;
        
        /// <summary>
        /// True while the sticker chain animates. StartGame and BackOnClick return early while it
        /// is set, so a tap cannot leave the screen mid-animation.
        /// </summary>
        private bool _block = false;
        
        /// <summary>
        /// Stays null until Initialized runs, and is used without a null check.
        /// </summary>
        private SoundsController _soundsController;
        
        public ProgressController()
        {
        }
        
        //////////////////////////
        /// Load
        ////////
        public void Load(Countries countries)
        {
            CountriesView.Load(countries);
        }

        //////////////////////////
        /// UpdateLanguage
        ////////
        public void UpdateLanguage()
        {
            CountriesView.UpdateLanguage();
        }

        //////////////////////////
        /// Progress
        ////////
        public void ShowProgress()
        {
            // Passes null as the country, and feeds the ScrollInsideCountry result straight into
            // ScrollToCountries.
            CountriesView.ScrollToCountries(null, CountriesView.ScrollInsideCountry(null, ProgressRectTransform.rect.height), ProgressRectTransform.rect.height);
        }
        
        //////////////////////////
        /// ShowProgressAndStiker
        ////////
        public void ShowProgressAndStiker(Country previous, Country next)
        {
            // Input is locked in three ways: this flag, the back button and the ScrollRect. Every
            // branch at the end of the chain restores all three together.
            _block = true;
            
            BackButton.enabled = false;

            var previousCountryView = CountriesView.ReturnCountryView(previous);
            
            // These calls hide the sticker and the last town's activity instantly, so the animated
            // ShowStiker and ShowStateActivity below start from a hidden state. previous.Towns
            // must not be empty, or indexing Count - 1 throws.
            previousCountryView.Stiker.ShowStikerMoment(false);
            CountriesView.HideStateActivityMoment(previous.Towns[previous.Towns.Count - 1]);
            
            if (previous != next)
            {
                // Only a different next country is grayed; HideGrayscale reveals it at the end of
                // the chain.
                CountriesView.ShowGrayscale(next);
            }
            
            CountriesView.ScrollRect.enabled = false;
            
            // Kept in a local because it later decides whether to scroll again before the sticker
            // appears.
            var scrollInsideCountry = CountriesView.ScrollInsideCountry(previous, ProgressRectTransform.rect.height);
            
            CountriesView.ScrollToCountries(previous, scrollInsideCountry, ProgressRectTransform.rect.height);
            
            // Waits 0.8 seconds after the instant scroll before the animated chain starts.
            DOTween.Sequence().InsertCallback(0.8f, () =>
            {
                CountriesView.ShowStateActivity(previous.Towns[previous.Towns.Count - 1], () =>
                {

                    // Both branches below share this action. The sticker plays at once, or after a
                    // 0.5 second scroll back to the previous country.
                    Action showSticker = () =>
                    {
                        CountriesView.ReturnCountryView(previous).ShowStiker(() =>
                        {
                            if (previous != next)
                            {
                                // For a new country, the map scrolls there over 1 second and
                                // un-grays it before input is unlocked.
                                CountriesView.ScrollToCountriesDuration(next, () =>
                                {
                                    CountriesView.HideGrayscale(next, () =>
                                    {
                                        CountriesView.ScrollRect.enabled = true;
                                        _block = false;
                                        BackButton.enabled = true;

                                    });
                                }, 1);
                            }
                            else
                            {
                                // The country is unchanged, so there is nothing left to reveal and
                                // input is unlocked straight away.
                                CountriesView.ScrollRect.enabled = true;
                                _block = false;
                                BackButton.enabled = true;
                            }
                        });
                    };
                    
                    if (scrollInsideCountry)
                    {
                        CountriesView.ScrollToCountriesDuration(previous, showSticker, 0.5f);
                    }
                    else
                    {
                        showSticker.Invoke();
                    }
                });
            });
        }

        //////////////////////////
        /// ShowProgressAirTown
        ////////
        public void ShowProgressAirTown(bool firstGame, Town previous, Town next, Action finish)
        {
            // Jumps to the previous town's country first; both branches start from there.
            CountriesView.ScrollToCountries(previous.CurrentCountry, CountriesView.ScrollInsideCountry(previous.CurrentCountry, ProgressRectTransform.rect.height), ProgressRectTransform.rect.height);

            if (firstGame)
            {
                // On the first game, after 0.3 seconds the previous town's activity plays, then
                // the next town is un-grayed, and only then is finish called.
                DOTween.Sequence().InsertCallback(0.3f, () =>
                {
                    CountriesView.ShowStateActivity(previous, () =>
                    {
                        CountriesView.HideGrayscale(next);
                        // finish is optional; null skips the call.
                        if (finish != null)
                        {
                            finish();
                        }
                    });
                });
            }
            else
            {
                // On later games the map jumps straight to the next town's country and finish runs
                // at once, with no delay or animation.
                CountriesView.ScrollToCountries(next.CurrentCountry,
                    CountriesView.ScrollInsideCountry(next.CurrentCountry, ProgressRectTransform.rect.height),
                    ProgressRectTransform.rect.height);


                if (finish != null)
                {
                    finish();
                }
            }
        }

        //////////////////////////
        /// StartGame
        ////////
        public void StartGame(Town town)
        {
            // Ignores taps while the sticker chain is running.
            if (_block)
            {
                return;
            }

            _soundsController.MusicGameDoFadeKitchen();

            // The music fade starts first. GameController.StartGame runs only in the callback
            // passed to SetState, after the switch to the game screen.
            ScreensController.SetState(ScreensController.ScreensState.Game, null,
                () => { GameController.StartGame(town); });
        }

        //////////////////////////
        /// ReturnGame
        ////////
        public void ReturnGame(Town town)
        {
            CountriesView.ScrollToCountries(town.CurrentCountry, CountriesView.ScrollInsideCountry(town.CurrentCountry, ProgressRectTransform.rect.height), ProgressRectTransform.rect.height);
        }

        //////////////////////////
        /// BackOnClick
        ////////
        public void BackOnClick()
        {
            // Ignores the back button while the sticker chain is running, even though the button
            // itself is disabled then.
            if (_block)
            {
                return;
            }
            
            _soundsController.Play(SoundType.WpBBackP);
            
            ScreensController.SetState(ScreensController.ScreensState.Main);
        }

        //////////////////////////
        /// LetHide
        ////////
        public bool LetHide()
        {
            // This screen never refuses to be hidden.
            return true;
        }

        //////////////////////////
        /// ShowStartScreen
        ////////
        public void ShowStartScreen()
        {
            // Records an analytics event each time this screen starts to show.
            Singleton<Analytics>.Instance.TrackEvent(Analytics.EventNames.SelectPackScreen);
        }

        //////////////////////////
        /// ShowFinishScreen
        ////////
        public void ShowFinishScreen()
        {
            
        }

        //////////////////////////
        /// HideStartScreen
        ////////
        public void HideStartScreen()
        {

        }

        //////////////////////////
        /// HideFinishScreen
        ////////
        public void HideFinishScreen()
        {

        }

        //////////////////////////
        /// ShowDialogsActivity
        ////////
        public void ShowDialogsActivity()
        {
            
        }

        //////////////////////////
        /// ShowInviteFriends
        ////////
        public void ShowInviteFriends()
        {
            // The work is left entirely to CountriesView.
            CountriesView.ShowInviteFriends();
        }

        //////////////////////////
        /// Social
        ////////
        public void Social()
        {
            // Calls Social on every town view of every country view.
            foreach (var countryView in CountriesView.CountriesViewsList)
            {
                foreach (var townView in countryView.TownsViews)
                {
                    townView.Social();
                }
            }
        }
        
        //////////////////////////
        /// Initialized
        ////////
        public void Initialized()
        {
            // Hands this controller to the panel, which then calls the screen methods above.
            ScreenProgressPanel.SetInterface(this);
            _soundsController = UnitySingleton<SoundsController>.Instance;
        }
    }
}
