using System;
using Device;
using MainApplication.Models.Singletons;

namespace MainApplication.Models
{
    /// <summary>
    /// Local notifications on the device, one per slot id.
    /// </summary>
    public class NotificationUtil : Singleton<NotificationUtil>
    {
        public void CleanNotification(int id)
        {
            Notifications.Cancel(id);
        }

        public void NotificationMessage(int id, string extra, string title, string message, float delaySeconds)
        {
            Notifications.Schedule(id, title, message, TimeSpan.FromSeconds(delaySeconds));
        }
    }
}
