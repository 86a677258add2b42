/*
 * Offers a rewarded video, with body text built from the store's HintShowVideo reward. SetDialog
 * stores both callbacks and makes finish run on close. ShowVideo unsubscribes finish first, so
 * choosing the video closes the dialog and runs only showVideo.
 */
using UnityEngine;
using MainApplication.Models.Singletons;
using Sirenix.OdinInspector;
using TMPro;
using Models = MainApplication.Models;
using System;

namespace MainApplication.Views.Dialogs
{
    public class VideoAdvertisingDialog : Dialog
    {
        [Required]
        public TextMeshProUGUI BodyText;

        private System.Action _showVideo;
        private System.Action _finish;

        public void SetDialog(System.Action showVideo, System.Action finish)
        {
            _showVideo = showVideo;
            _finish = finish;
            EventCloseFinish += _finish;
            BodyText.text = string.Format(Singleton<Models.Localized>.Instance.GetLanguageText("video_advertising_body"), UnitySingleton<Models.Store>.Instance.HintShowVideo);
        }

        public void ShowVideo()
        {
            Singleton<Models.Analytics>.Instance.TrackEvent(Models.Analytics.EventNames.StoreShowRewardedVideo);
            UnitySingleton<Controllers.SoundsController>.Instance.Play(Models.Sounds.SoundType.Ads);
            EventCloseFinish -= _finish;
            Close();
            // The video callback runs right after Close starts, without waiting for the close to
            // finish.
            _showVideo?.Invoke();
        }
    }
}
