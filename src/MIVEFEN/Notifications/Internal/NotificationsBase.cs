/*
 * Generic MonoBehaviour base for notification components; the constraint T : NotificationsBase<T>
 * ties each subclass to itself. Each instance picks a platform setter during field initialisation:
 * Android, iPhone, the three WSA player variants, or a null setter for every other platform,
 * editor included. A subclass calls InitInternal, which initialises the setter, lets the subclass
 * fill the channel list, then registers that list. The remaining protected methods delegate to the
 * chosen setter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MIVEFEN.Notifications.Internal
{
    public abstract class NotificationsBase<T> : MonoBehaviour where T : NotificationsBase<T>
    {
        private static string logTag = "[NotificationsBase] ";
        private INotificationSetter notifSetter = Application.platform == RuntimePlatform.Android ? new NotificationSetterAndroid()
            : Application.platform == RuntimePlatform.IPhonePlayer ? new NotificationSetterIos()
            : Application.platform == RuntimePlatform.WSAPlayerX86 || Application.platform == RuntimePlatform.WSAPlayerX64 || Application.platform == RuntimePlatform.WSAPlayerARM ? new NotificationSetterWp8()
            : new NotificationSetterNull();
        protected List<NotificationChannel> channels = new List<NotificationChannel>();

        protected NotificationsBase()
        {
        }

        protected void InitInternal(bool enableLogs)
        {
            this.notifSetter.Init(enableLogs);
            // The subclass must fill channels before the setter registers them; swapping these two
            // calls would register an empty or partial list.
            InitChannels();
            notifSetter.InitChannels(channels);
        }

        protected abstract void InitChannels();

        protected int GetCurrentStartNotifId()
        {
            return notifSetter.GetCurrentStartNotifId();
        }

        protected string GetCurrentStartNotifIdString()
        {
            return GetCurrentStartNotifId().ToString();
        }

        protected void SetNotification(Notification notification)
        {
            notifSetter.SetNotification(notification);
        }

        protected NotificationChannel GetChannel(string id)
        {
            // Returns the first channel whose Id matches, or null when none matches.
            return channels.Find(c => c.Id == id);
        }

        protected void Remove(int[] id)
        {
            notifSetter.Remove(id);
        }

        protected void RemoveAll(bool clearExisting = true)
        {
            notifSetter.RemoveAll(clearExisting);
        }

        protected void SetTileNotificationWP8(string id, DateTime dateTime)
        {
            notifSetter.SetTileNotificationWP8(id, dateTime);
        }

        protected string GetTag()
        {
            return "[" + gameObject.name + "] ";
        }
    }
}
