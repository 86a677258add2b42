/*
 * Lists the found extra words as pooled rows and pays hints for each full group of CountStep
 * words. Set fills the rows, works out the reward and hooks the close events. Take flies the
 * reward toward the hint counter and credits coins as they land, while the close-finish handler
 * credits whatever has not landed. Clear runs after the close finishes and returns the rows to the
 * pool.
 */
using System;
using System.Collections.Generic;
using MainApplication.Controllers;
using MainApplication.Models;
using MainApplication.Models.Singletons;
using MainApplication.Views.Dialogs.Bonus;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static MainApplication.Models.Sounds;

namespace MainApplication.Views.Dialogs.Note
{
    /// <summary>
    /// Lists the extra words found. Each full CountStep of them is worth HintsNoteBook hints:
    /// Take flies them into the counter, and closing credits what has not landed yet (the
    /// notebook drops those words on close).
    /// </summary>
    public class NotebookDialog : Dialog
    {
        [Required] public RectTransform ListRectTransform;
        [Required] public TextMeshProUGUI CountText;
        [Required] public RectTransform GiftRectTransform;
        [Required] public Button TakeButton;

        public int CountStep { get; set; }
        public int HintsNoteBook { get; set; }

        /// <summary>
        /// These are the rows popped from the pool for the current showing. Clear pushes each one
        /// back and empties the list.
        /// </summary>
        private readonly List<NoteList> _notes = new List<NoteList>();
        private PoolController _poolController;
        private Prefs _prefs;
        private RectTransform _point;
        /// <summary>
        /// This is the number of hints still owed. Landings subtract from it, and the close handler
        /// credits the rest and zeroes it, so Take and close together add at most the amount
        /// computed in Set.
        /// </summary>
        private int _hints;

        public override void Initialized()
        {
            base.Initialized();
            _poolController = UnitySingleton<PoolController>.Instance;
            _prefs = Singleton<Prefs>.Instance;
        }

        public override void Show()
        {
            SoundsController.Play(SoundType.PopUpNotification);
            base.Show();
        }

        public void Set(List<string> notebookList, Action finish, RectTransform hintRectTransform, UiMoneyView uiMoneyView)
        {
            foreach (var word in notebookList)
            {
                var note = _poolController.NoteListPool.Pop();
                note.NoteListRectTransform.SetParent(ListRectTransform, false);
                note.Set(word);
                _notes.Add(note);
            }

            _point = hintRectTransform;
            // Integer division counts only full groups. For example, 25 words with a CountStep of
            // 10 and a HintsNoteBook of 2 give 25 / 10 = 2 groups, so 4 hints. A CountStep of zero
            // throws.
            _hints = notebookList.Count / CountStep * HintsNoteBook;
            CountText.text = string.Format("{0}/{1}", notebookList.Count, CountStep);
            TakeButton.gameObject.SetActive(_hints > 0);
            // This re-enables the button that a previous Take disabled.
            TakeButton.enabled = true;

            // These handlers are dropped by Clear after each close, so Set must be called again
            // before every Show.
            EventShowStart += () => uiMoneyView.SetParent(BackgroundRt, false);
            EventCloseStart += uiMoneyView.ReturnDefaultParent;
            EventCloseFinish += () =>
            {
                // Adds whatever the fly-in has not credited, then zeroes the balance so later
                // landings add nothing.
                _prefs.Hints += _hints;
                _hints = 0;
                finish();
            };
        }

        public void TakeOnClick()
        {
            // Disabling the button stops a second tap from starting another fly with the same
            // balance.
            TakeButton.enabled = false;
            SoundsController.Play(SoundType.RewardPickUp);
            Singleton<Analytics>.Instance.TrackHintsAmountChanges(true, _hints, Analytics.ResouceItemTypes.Tip, "Notebook");
            // A coin landing after the dialog was closed (and credited the rest) adds nothing.
            Hint.Fly(BackgroundRt, GiftRectTransform, _point, _hints, landed =>
            {
                // Clamping keeps the credit within what is owed: with 4 hints owed and 6 reported,
                // only 4 are added and the balance drops to 0.
                landed = Math.Min(landed, _hints);
                _prefs.Hints += landed;
                _hints -= landed;
            }, () => Close());
        }

        public void InfoOnClick()
        {
            Singleton<Analytics>.Instance.TrackEvent(Analytics.EventNames.ExtraWordsInfoClick);
            UnitySingleton<DialogController>.Instance.ShowUniversalDialog(UniversalDialog.TypeDialog.Info);
        }

        protected override void Clear()
        {
            base.Clear();
            foreach (var note in _notes)
                _poolController.NoteListPool.Push(note);
            _notes.Clear();
        }
    }
}
