/*
 * Dialog for the daily bonus. SetDailyDialog picks the day's reward, advances the streak, records
 * analytics and hooks the show and close events. The hints still owed live in _hints: TakeOnClick
 * lowers it as coins land, and the close handler credits what is left, so each hint reaches
 * Prefs.Hints once. Initialized must run before SetDailyDialog, since that is where Prefs is
 * cached.
 */
using System;
using System.Collections.Generic;
using MainApplication.Models;
using MainApplication.Models.Singletons;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static MainApplication.Models.Sounds;

namespace MainApplication.Views.Dialogs.Bonus
{
    /// <summary>
    /// The day's bonus: Bonuses[day] hints for the day of the streak, granted at once when it is
    /// set (the next one is due a day later). Take flies them into the counter; closing otherwise
    /// still credits them.
    /// </summary>
    public class DailyBonusDialog : Dialog
    {
        /// <summary>
        /// One entry per streak day. The day index wraps around, so after the last entry the streak
        /// restarts at the first.
        /// </summary>
        public List<int> Bonuses = new List<int> {10, 15, 20, 25, 30, 40, 50};
        [Required] public TextMeshProUGUI TitleText;
        [Required] public TextMeshProUGUI BonusText;
        [Required] public RectTransform GiftRectTransform;
        [Required] public Button TakeButton;

        private Prefs _prefs;
        private RectTransform _point;
        private int _hints;

        public override void Initialized()
        {
            base.Initialized();
            _prefs = Singleton<Prefs>.Instance;
        }

        public override void Show()
        {
            SoundsController.Play(SoundType.RewardYour);
            base.Show();
        }

        public void SetDailyDialog(RectTransform point, UiMoneyView uiMoneyView, Action finish)
        {
            // For example, with 7 entries and a stored day of 9, day is 2, the reward is 20 hints
            // and the stored day becomes 3.
            var day = _prefs.DailyBonusCurrentDay % Bonuses.Count;
            _hints = Bonuses[day];
            _point = point;
            _prefs.DailyBonusCurrentDay = day + 1;
            _prefs.AllCountBonusComplete++;
            // The bonus counts as granted here, not on Take, so the next one is due a day from now
            // even if the dialog is closed without taking it.
            _prefs.DailyBonusDateTime = DateTime.Now.AddDays(1);
            Singleton<Analytics>.Instance.TrackEvent(Analytics.EventNames.DailyBonusComplete,
                Analytics.Param.BonusNumber, _prefs.AllCountBonusComplete);
            Singleton<Analytics>.Instance.TrackHintsAmountChanges(true, _hints, Analytics.ResouceItemTypes.Tip,
                "DailyBonus");

            // The title's format argument is the streak day counted from 1.
            TitleText.text = string.Format(Singleton<Localized>.Instance.GetLanguageText("daily_bonus_title"), day + 1);
            BonusText.text = "+" + _hints;
            // Take is enabled again here because TakeOnClick disables it to stop a second flight.
            TakeButton.enabled = true;

            // While the dialog shows, the money view is moved onto it, and it returns to its own
            // parent as soon as closing starts.
            EventShowStart += () => uiMoneyView.SetParent(BackgroundRt, false);
            EventCloseStart += uiMoneyView.ReturnDefaultParent;
            EventCloseFinish += () =>
            {
                // Credits whatever the coins have not delivered yet, then zeroes it so that coins
                // landing later add nothing.
                _prefs.Hints += _hints;
                _hints = 0;
                finish?.Invoke();
            };
        }

        public void TakeOnClick()
        {
            TakeButton.enabled = false;
            SoundsController.Play(SoundType.RewardPickUp);
            // A coin landing after the dialog was closed (and credited the rest) adds nothing.
            Hint.Fly(BackgroundRt, GiftRectTransform, _point, _hints, landed =>
            {
                // Capping at _hints keeps the total credited equal to the bonus.
                landed = Math.Min(landed, _hints);
                _prefs.Hints += landed;
                _hints -= landed;
            }, () => Close());
        }
    }
}
