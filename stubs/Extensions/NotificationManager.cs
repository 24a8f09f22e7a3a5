// Stand-in for Assets.SimpleAndroidNotifications (a device service): the notifications that
// would be scheduled on the device are kept, pending, by id.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon { Bell }

    public class NotificationParams
    {
        public int Id;
        public TimeSpan Delay;
        public string Title;
        public string Message;
        public string Ticker;
        public bool Sound;
        public bool Vibrate;
        public bool Light;
        public NotificationIcon SmallIcon;
        public Color SmallIconColor;
        public string LargeIcon;
        /// <summary>Stand-in: when it is due, set as it is sent.</summary>
        public DateTime DueTime;
    }

    public static class NotificationManager
    {
        /// <summary>Stand-in: the pending notifications by id.</summary>
        public static readonly Dictionary<int, NotificationParams> Pending = new Dictionary<int, NotificationParams>();

        public static void SendCustom(NotificationParams notificationParams)
        {
            notificationParams.DueTime = DateTime.Now + notificationParams.Delay;
            Pending[notificationParams.Id] = notificationParams;
        }

        public static void Cancel(int id) => Pending.Remove(id);
    }
}
