// Stand-in for Unity's UnityEngine.Social (the platform's achievements and leaderboards, e.g. Google Play
// Games behind it): the local user signs in at once; reported progress and scores are printed as [achievements].
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        private class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                Runtime.Log("[achievements] authenticate");
                callback(true);
            }
        }

        public static ILocalUser localUser { get; } = new LocalUser();

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Runtime.Log("[achievements] progress " + achievementID + " " + progress);
            callback?.Invoke(localUser.authenticated);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Runtime.Log("[achievements] score " + board + " " + score);
            callback?.Invoke(localUser.authenticated);
        }
    }
}
