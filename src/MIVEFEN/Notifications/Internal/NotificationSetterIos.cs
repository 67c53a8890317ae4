using System;
using System.Collections.Generic;
using UnityEngine;

namespace MIVEFEN.Notifications.Internal
{
    /// <summary>
    /// iOS implementation of the notification set
    /// </summary>
    public class NotificationSetterIos : INotificationSetter
    {
        //Not used
        public void Init(bool logsEnabled)
        {
        }

        public void InitChannels(List<NotificationChannel> channels)
        {
            //Not used
        }

        //Not used
        public int GetCurrentStartNotifId()
        {
            return -1;
        }

        //Not used 
        public string GetCurrentStartNotifIdString()
        {
            return string.Empty;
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
