// Stand-in for the device's local notifications plug-in: records and prints what is scheduled or cancelled.
using System;
using System.Collections.Generic;

namespace Device
{
    public static class Notifications
    {
        public class Entry
        {
            public int Id;
            public string Title;
            public string Text;
            public TimeSpan Delay;
        }

        public static readonly List<Entry> Scheduled = new List<Entry>();

        public static void Cancel(int id)
        {
            Scheduled.RemoveAll(e => e.Id == id);
            UnityEngine.Runtime.Log("[notifications] cancel " + id);
        }

        public static void Schedule(int id, string title, string text, TimeSpan delay)
        {
            Scheduled.Add(new Entry { Id = id, Title = title, Text = text, Delay = delay });
            UnityEngine.Runtime.Log("[notifications] schedule " + id + " in " + delay + ": " + title + ": " + text);
        }
    }
}
