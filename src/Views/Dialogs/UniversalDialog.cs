/*
 * Shows a one-button message whose title and body come from localization keys picked by
 * TypeDialog. Set maps the type to a key pair, formats the body with countMoney as its first
 * argument, and subscribes finish to the close-finish event. Okey plays the OK sound and closes,
 * after which that callback runs. Every type except Info uses the add-money title.
 */
using Models = MainApplication.Models;
using MainApplication.Models.Singletons;
using System;
using TMPro;
using Sirenix.OdinInspector;
using UnityEngine;

namespace MainApplication.Views.Dialogs
{
    public class UniversalDialog : Dialog
    {
        public enum TypeDialog { Video, Store, Info, InviteFriends, InSocial }
        [Required]
        public TextMeshProUGUI TitleText;
        [Required]
        public TextMeshProUGUI BodyText;

        private const string TitleAddMoneyKey = "add_money_title_dialog";
        private const string ShowVideoKey = "add_money_body_show_video";
        private const string StoreKey = "add_money_body_store";
        private const string TitleInfo = "info_title_dialog";
        private const string InfoText = "info_text_dialog";
        private const string InviteFriends = "add_money_invite_friends";
        private const string InSocial = "add_money_in_social";

        private Models.Localized _localized;

        public override void Initialized()
        {
            base.Initialized();
            _localized = Singleton<Models.Localized>.Instance;
        }

        public override void Show()
        {
            SoundsController.Play (Models.Sounds.SoundType.PopUpNotification);
            base.Show();
        }

        public void Set(TypeDialog type, int countMoney, System.Action finish)
        {
            // Added again on every Set call; finish runs when the dialog finishes closing.
            EventCloseFinish += finish;
            string title = null, body = null;

            switch (type)
            {
                case TypeDialog.Video:
                    body = ShowVideoKey;
                    title = TitleAddMoneyKey;
                    break;
                case TypeDialog.Store:
                    body = StoreKey;
                    title = TitleAddMoneyKey;
                    break;
                case TypeDialog.Info:
                    body = InfoText;
                    title = TitleInfo;
                    break;
                case TypeDialog.InviteFriends:
                    body = InviteFriends;
                    title = TitleAddMoneyKey;
                    break;
                case TypeDialog.InSocial:
                    body = InSocial;
                    title = TitleAddMoneyKey;
                    break;
            }

            // Both keys stay null only for a value outside the listed types, and then the previous
            // texts are left as they were.
            if(body != null)
            {
                // The localized body text takes countMoney as {0}, for example the hints bought in
                // StoreDialog.
                BodyText.text = string.Format(_localized.GetLanguageText(body), countMoney);
            }

            if(title != null)
            {
                TitleText.text = _localized.GetLanguageText(title);
            }
        }

        public void Okey()
        {
            // Clearing ActivitySoundClose before Close leaves BOk as the only sound this button
            // plays.
            ActivitySoundClose = false;
            SoundsController.Play (Models.Sounds.SoundType.BOk);
            Close();
        }
    }
}
