/*
 * Shows a loading screen while the "Word Pizza" scene loads in the background, and schedules four
 * reminder notifications. Start sets the localized title, starts the LoadScene coroutine, then
 * calls NotificationStart. The coroutine reads the load progress each frame and sends a percentage
 * and a fill amount to LoadView. It lets the scene activate only once the shown value reaches 100.
 */
using System.Collections;
using MainApplication.Models;
using MainApplication.Models.Singletons;
using MainApplication.Views;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MainApplication.Controllers
{
    public class LoadController : MonoBehaviour
    {
        [SceneObjectsOnly, Required]
        public LoadView LoadView;

        void Start()
        {
            var localized = Singleton<Localized>.Instance;
            LoadView.SetTitle(localized.GetLanguageText("loading"));
            StartCoroutine(LoadScene());
            NotificationStart();
        }
        public void NotificationStart()
        {
            var notificationUtil = Singleton<NotificationUtil>.Instance;
            var contents = Singleton<Localized>.Instance.GetLanguageText("notification_content").Split(';');
            var title = Singleton<Localized>.Instance.GetLanguageText("notification_title");
            var now = System.DateTime.Now;
            // Each delay is the seconds from now to now plus N days, about 86400 for one day; the
            // second clock read comes a little later, so the value is slightly above that.
            SetNotification(notificationUtil, title, contents, (float)(System.DateTime.Now.AddDays(1) - now).TotalSeconds, 0);
            SetNotification(notificationUtil, title, contents, (float)(System.DateTime.Now.AddDays(2) - now).TotalSeconds, 1);
            SetNotification(notificationUtil, title, contents, (float)(System.DateTime.Now.AddDays(7) - now).TotalSeconds, 2);
            SetNotification(notificationUtil, title, contents, (float)(System.DateTime.Now.AddDays(31) - now).TotalSeconds, 3);
        }

        public void SetNotification(NotificationUtil notification, string title, string[] contents, float time, int number)
        {
            notification.CleanNotification(number);
            // Random.Range with int bounds excludes the upper bound, so the index runs from 0 to
            // Length - 1; Split always returns at least one element.
            notification.NotificationMessage(number, string.Empty, title, contents[UnityEngine.Random.Range(0, contents.Length)], time);
        }

        IEnumerator LoadScene()
        {
            var loading = SceneManager.LoadSceneAsync("Word Pizza");
            // While activation is held back, Unity stops progress at 0.9 and isDone stays false,
            // so the loop runs until activation is allowed below.
            loading.allowSceneActivation = false;
            int progress = 12;
            float progressAmout = 0.12f;
            while (!loading.isDone)
            {
                var reportedProgress = 12 + (int)(loading.progress * 100);
                var reportedProgressAmout = 0.12f + loading.progress;
                // At the 0.9 hold point the report is 12 + 90 = 102, clamped to 100 and 1f;
                // without the 12 offset it would stop at 90 and activation would never be allowed.
                if (reportedProgress > 100)
                {
                    reportedProgress = 100;
                    reportedProgressAmout = 1f;
                }
                // The shown values only move forward, never back.
                if (reportedProgress > progress)
                {
                    progress = reportedProgress;
                    progressAmout = reportedProgressAmout;
                }
                LoadView.SetProgressAmout(progressAmout);
                LoadView.SetProgressText(string.Format("{0}%", progress));
                if (reportedProgress == 100)
                    loading.allowSceneActivation = true;
                yield return null;
            }
        }
    }
}
