/*
 * One pooled row for inviting a friend. Set binds the platform, the user and the result callback
 * and shows the name. A tap disables the button, asks the platform to send the invite, logs a
 * success or cancel event for that platform, and passes the outcome to the callback.
 */
using System;
using MainApplication.Models;
using MainApplication.Models.Singletons;
using MainApplication.Models.Social;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MainApplication.Views
{
    /// <summary>
    /// A pooled row of the invite dialog: a friend who does not play yet and an invite button.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class InviteFriend : MonoBehaviour
    {
        [Required] public TextMeshProUGUI NameText;
        [Required] public Button InviteButton;

        private BaseSocialPlatform _platform;
        private SocialUserInfo _user;
        private Action<bool> _result;

        public RectTransform InviteFriendRectTransform => (RectTransform) transform;

        public void Set(BaseSocialPlatform platform, SocialUserInfo user, Action<bool> result)
        {
            _platform = platform;
            _user = user;
            _result = result;
            NameText.text = user.Name;
            // Re-enabled because a reused row may still be disabled from its last invite.
            InviteButton.enabled = true;
        }

        /// <summary>
        /// The row stays invitable after a cancel.
        /// </summary>
        public void InviteOnClick()
        {
            // The button stays disabled while the request is pending, so a second tap cannot send
            // another invite.
            InviteButton.enabled = false;
            _platform.Invite(_user.Id, success =>
            {
                // Every platform other than Facebook is logged with the Vk event names.
                var facebook = _platform.SocialPlatform == SocialPlatform.Facebook;
                Singleton<Analytics>.Instance.TrackEvent(success
                    ? facebook ? Analytics.EventNames.FacebookInvite : Analytics.EventNames.VkInvite
                    : facebook ? Analytics.EventNames.FacebookInviteCancel : Analytics.EventNames.VkInviteCancel);
                InviteButton.enabled = !success;
                _result(success);
            });
        }

        public void Clear()
        {
            // Only the name is cleared. The platform, user and callback remain until the next Set
            // overwrites them.
            NameText.text = string.Empty;
        }
    }
}
