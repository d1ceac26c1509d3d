// Stand-in for the Simple Android Notifications plugin (Assets.SimpleAndroidNotifications); no device notifications here.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon { Bell, Clock, Event, Heart, Message, Star }

    public class ScheduledNotification
    {
        public int id;
        public DateTime due;
        public string title;
        public string message;
        public Color smallIconColor;
        public NotificationIcon icon;
    }

    public static class NotificationManager
    {
        static readonly List<ScheduledNotification> scheduled = new List<ScheduledNotification>();
        static int lastId;

        /// <summary>For tests: the notifications scheduled since the last CancelAll.</summary>
        public static IReadOnlyList<ScheduledNotification> Scheduled => scheduled;

        public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon = NotificationIcon.Bell)
        {
            var n = new ScheduledNotification { id = ++lastId, due = DateTime.Now + delay, title = title, message = message, smallIconColor = smallIconColor, icon = smallIcon };
            scheduled.Add(n);
            Console.WriteLine("[Notifications] #" + n.id + " \"" + title + "\" (" + message + ", " + smallIcon + ") in " + delay + ", at " + n.due);
            return n.id;
        }

        public static void CancelAll()
        {
            Console.WriteLine("[Notifications] all cancelled (" + scheduled.Count + " scheduled)");
            scheduled.Clear();
        }
    }
}
