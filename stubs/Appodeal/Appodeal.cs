// Stand-in for the Appodeal ads plug-in (AppodealAds.Unity.Api / .Common): a plain ad stand-in. It prints what it is asked
// as "[ads] ...". Initialized ad types count as loaded; a rewarded video
// plays through at once (shown, finished, closed) unless a test sets TestCloseBeforeEnd.
using System.Collections.Generic;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Common
{
    public interface INonSkippableVideoAdListener { }

    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoShown();
        void onRewardedVideoFinished(int amount, string name);
        void onRewardedVideoClosed(bool finished);
    }
}

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int INTERSTITIAL = 1;
        public const int BANNER_BOTTOM = 2;
        public const int REWARDED_VIDEO = 4;
        public const int NON_SKIPPABLE_VIDEO = 8;

        /// <summary>Test switch: a rewarded video is closed before its end (no reward).</summary>
        public static bool TestCloseBeforeEnd;

        private static int _loaded;
        private static IRewardedVideoAdListener _rewardedListener;

        private static void Log(string text) => UnityEngine.Runtime.Log("[ads] " + text);

        private static string Name(int adTypes)
        {
            var names = new List<string>();
            if ((adTypes & INTERSTITIAL) != 0) names.Add("interstitial");
            if ((adTypes & BANNER_BOTTOM) != 0) names.Add("banner");
            if ((adTypes & REWARDED_VIDEO) != 0) names.Add("rewarded video");
            if ((adTypes & NON_SKIPPABLE_VIDEO) != 0) names.Add("non-skippable video");
            return string.Join(", ", names);
        }

        public static void disableLocationPermissionCheck() => Log("disable location permission check");
        public static void disableWriteExternalStoragePermissionCheck() => Log("disable write external storage permission check");
        public static void setTesting(bool test) => Log("testing " + test);
        public static void disableNetwork(string network) => Log("disable network " + network);

        public static void initialize(string appKey, int adTypes)
        {
            _loaded |= adTypes;
            Log("initialize " + Name(adTypes));
        }

        /// <summary>
        /// The listener is dropped here, so no non-skippable video callbacks fire; the real plug-in
        /// registers it.
        /// </summary>
        public static void setNonSkippableVideoCallbacks(INonSkippableVideoAdListener listener) { }
        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) => _rewardedListener = listener;

        /// <summary>
        /// Types passed to initialize count as loaded at once here; the real plug-in reports loaded
        /// only after fetching an ad.
        /// </summary>
        public static bool isLoaded(int adTypes) => (_loaded & adTypes) != 0;

        public static bool show(int adTypes)
        {
            if (!isLoaded(adTypes)) return false;
            Log("show " + Name(adTypes));
            // The callbacks run inside show, before it returns; the real plug-in sends them later,
            // when the ad plays and closes.
            if (adTypes == REWARDED_VIDEO && _rewardedListener != null)
            {
                _rewardedListener.onRewardedVideoShown();
                if (!TestCloseBeforeEnd) _rewardedListener.onRewardedVideoFinished(1, "reward");
                _rewardedListener.onRewardedVideoClosed(!TestCloseBeforeEnd);
            }
            return true;
        }

        public static void hide(int adTypes) => Log("hide " + Name(adTypes));
    }
}
