/*
 * Static bridge from C# to a Java notification plugin class reached through AndroidJavaClass. It
 * reads the plugin's current number, schedules notifications by constructing a Java notification
 * object, and clears one, several or all notifications. Fire times are sent as milliseconds
 * measured from a base that the static constructor computes once. Init and CreateChannel accept
 * their arguments but make no plugin calls.
 */
using System;
using UnityEngine;
using MIVEFEN.Common;
using MIVEFEN.Notifications.Internal;

namespace MIVEFEN.Notifications.Internal
{
    public class NotificationsAndroid
    {
        private const string NotifPluginClassPath = Common.ProjectPackageName+".notifications.NotifPlugin";
        private const string NotifDataClassPath = Common.ProjectPackageName+".notifications.MyNotification";
        private const string ChannelNotifDataClassPath = Common.ProjectPackageName+".notifications.NotifChannel";
        
        private static AndroidJavaClass pluginClass = new AndroidJavaClass(NotifPluginClassPath);
        private static DateTime startTime;
        
        static NotificationsAndroid ()
        {
            var dateTimeStart = new DateTime(1970,1,1);
            // The base is the Unix epoch shifted by the local UTC offset at type load. At UTC+2 it
            // is the epoch plus two hours, so a local DateTime minus this base gives milliseconds
            // since the epoch in UTC.
            startTime = dateTimeStart.AddHours((DateTime.Now-DateTime.UtcNow).TotalHours);
        }

        public static void Init(bool logsEnabled)
        {
        }
        
        public static int GetCurrNum()
        {
            return pluginClass.CallStatic<int>("_getCurrNum");
        }

        public static void SetNotification(Notification notif)
        {
            // The Java constructor receives the id, title, content, the fire time converted by
            // GetMillisFromDate, and the repeat interval in that order, so the order must match
            // the Java class's constructor.
            pluginClass.CallStatic("_setNotification", new AndroidJavaObject(NotifDataClassPath, notif.Id, notif.Title, notif.Content, GetMillisFromDate(notif.TimeToFire), notif.MillisToRepeat));
        }

        public static void CreateChannel(NotificationChannel channel)
        {
        }

        public static void Remove(int id)
        {
			pluginClass.CallStatic("_clear",id,true);
        }

		public static void RemoveAll(bool clearExisting = true)
        {
			pluginClass.CallStatic("_clearAll",clearExisting);
        }

        public static void Remove(int[] ids)
        {
            // Clears each id with its own plugin call; an empty array makes no calls.
            for(int i =0;i < ids.Length;i++)
			    pluginClass.CallStatic("_clear",ids[i],true);
		}

		private static long GetMillisFromDate(DateTime date)
        {
            // The cast to long drops any fractional milliseconds.
            return (long) (date-startTime).TotalMilliseconds;
		}
    }
}
