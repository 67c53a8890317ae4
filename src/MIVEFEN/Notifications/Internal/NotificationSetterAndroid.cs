/*
 * Android implementation of the notification-setter contract. It forwards each call to the static
 * NotificationsAndroid bridge, except SetTileNotificationWP8, which does nothing. It holds no
 * state of its own, so each method behaves exactly as the bridge does for the same arguments.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MIVEFEN.Notifications.Internal
{
    /// <summary>
    /// Android implementation of the notification set
    /// </summary>
    public class NotificationSetterAndroid : INotificationSetter
    {
        /// <inheritdoc/>
        public void Init(bool logsEnabled)
        {
            
            NotificationsAndroid.Init(logsEnabled);
        }

        /// <inheritdoc/>
        public int GetCurrentStartNotifId()
        {
            return NotificationsAndroid.GetCurrNum();
        }

        /// <inheritdoc/>
        public string GetCurrentStartNotifIdString()
        {
            // Formats the integer from the bridge's current-number query, so the plugin is queried
            // once and no separate string call is made.
            return GetCurrentStartNotifId().ToString();
        }

        /// <inheritdoc/>
        public void InitChannels(List<NotificationChannel> channels)
        {
            // Makes one bridge call per channel, in list order; an empty list makes no calls.
            foreach (var channel in channels)
            {
                NotificationsAndroid.CreateChannel(channel);
            }
        }

        /// <inheritdoc/>
        public void Remove(int[] id)
        {
            NotificationsAndroid.Remove(id);
        }

        /// <inheritdoc/>
        public void RemoveAll(bool clearExisting = true)
        {
            NotificationsAndroid.RemoveAll(clearExisting);
        }

        /// <inheritdoc/>
        public void SetTileNotificationWP8(string id, DateTime dateTime)
        {
            //Not used
        }

        /// <inheritdoc/>
        public void SetNotification(Notification notification)
        {
            NotificationsAndroid.SetNotification(notification);
        }
    }
}
