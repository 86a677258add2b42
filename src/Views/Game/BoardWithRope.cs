/*
 * Slides a message board in, holds it, then slides it out. Each public Show method formats a
 * localized template taken from ListLocalizedsKeys by a fixed index: 0 for ShowWithRope, 1 for
 * ShowFound, 2 for ShowExtra and 3 for ShowLength. It then passes the text to Show, which plays
 * the sounds and runs one DOTween sequence. Initialized must run before any message, since it
 * caches the sound controller and localization that Show uses.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using MainApplication.Models.Singletons;
using Controllers = MainApplication.Controllers;
using MainApplication.Models.Interfaces;
using System.Collections.Generic;
using Models = MainApplication.Models;
using TMPro;

namespace MainApplication.Views.Game
{
    [RequireComponent(typeof(RectTransform))]
    public class BoardWithRope : MonoBehaviour, IInitialized
    {
        public enum TypeBoardWithRope { WithRope, Found, Extra, Length }
        private RectTransform _rectTransform;

        [Required, SceneObjectsOnly]
        public TextMeshProUGUI Text;
        public float Duration;
        public float TimePause;
        public Vector2 DefaultPosition;
        public Vector2 ShowPosition;
        public int LongerLetters;
        public int LongerTutorialLevel;

        /// <summary>
        /// Needs at least four keys, in the index order used by the Show methods.
        /// </summary>
        public List<string> ListLocalizedsKeys;

        private Models.Localized _localized;
        private Sequence _sequence;
        private Controllers.SoundsController _soundsController;

        public RectTransform BoardWithRopeRectTransform
        {
            get
            {
                return _rectTransform ?? (_rectTransform = GetComponent<RectTransform>());
            }
        }

        public void ShowWithRope(string word)
        {
            Show(string.Format(_localized.GetLanguageText(ListLocalizedsKeys[0]), word));
        }

        public void ShowFound(string word)
        {
            Show(string.Format(_localized.GetLanguageText(ListLocalizedsKeys[1]), word));
        }

        public void ShowExtra()
        {
            Show(_localized.GetLanguageText(ListLocalizedsKeys[2]));
        }
        public void ShowLength(bool tutorialLength)
        {
            // Tutorial levels show LongerTutorialLevel as the length, and other levels show
            // LongerLetters.
            Show(string.Format(_localized.GetLanguageText(ListLocalizedsKeys[3]), tutorialLength? LongerTutorialLevel: LongerLetters));
        }
        private void Show(string text)
        {
            // A new message kills the running sequence, so its deactivation callback never runs
            // and the board restarts from wherever it is.
            if (_sequence != null)
            {
                _sequence.Kill();
                _sequence = null;
            }

            gameObject.SetActive(true);
            Text.text = text;
            _soundsController.Play(Models.Sounds.SoundType.PopUpPlateIn);
            // Timeline: move to ShowPosition over Duration; at Duration + TimePause, play the out
            // sound and move back to DefaultPosition over Duration; then deactivate at the end.
            // With Duration 0.3 and TimePause 1.5, the board is shown at 0.3, starts leaving at
            // 1.8 and is hidden at 2.1.
            _sequence = DOTween.Sequence().Append(BoardWithRopeRectTransform.DOAnchorPos(ShowPosition, Duration)).InsertCallback(Duration + TimePause,() => {
                _soundsController.Play(Models.Sounds.SoundType.PopUpOut);
            }).Insert(Duration + TimePause, BoardWithRopeRectTransform.DOAnchorPos(DefaultPosition, Duration)).AppendCallback(()=> {
                gameObject.SetActive(false);
            });
        }

        public void Initialized()
        {
            _soundsController = UnitySingleton<Controllers.SoundsController>.Instance;
            _localized = Singleton<Models.Localized>.Instance;
        }
    }
}
