// Stand-in for a VK (VKontakte) sign-in SDK: a plain sign-in and the API methods the game calls, answered as
// VK's API would from the player and friends set on VKStandIn by the host or a test. Prints [vk].
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace VK
{
    public static class VKSdk
    {
        private static int _requests;

        public static bool IsInitialized { get; private set; }
        public static string UserId { get; private set; }
        public static string AccessToken { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken != null; }
        }

        public static void Init(string appId, Action onInitialized)
        {
            Runtime.Log("[vk] init " + appId);
            IsInitialized = true;
            onInitialized?.Invoke();
        }

        public static void Login(string[] scope, Action<bool> onResult)
        {
            bool success = VKStandIn.LoginSucceeds;
            Runtime.Log("[vk] login (" + string.Join(",", scope) + "): " + (success ? VKStandIn.UserId : "failed"));
            // The token is the user id: the game's server stand-in reads the id from it.
            if (success)
                UserId = AccessToken = VKStandIn.UserId;
            onResult?.Invoke(success);
        }

        /// <summary>
        /// Calls an API method; the reply is VK's JSON: {"response": ...} or {"error": {...}}.
        /// Answers friends.getAppUsers, apps.getFriendsList (type invite, count, offset),
        /// apps.sendRequest (to a friend) and users.get.
        /// </summary>
        public static void Api(string method, Dictionary<string, string> parameters, Action<string> onResponse)
        {
            Runtime.Log("[vk] " + method + " " + string.Join("&", parameters.Select(p => p.Key + "=" + p.Value)));
            List<VKStandIn.Friend> friends = VKStandIn.Friends;
            object response = null;
            if (IsLoggedIn && method == "friends.getAppUsers")
                response = friends.Where(f => f.Playing).Select(f => f.Id);
            else if (IsLoggedIn && method == "apps.getFriendsList")
            {
                var invite = friends.Where(f => !f.Playing).ToList();
                response = new
                {
                    count = invite.Count,
                    items = invite.Skip(int.Parse(parameters["offset"])).Take(int.Parse(parameters["count"]))
                        .Select(f => new {id = f.Id, first_name = f.FirstName, last_name = f.LastName})
                };
            }
            else if (IsLoggedIn && method == "apps.sendRequest" && friends.Exists(f => f.Id == parameters["user_id"]))
                response = ++_requests;
            else if (method == "users.get")
                response = parameters["user_ids"].Split(',').Select(id => new {id, photo_100 = VKStandIn.Photo(id)});

            onResponse?.Invoke(JsonSerializer.Serialize(response == null
                ? (object) new {error = new {error_code = 15, error_msg = "Access denied"}}
                : new {response}));
        }
    }

    /// <summary>
    /// For the host and tests (not part of the SDK): who signs in, whether login succeeds, and the
    /// player's friends.
    /// </summary>
    public static class VKStandIn
    {
        public class Friend
        {
            public string Id;
            public string FirstName;
            public string LastName;
            public bool Playing;
        }

        public static string UserId = "200001";
        public static bool LoginSucceeds = true;
        public static readonly List<Friend> Friends = new List<Friend>();

        /// <summary>
        /// A friend of the player; playing friends are app users, the others can be invited.
        /// </summary>
        public static void AddFriend(string id, string firstName, string lastName, bool playing)
        {
            Friends.Add(new Friend {Id = id, FirstName = firstName, LastName = lastName, Playing = playing});
        }

        public static string Photo(string id)
        {
            return "http://pictures.example/vk/" + id + ".png";
        }
    }
}
