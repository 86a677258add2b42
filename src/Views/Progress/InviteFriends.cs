/*
 * Shows the invite reward text and opens the invite dialog. The first successful invite, while
 * Prefs still marks the reward as unpaid, adds CountMoney hints. It then clears that mark, logs
 * the gain, shows a notice and has the progress screen refresh its invite display.
 */
using MainApplication.Controllers;
using MainApplication.Models;
using MainApplication.Models.Singletons;
using MainApplication.Views.Dialogs;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MainApplication.Views.Progress
{
    /// <summary>
    /// The invite-friends part of a town: while the reward is on this town, its button opens the
    /// invite dialog, and the first invite sent earns CountMoney hints once.
    /// </summary>
    public class InviteFriends : MonoBehaviour
    {
        [Required] public Button ReturnCurrentButton;
        [Required] public TextMeshProUGUI Text;
        public int CountMoney = 50;

        public bool Enable { get; set; }

        public void UpdateText()
        {
            // CountMoney fills the {0} slot of the localized reward template.
            Text.text = string.Format(Singleton<Localized>.Instance.GetLanguageText("invite_friends_reward"), CountMoney);
        }

        public void InviteOnClick()
        {
            var dialogController = UnitySingleton<DialogController>.Instance;
            dialogController.ShowInviteFriendsDialog(success =>
            {
                var prefs = Singleton<Prefs>.Instance;
                // A cancel or an already-paid reward stops here, so later successful invites add
                // nothing.
                if (!success || !prefs.GiveMoneyAddFriends)
                    return;
                // The flag is cleared before anything else, so any later success in this session
                // returns early.
                prefs.GiveMoneyAddFriends = false;
                prefs.Hints += CountMoney;
                Singleton<Analytics>.Instance.TrackHintsAmountChanges(true, CountMoney, Analytics.ResouceItemTypes.Tip,
                    "InviteFriends");
                dialogController.ShowUniversalDialog(UniversalDialog.TypeDialog.InviteFriends, CountMoney);
                UnitySingleton<ProgressController>.Instance.ShowInviteFriends();
            });
        }
    }
}
