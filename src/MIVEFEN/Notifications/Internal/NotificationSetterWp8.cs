using System;
using System.Collections.Generic;
using UnityEngine;

 namespace MIVEFEN.Notifications.Internal
{
    /// <summary>
    /// Windows 8+ implementation of the notification interface
    /// </summary>
    public class NotificationSetterWp8 : INotificationSetter
    {
        //Not used
        public void Init(bool logsEnabled)
        {
        }

        //Not used
        public void InitChannels(List<NotificationChannel> channels)
        {
        }

        //Not used
        public int GetCurrentStartNotifId()
        {
            return 0;
        }

        //Not used
        public string GetCurrentStartNotifIdString()
        {
            return "0";
        }

        //Not used
        public void Remove(int[] id)
        {
        }

        //Not used
        public void RemoveAll(bool clearExisting = true)
        {
        }

        //Not used
        public void SetTileNotificationWP8(string id, DateTime dateTime)
        {
        }

        //Not used
        public void SetNotification(Notification notification)
        {
        }
    }
}
