/*
 * Forwards gameplay, store and social telemetry to both Firebase Analytics and GameAnalytics from
 * one singleton. Callers pass enum values, and each method turns them into wire strings by using
 * the enum's numeric value as an index into a parallel string list. Most tracking methods then
 * send the same event to both back ends, with GameAnalytics receiving parameters folded into a
 * colon-separated design-event id. The social setters first ask the social platform factory which
 * network is active and then pick a network-specific user property key. Purchases and hint-balance
 * changes go to GameAnalytics business and resource events.
 */
using System;
using System.Collections.Generic;
using Firebase.Analytics;
using GameAnalyticsSDK;
using MainApplication.Models.Social;
using MainApplication.Models.Singletons;
using UnityEngine.Purchasing;
using SimpleJSON;

namespace MainApplication.Models
{
    public class Analytics : Singleton<Analytics>
    {
        /// <summary>
        /// Event names sent to both back ends, indexed by the integer value of EventNames, so the
        /// order here must match that enum entry for entry; adding a member in one place only
        /// shifts every later name or throws ArgumentOutOfRangeException.
        /// </summary>
        private readonly List<string> _keys = new List<string>
        {
            "click_hint",
            "click_hint_without_hints",
            "complete_level",
            "Facebook_invite",
            "Facebook_invite_cancel",
            "game_screen",
            "main_menu_screen",
            "noads_helper_click",
            "select_pack_screen",
            "settings_change_language",
            "settings_sound_mute",
            "skip_level_bought_click",
            "skip_level_bought_complete",
            "skip_level_bought_start",
            "social_login_Facebook",
            "social_login_Vk",
            "store_finish_buy_product",
            "store_open",
            "store_show_rewarded_video",
            "store_start_buy_product",
            "store_start_buy_sale_product",
            "Vk_invite",
            "Vk_invite_cancel",
            "map_screen",
            "paparazzi_screen",
            "double_final_dialog_share",
            "final_dialog_share",
            "final_dialog_rewarded_video",
            "daily_bonus_complete",
            "extra_words_completed_click",
            "extra_words_incompleted_click",
            "extra_words_info_click",
            "click_shuffle",
            "starter_pack_shown",
            "starter_pack_buy_start",
            "starter_pack_buy_complete",
            "settings_music_mute",
            "fb_friends_using_app"
        };
        
        /// <summary>
        /// Parameter names indexed by the integer value of Param, so the two must stay in the same
        /// order.
        /// </summary>
        private readonly List<string> _parametrs = new List<string>
        {
            "level_id",
            "language",
            "bonus_number",
            "product_id"
        };

        /// <summary>
        /// GameAnalytics resource item types indexed by the integer value of ResouceItemTypes, in
        /// the same order as that enum.
        /// </summary>
        private readonly List<string> _resourceItemTypes = new List<string>
        {
            "purchase_sale",
            "video_store",
            "share",
            "tip",
            "video_final",
            "purchase",
            "hint"
        };
        
        
        /// <summary>
        /// Each member's position selects its string in _keys; for example, StoreOpen is the
        /// eighteenth member and maps to "store_open".
        /// </summary>
        public enum EventNames
        {
            ClickHint,
            ClickHintWithoutHints,
            CompleteLevel,
            FacebookInvite,
            FacebookInviteCancel,
            GameScreen,
            MainMenuScreen,
            NoadsHelperClick,
            SelectPackScreen,
            SettingsChangeLangeage,
            SettingsSoundMute,
            SkipLevelBoughtClick,
            SkipLevelBoughtComplete,
            SkipLevelBoughtStart,
            SocialLoginFacebook,
            SocialLoginVk,
            StoreFinishBuyProduct,
            StoreOpen,
            StoreShowRewardedVideo,
            StoreStartBuyProduct,
            StoreStartBuySaleProduct,
            VkInvite,
            VkInviteCancel,
            MapScreen,
            PaparazziScreen,
            DoubleFinalDialogShare,
            FinalDialogShare,
            FinalDialogRewardedVideo,
            DailyBonusComplete,
            ExtraWordsCompletedClick,
            ExtraWordsIncompletedClick,
            ExtraWordsInfoClick,
            ClickShuffle,
            StarterPackShown,
            StarterPackBuyStart,
            StarterPackBuyComplete,
            SettingsMusicMute,
            FbFriendsUsingApp
        };

        public enum Param
        {
            LevelId,
            Language,
            BonusNumber,
            ProductId
        };

        public enum ResouceItemTypes
        {
            PurchaseSale,
            VideoStore,
            Share,
            Tip,
            VideoFinal,
            Purchase,
            Hint
        };

        /// <summary>
        /// The private constructor leaves creation to the Singleton base class.
        /// </summary>
        private Analytics()
        {
        }
        
