// Stand-in for the device's local notification plug-in: a scheduled notification is kept in the
// pending list and logged instead of being handed to the operating system.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LocalNotification
{
    public enum NotificationIcon
    {
        Star
    }

    public static class NotificationManager
    {
        public static readonly List<NotificationParams> pending = new List<NotificationParams>();

        public static void SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon)
        {
            var notification = new NotificationParams
            {
                Id = pending.Count + 1,
                Delay = delay,
                Title = title,
                Message = message,
                Ticker = message,
                SmallIcon = smallIcon,
                SmallIconColor = smallIconColor
            };
            pending.Add(notification);
            Debug.LogFormat("Notification in {0}: {1} - {2}", delay, title, message);
        }

        public static void CancelAll()
        {
            pending.Clear();
        }
    }
}
