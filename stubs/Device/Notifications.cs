// Stand-in for the device's local notifications plug-in: prints what is scheduled or cancelled.
using System;

namespace Device
{
    public static class Notifications
    {
        public static void Cancel(int id)
        {
            UnityEngine.Runtime.Log("[notifications] cancel " + id);
        }

        public static void Schedule(int id, string title, string text, TimeSpan delay)
        {
            UnityEngine.Runtime.Log("[notifications] schedule " + id + " in " + delay + ": " + title + ": " + text);
        }
    }
}
