/*
 * Implements the social platform on the VK SDK. State is read from VKSdk, and Init takes the
 * application id from the scene's Settings component. Every call goes through Api, which parses
 * the reply and passes on only its "response" node, so each method reads that node's shape.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MainApplication.Models.Singletons;
using SimpleJSON;
using VK;

namespace MainApplication.Models.Social
{
    public class VkSocialPlatform : BaseSocialPlatform
    {
        public override SocialPlatform SocialPlatform => SocialPlatform.Vk;

        public override bool IsInitialized => VKSdk.IsInitialized;

        public override bool IsLoggedIn => VKSdk.IsLoggedIn;

        public override string UserId => VKSdk.UserId;

        public override string Token => VKSdk.AccessToken;

        public override void Init(Action onInitialized)
        {
            VKSdk.Init(UnitySingleton<Settings>.Instance.VkApplicationId, onInitialized);
        }

        /// <summary>
        /// VK has no app activation event.
        /// </summary>
        public override void ActivateApp()
        {
        }

        public override void LogIn(Action finish)
        {
            // The success flag is ignored, so finish runs either way, and callers must check
            // IsLoggedIn.
            VKSdk.Login(new[] {"friends"}, success => finish());
        }

        public override void GetFriendsUsingApp(Action<List<string>> result)
        {
            // The response is read as a plain array, where each child's Value is one friend id.
            Api("friends.getAppUsers", new Dictionary<string, string>(),
                response => result(response.Children.Select(id => id.Value).ToList()));
        }

        public override void GetFriendsToInvite(int count, int offset, Action<List<SocialUserInfo>> result)
        {
            // extended=1 makes the items user objects. Their first and last names are joined with
            // a space, so "Ann" and "Lee" give "Ann Lee". count and offset page the list.
            Api("apps.getFriendsList", new Dictionary<string, string>
                {
                    {"type", "invite"}, {"extended", "1"}, {"count", count.ToString()}, {"offset", offset.ToString()}
                },
                response => result(response["items"].Children
                    .Select(u => new SocialUserInfo(u["id"].Value, u["first_name"].Value + " " + u["last_name"].Value))
                    .ToList()));
        }

        public override void GetUserProfilePictureUrl(string userId, Action<string> result)
        {
            // The response is read as an array of users, and the URL comes from the photo_100
            // field of its first element.
            Api("users.get", new Dictionary<string, string> {{"user_ids", userId}, {"fields", "photo_100"}},
                response => result(response[0]["photo_100"].Value));
        }

        public override void Invite(string userId, Action<bool> result)
        {
            // Success is read as a non-empty response value, so an empty value gives false.
            Api("apps.sendRequest", new Dictionary<string, string>
                {
                    {"user_id", userId}, {"type", "invite"},
                    {"text", Singleton<Localized>.Instance.GetLanguageText("invite_message")}
                },
                response => result(response.Value.Length > 0));
        }

        private static void Api(string method, Dictionary<string, string> parameters, Action<JSONNode> response)
        {
            // Every callback gets the "response" field of the parsed JSON, never the whole reply.
            VKSdk.Api(method, parameters, json => response(JSON.Parse(json)["response"]));
        }
    }
}
