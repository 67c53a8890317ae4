/*
 * Holds one notification's data for the platform setters: an id fixed at construction together
 * with its string form, a channel, and mutable scheduling and text fields. Id, IdString and
 * Channel have private setters, so only the constructor assigns them.
 */
using System;
using MIVEFEN.Notifications.Internal;
using UnityEngine;

namespace MIVEFEN.Notifications
{
    public class Notification
    {
        public Notification(int id, NotificationChannel channel)
        {
            this.id = id;
            // The string form is computed once from the id. Because neither value can change
            // afterwards, the two stay in step.
            this.idString = id.ToString();
            this.channel = channel;
        }

        public int Id
        {
            get
            {
                return this.id;
            }
            private set
            {
                this.id = value;
            }
        }

        public string IdString
        {
            get
            {
                return this.idString;
            }
            private set
            {
                this.idString = value;
            }
        }

        public DateTime TimeToFire
        {
            get
            {
                return this.timeToFire;
            }
            set
            {
                this.timeToFire = value;
            }
        }

        public long MillisToRepeat
        {
            get
            {
                return this.millisToRepeat;
            }
            set
            {
                this.millisToRepeat = value;
            }
        }

        public string Status
        {
            get
            {
                return this.status;
            }
            set
            {
                this.status = value;
            }
        }

        public string Title
        {
            get
            {
                return this.title;
            }
            set
            {
                this.title = value;
            }
        }

        public string Content
        {
            get
            {
                return this.content;
            }
            set
            {
                this.content = value;
            }
        }

        public string IconName
        {
            get
            {
                return this.iconName;
            }
            set
            {
                this.iconName = value;
            }
        }

        public bool ClearPreviousNotifications
        {
            get
            {
                return this.clearPreviousNotifications;
            }
            set
            {
                this.clearPreviousNotifications = value;
            }
        }

        public NotificationChannel Channel
        {
            get
            {
                return this.channel;
            }
            private set
            {
                this.channel = value;
            }
        }

        private int id;

        private string idString;

        /// <summary>
        /// Until it is assigned, this holds default(DateTime), which is DateTime.MinValue.
        /// </summary>
        private DateTime timeToFire;

        /// <summary>
        /// Stays 0 unless it is set.
        /// </summary>
        private long millisToRepeat;

        private string status;

        private string title;

        private string content;

        private string iconName;

        private NotificationChannel channel;

        /// <summary>
        /// Starts as true, so notifications clear earlier ones unless this is turned off.
        /// </summary>
        private bool clearPreviousNotifications = true;
    }
}
