/*
 * Contract for the platform backend behind notifications. It is set up with a logging flag and
 * channels, and then schedules, removes or clears notifications given as Notification objects or
 * numeric ids.
 */
using System;
using System.Collections.Generic;

namespace MIVEFEN.Notifications.Internal
{
    /// <summary>
    /// Platform side of the notifications: one implementation per platform.
    /// </summary>
    public interface INotificationSetter
    {
        void Init(bool logsEnabled);

        int GetCurrentStartNotifId();

        string GetCurrentStartNotifIdString();

        void InitChannels(List<NotificationChannel> channels);

        void SetNotification(Notification notification);

        void Remove(int[] id);

        void RemoveAll(bool clearExisting = true);

        void SetTileNotificationWP8(string id, DateTime dateTime);
    }
}
