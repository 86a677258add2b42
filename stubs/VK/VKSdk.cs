// Stand-in for a VK (VKontakte) sign-in SDK: a plain sign-in (always the user 200001) and the API methods the game calls,
// answered as VK's API would from the friends set in Friends by the host or a test. Prints [vk].
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace VK
{
    public static class VKSdk
    {
        public static bool IsInitialized { get; private set; }
        public static string UserId { get; private set; }
        public static string AccessToken { get; private set; }

        /// <summary>
        /// For the host and tests (not part of the SDK): the player's friends; playing friends use the app, the others
        /// can be invited.
        /// </summary>
        public static readonly List<(string Id, string Name, bool Playing)> Friends = new List<(string, string, bool)>();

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
            Runtime.Log("[vk] login (" + string.Join(",", scope) + "): 200001");
            // The token is the user id: the game's server stand-in reads the id from it.
            UserId = AccessToken = "200001";
            onResult?.Invoke(true);
        }

        /// <summary>
        /// Calls an API method; the reply is VK's JSON: {"response": ...} or {"error": {...}}.
        /// Answers friends.getAppUsers, apps.getFriendsList (count, offset), apps.sendRequest (to a friend) and users.get;
        /// the rest is an error.
        /// </summary>
        public static void Api(string method, Dictionary<string, string> parameters, Action<string> onResponse)
        {
            Runtime.Log("[vk] " + method + " " + string.Join("&", parameters.Select(p => p.Key + "=" + p.Value)));
            object response = null;
            var invitable = Friends.Where(f => !f.Playing).ToList();
            if (IsLoggedIn && method == "friends.getAppUsers")
                response = Friends.Where(f => f.Playing).Select(f => f.Id);
            else if (IsLoggedIn && method == "apps.getFriendsList")
                response = new
                {
                    count = invitable.Count,
                    items = invitable.Skip(int.Parse(parameters["offset"])).Take(int.Parse(parameters["count"]))
                        .Select(f => new {id = f.Id, first_name = f.Name.Split(' ', 2)[0], last_name = f.Name.Split(' ', 2).ElementAtOrDefault(1) ?? ""})
                };
            else if (IsLoggedIn && method == "apps.sendRequest" && Friends.Exists(f => f.Id == parameters["user_id"]))
                response = 1;
            else if (method == "users.get")
                response = parameters["user_ids"].Split(',').Select(id => new {id, photo_100 = "http://pictures.example/vk/" + id + ".png"});

            onResponse?.Invoke(JsonSerializer.Serialize(response == null
                ? (object) new {error = new {error_code = 15, error_msg = "Access denied"}}
                : new {response}));
        }
    }
}
