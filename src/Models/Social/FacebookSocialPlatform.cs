/*
 * Implements the social platform on the Facebook SDK. The properties read FB and the current
 * access token, so UserId and Token apply after a successful login. Every friend and picture query
 * goes through Graph, which calls the Graph API and hands its callback the "data" node of the
 * parsed reply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using MainApplication.Models.Singletons;
using SimpleJSON;

namespace MainApplication.Models.Social
{
    public class FacebookSocialPlatform : BaseSocialPlatform
    {
        public override SocialPlatform SocialPlatform => SocialPlatform.Facebook;

        public override bool IsInitialized => FB.IsInitialized;

        public override bool IsLoggedIn => FB.IsLoggedIn;

        public override string UserId => AccessToken.CurrentAccessToken.UserId;

        public override string Token => AccessToken.CurrentAccessToken.TokenString;

        public override void Init(Action onInitialized)
        {
            FB.Init(() => onInitialized());
        }

        public override void ActivateApp()
        {
            FB.ActivateApp();
        }

        public override void LogIn(Action finish)
        {
            // The login result is ignored, so a cancelled or failed login still calls finish. The
            // permissions asked for are the public profile and the friends list.
            FB.LogInWithReadPermissions(new List<string> {"public_profile", "user_friends"}, result => finish());
        }

        public override void GetFriendsUsingApp(Action<List<string>> result)
        {
            // The Graph API lists only the friends who use the app here.
            Graph("/me/friends?fields=id", data => result(data.Children.Select(f => f["id"].Value).ToList()));
        }

        public override void GetFriendsToInvite(int count, int offset, Action<List<SocialUserInfo>> result)
        {
            // count and offset page through the list. For example, count 20 with offset 40 asks
            // for the third page of 20.
            Graph(string.Format("/me/invitable_friends?fields=id,name&limit={0}&offset={1}", count, offset),
                data => result(data.Children.Select(f => new SocialUserInfo(f["id"].Value, f["name"].Value)).ToList()));
        }

        public override void GetUserProfilePictureUrl(string userId, Action<string> result)
        {
            // With redirect=false the reply is JSON rather than the image, and its data node
            // carries the picture's url.
            Graph("/" + userId + "/picture?type=square&redirect=false", data => result(data["url"].Value));
        }

        public override void Invite(string userId, Action<bool> result)
        {
            // Success means there is no error text and the request was not cancelled. The message
            // is the localized invite_message text.
            FB.AppRequest(Singleton<Localized>.Instance.GetLanguageText("invite_message"), new[] {userId},
                callback: request => result(string.IsNullOrEmpty(request.Error) && !request.Cancelled));
        }

        /// <summary>
        /// Passes on the "data" of the reply; an error gives an empty node.
        /// </summary>
        private static void Graph(string query, Action<JSONNode> data)
        {
            // On an error the callback gets an empty JSONArray, so the friend list queries yield
            // empty lists.
            FB.API(query, HttpMethod.GET,
                result => data(string.IsNullOrEmpty(result.Error) ? JSON.Parse(result.RawResult)["data"] : new JSONArray()));
        }
    }
}
