// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK): a plain analytics stand-in that prints each call as
// "[gameanalytics] ...".

namespace GameAnalyticsSDK
{
    public enum GAResourceFlowType { Source, Sink }

    public static class GameAnalytics
    {
        private static void Record(string text) => UnityEngine.Runtime.Log("[gameanalytics] " + text);

        /// <summary>
        /// The receipt and signature are dropped here, whereas the real SDK sends them on for
        /// validation.
        /// </summary>
        public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature) =>
            Record($"business {currency} {amount} {itemType} {itemId} {cartType}");

        public static void SetCustomDimension01(string customDimension) => Record("dimension01 " + customDimension);

        public static void NewDesignEvent(string eventName) => Record("design " + eventName);

        public static void SetFacebookId(string facebookId) => Record("facebook id " + facebookId);

        public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId) =>
            Record($"resource {flowType} {currency} {amount} {itemType} {itemId}");
    }
}
