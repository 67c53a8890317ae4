/*
 * Schedules local notifications through NotificationsBase and the Android plugin, keeping itself
 * as the static instance. A weekday reminder goes on the next given day and hour, moved a week on
 * when under four hours away; any notification under 59 minutes ahead is dropped.
 */
using System;
using MIVEFEN.Notifications;
using MIVEFEN.Notifications.Internal;
using UnityEngine;

public class Notifications : NotificationsBase<Notifications>
{
    private void Awake()
    {
        Notifications.instance = this;
        this.Init();
    }

    public void Init()
    {
        base.InitInternal(true);
        NotificationsAndroid.Init(true);
    }

    public DateTime CreateNotificationNextWeekday(DayOfWeek day, int hour, TimeSpan offset, string message = Notifications.defaultMessage, int id = 0)
    {
        DateTime dateTime = Notifications.NearestDay(day, hour, offset);
        // Asked at 15:00 for today at 18:00, it is 3 hours away and moves to next week; an hour
        // already passed today is negative and moves too.
        if ((dateTime - DateTime.Now).TotalHours < 4.0)
        {
            dateTime = dateTime.AddDays(7.0);
        }
        this.CreateNotification(dateTime, Notifications.defaultTitle, message, id);
        return dateTime;
    }

    public void CreateNotification(DateTime date, string title, string message, int id = 0)
    {
        // Dropped silently; CreateNotificationNextWeekday still returns the date.
        if (date.Subtract(DateTime.Now).TotalMinutes < 59.0)
        {
            return;
        }
        // The channel is named after the id, and RemoveNotification takes that same id.
        base.SetNotification(new global::MIVEFEN.Notifications.Notification(id, new NotificationChannel(id.ToString()))
        {
            Title = title,
            Content = message,
            TimeToFire = date
        });
    }

    public void CreateNotification(DateTime date, string message, int id = 0)
    {
        this.CreateNotification(date, Notifications.defaultTitle, message, id);
    }

    public void RemoveNotification(int id = 0)
    {
        base.Remove(new int[] { id });
    }

    private static DateTime NearestDay(DayOfWeek dayOfWeek, int hour, TimeSpan offset)
    {
        DateTime now = DateTime.Now;
        // Adding 7 keeps the remainder non-negative: Monday asked on a Wednesday gives (1 - 3 + 7)
        // % 7 = 5 days; the same day gives 0.
        int daysAhead = (dayOfWeek - now.DayOfWeek + 7) % 7;
        DateTime dateTime = now.AddDays(daysAhead);
        // Minutes and seconds are zeroed at the given hour, then the offset is added.
        return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, hour, 0, 0, 0).Add(offset);
    }

    protected override void InitChannels()
    {
    }

    public static Notifications instance;

    private static readonly string defaultTitle = "Start The Engine";

    private const string defaultMessage = "Become Racing Legend";
}