        /// <summary>
        /// Reports a purchase to GameAnalytics using the Google Play receipt data, then marks the
        /// player as a purchaser even if reading the receipt failed.
        /// </summary>
        public void TrackIAP(Product purchasedProduct, string purchasePlace)
        {
            try
            {
                // The receipt is JSON whose "Payload" field is itself a JSON string; the inner
                // object holds the "json" and "signature" values that the Google Play business
                // event takes.
                var node = JSON.Parse(purchasedProduct.receipt);
                var payload = node["Payload"].Value;
                var innerNode = JSON.Parse(payload);
                var json = innerNode["json"].Value;
                var signature = innerNode["signature"].Value;
                // The amount is sent in minor units: a localized price of 1.99 becomes 199, and
                // the int cast drops any fraction left after multiplying by 100.
                GameAnalytics.NewBusinessEventGooglePlay(purchasedProduct.metadata.isoCurrencyCode, 
                    (int)(purchasedProduct.metadata.localizedPrice * 100), 
                    "hintsPack",
                    purchasedProduct.definition.id, 
                    purchasePlace,
                    json,
                    signature);
            }
            catch (Exception){}

            // This runs after the try block, so any exception from parsing or sending is
            // swallowed, and the dimension is still set.
            GameAnalytics.SetCustomDimension01("purchaser");
        }
        
            
        /// <summary>
        /// Sends the bare event name, with no parameters, to both services.
        /// </summary>
        public void TrackEvent(EventNames eventName)
        {
            var key = _keys[(int)eventName];

            FirebaseAnalytics.LogEvent(key);
            
            GameAnalytics.NewDesignEvent(key);
        }

        public void TrackEvent(EventNames eventName, Param parameterName, int parameterValue)
        {
            var key = _keys[(int)eventName];
            var parameter = _parametrs[(int)parameterName];
            
            FirebaseAnalytics.LogEvent(key, parameter, parameterValue);
            
            // GameAnalytics gets one flattened id, so level_id 5 on complete_level is sent as
            // "complete_level:level_id:5".
            GameAnalytics.NewDesignEvent(string.Format("{0}:{1}:{2}", key, parameter, parameterValue));
        }

        /// <summary>
        /// Matches the int overload, except that the value is sent to Firebase as a string
        /// parameter.
        /// </summary>
        public void TrackEvent(EventNames eventName, Param parameterName, string parameterValue)
        {
            var key = _keys[(int)eventName];
            var parameter = _parametrs[(int)parameterName];

            FirebaseAnalytics.LogEvent(key, parameter, parameterValue);
            
            GameAnalytics.NewDesignEvent(string.Format("{0}:{1}:{2}", key, parameter, parameterValue));
        }

        /// <summary>
        /// Records the user's id on the active social network; on any platform other than Facebook
        /// or Vk, nothing is recorded.
        /// </summary>
        public void SetSocialId(string socialId)
        {
            string propertyKey;
            
            switch (Singleton<SocialPlatformFactory>.Instance.CurrentSocialPlatfom().SocialPlatform)
            {
                case SocialPlatform.Facebook:
                    propertyKey = "facebook_user_id";
                    // Only Facebook ids are also passed to GameAnalytics; Vk ids go to Firebase
                    // alone.
                    GameAnalytics.SetFacebookId(socialId);
                    break;
                case SocialPlatform.Vk:
                    propertyKey = "vk_user_id";
                    break;
                default:
                    return;
            }

            FirebaseAnalytics.SetUserProperty(propertyKey, socialId);
        }

        /// <summary>
        /// Stores the friend count as a string user property under a key chosen by the active
        /// network, and skips platforms other than Facebook and Vk.
        /// </summary>
        public void SetFriendsUsingApp(int count)
        {
            string propertyKey;

            switch (Singleton<SocialPlatformFactory>.Instance.CurrentSocialPlatfom().SocialPlatform)
            {
                case SocialPlatform.Facebook:
                    propertyKey = "facebook_fb_friends_using_app";
                    break;
                case SocialPlatform.Vk:
                    propertyKey = "vk_fb_friends_using_app";
                    break;
                default:
                    return;
            }

            FirebaseAnalytics.SetUserProperty(propertyKey, count.ToString());
        }

        /// <summary>
        /// Logs a completed level to Firebase with level, locale and play-time parameters, and
        /// reuses the complete_level event name.
        /// </summary>
        public void TrackPlayingLevelTime(string levelId, int playingLevelTime)
        {
            var parameters = new[]
            {
                new Parameter(FirebaseAnalytics.ParameterLevel, levelId),
                new Parameter("locale", Prefs.Instance.CurrentLanguage.ToString()),
                new Parameter("playing_time", playingLevelTime)
            };
            
            FirebaseAnalytics.LogEvent(_keys[(int)EventNames.CompleteLevel], parameters);
            
            // GameAnalytics gets the same data joined by colons, in the order event name, level
            // id, current language and time, for example "complete_level:5:<language>:30".
            GameAnalytics.NewDesignEvent(string.Format("{0}:{1}:{2}:{3}", 
                _keys[(int)EventNames.CompleteLevel], levelId, Prefs.Instance.CurrentLanguage, playingLevelTime));
        }

        /// <summary>
        /// Records a change in the "coins" resource: addHints true is a Source (gain), and false is
        /// a Sink (spend); the item type string comes from _resourceItemTypes by enum position.
        /// </summary>
        public void TrackHintsAmountChanges(bool addHints, int amount, ResouceItemTypes resouceItemTypes, string itemId)
        {
            GameAnalytics.NewResourceEvent(addHints
                ? GAResourceFlowType.Source
                : GAResourceFlowType.Sink, "coins", amount, _resourceItemTypes[(int)resouceItemTypes],
                itemId);
        }
    }
}
