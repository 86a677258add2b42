// Stand-in for the Facebook SDK for Unity (Facebook.Unity): a plain sign-in and the Graph API calls the game
// makes, answered from the player and friends set on FacebookStandIn by the host or a test. Prints [facebook].
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET }

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult { }

    public interface IGraphResult : IResult { }

    public interface IAppRequestResult : IResult { }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string TokenString { get; internal set; }
        public string UserId { get; internal set; }
    }

    internal class Result : ILoginResult, IGraphResult, IAppRequestResult
    {
        public string Error { get; set; }
        public string RawResult { get; set; }
        public bool Cancelled { get; set; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static void Init(InitDelegate onInitComplete)
        {
            Runtime.Log("[facebook] init");
            IsInitialized = true;
            onInitComplete();
        }

        public static void ActivateApp()
        {
            Runtime.Log("[facebook] activate app");
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            Runtime.Log("[facebook] log in (" + string.Join(",", permissions ?? new string[0]) + "): " + FacebookStandIn.UserId);
            // The token is the user id: the game's server stand-in reads the id from it.
            AccessToken.CurrentAccessToken = new AccessToken {UserId = FacebookStandIn.UserId, TokenString = FacebookStandIn.UserId};
            callback?.Invoke(new Result());
        }

        /// <summary>
        /// The invitation reaches friends of the signed-in player; others fail.
        /// </summary>
        public static void AppRequest(string message, IEnumerable<string> to, FacebookDelegate<IAppRequestResult> callback)
        {
            List<string> ids = to.ToList();
            Runtime.Log("[facebook] app request to " + string.Join(",", ids) + ": " + message);
            bool sent = IsLoggedIn && ids.Count > 0 && ids.All(id => FacebookStandIn.Friends.Exists(f => f.Id == id));
            callback(sent
                ? new Result {RawResult = JsonSerializer.Serialize(new {request = "request" + ids.Count, to = ids})}
                : new Result {Error = "not sent"});
        }

        /// <summary>
        /// Answers /me/friends (friends who play), /me/invitable_friends (limit, offset) and /{id}/picture.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            Runtime.Log("[facebook] API " + method + " " + query);
            string[] parts = query.Split('?');
            Dictionary<string, string> parameters = (parts.Length > 1 ? parts[1] : "").Split('&', StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Split('=')).ToDictionary(p => p[0], p => p.Length > 1 ? p[1] : "");
            string path = parts[0].Trim('/');
            List<FacebookStandIn.Friend> friends = FacebookStandIn.Friends;
            object data = null;

            if (IsLoggedIn && path == "me/friends")
                data = friends.Where(f => f.Playing).Select(f => new {id = f.Id, name = f.Name});
            else if (IsLoggedIn && path == "me/invitable_friends")
                data = friends.Where(f => !f.Playing)
                    .Skip(parameters.TryGetValue("offset", out string offset) ? int.Parse(offset) : 0)
                    .Take(parameters.TryGetValue("limit", out string limit) ? int.Parse(limit) : 25)
                    .Select(f => new {id = f.Id, name = f.Name});
            else if (path.EndsWith("/picture"))
                data = new {url = FacebookStandIn.PictureUrl(path.Split('/')[0])};

            callback(data == null
                ? new Result {Error = "unsupported request"}
                : new Result {RawResult = JsonSerializer.Serialize(new {data})});
        }
    }

    /// <summary>
    /// For the host and tests (not part of the SDK): who signs in, and the player's friends.
    /// </summary>
    public static class FacebookStandIn
    {
        public class Friend
        {
            public string Id;
            public string Name;
            public bool Playing;
        }

        public static string UserId = "100001";
        public static readonly List<Friend> Friends = new List<Friend>();

        /// <summary>
        /// A friend of the player; playing friends are listed as using the app, the others as invitable.
        /// </summary>
        public static void AddFriend(string id, string name, bool playing)
        {
            Friends.Add(new Friend {Id = id, Name = name, Playing = playing});
        }

        public static string PictureUrl(string id)
        {
            return "http://pictures.example/facebook/" + (id == "me" ? UserId : id) + ".png";
        }
    }
}
