// Stand-in for the Simple Android Notifications plugin (Assets.SimpleAndroidNotifications); no device notifications here.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon { Clock }

    public class ScheduledNotification
    {
        public DateTime due;
        public string title;
    }

    public static class NotificationManager
    {
        static readonly List<ScheduledNotification> scheduled = new List<ScheduledNotification>();
        static int lastId;

        /// <summary>For tests: the notifications scheduled since the last CancelAll.</summary>
        public static IReadOnlyList<ScheduledNotification> Scheduled => scheduled;

        /// <summary>
        /// smallIconColor is ignored, and nothing reaches the device, unlike the plugin: the
        /// notification is only recorded with its due time and title, then logged. Ids count up
        /// from 1 for the life of the process.
        /// </summary>
        public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon)
        {
            var n = new ScheduledNotification { due = DateTime.Now + delay, title = title };
            scheduled.Add(n);
            Console.WriteLine("[Notifications] #" + ++lastId + " \"" + title + "\" (" + message + ", " + smallIcon + ") in " + delay + ", at " + n.due);
            return lastId;
        }

        /// <summary>
        /// Only the recorded list is cleared; lastId keeps counting.
        /// </summary>
        public static void CancelAll()
        {
            Console.WriteLine("[Notifications] all cancelled (" + scheduled.Count + " scheduled)");
            scheduled.Clear();
        }
    }
}
