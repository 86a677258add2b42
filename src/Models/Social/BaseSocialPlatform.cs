using System;
using System.Collections.Generic;

namespace MainApplication.Models.Social
{
    /// <summary>
    /// The social network the player signs in with: friends, avatars and the token that the server
    /// requests take.
    /// </summary>
    public abstract class BaseSocialPlatform
    {
        public abstract SocialPlatform SocialPlatform { get; }
        public abstract bool IsInitialized { get; }
        public abstract bool IsLoggedIn { get; }
        public abstract string UserId { get; }
        public abstract string Token { get; }

        public abstract void Init(Action onInitialized);
        public abstract void ActivateApp();

        /// <summary>
        /// finish runs after a failed login too; IsLoggedIn tells which.
        /// </summary>
        public abstract void LogIn(Action finish);

        /// <summary>
        /// The ids of the friends who play.
        /// </summary>
        public abstract void GetFriendsUsingApp(Action<List<string>> result);

        /// <summary>
        /// One page of friends who do not play yet.
        /// </summary>
        public abstract void GetFriendsToInvite(int count, int offset, Action<List<SocialUserInfo>> result);

        public abstract void GetUserProfilePictureUrl(string userId, Action<string> result);

        /// <summary>
        /// Sends a friend an invitation to the game; result is false when it is cancelled or fails.
        /// </summary>
        public abstract void Invite(string userId, Action<bool> result);
    }
}
