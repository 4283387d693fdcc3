using System;
using UnityEngine;

// Local notifications (through the LocalNotifications stand-in). A notification's id is its
// NotificationType.
public class NotificationManager
{
    public enum NotificationType
    {
        Unknown = 0,
        HeartsFull = 1
    }

    public class NotificationItem
    {
        public NotificationType Type;
        public string Title;
        public string Body;
    }

    public static NotificationManager Singleton;

    public NotificationManager()
    {
        Singleton = this;
    }

    // On quit: "hearts full" at the time HeartManager's refill clock fills them, unless full now.
    public void PushNotification()
    {
        if (HeartManager.HeartCount >= HeartManager.MaxHeartCount)
        {
            return;
        }
        DateTime fullTime = HeartManager.GetHeartTime.AddSeconds((HeartManager.MaxHeartCount - HeartManager.HeartCount) * HeartManager.GetHeartInterval());
        LocalNotifications.Schedule((int)NotificationType.HeartsFull, Localization.Get("PushHeartsFullTitle"),
            Localization.Get("PushHeartsFullBody"), fullTime);
    }

    // The notification the app was opened from; Unknown when it was not opened from one.
    public NotificationType GetPushType()
    {
        return (NotificationType)LocalNotifications.LaunchedFromId;
    }

    // The launch from a notification has been counted.
    public void RemovePushBackFlag()
    {
        LocalNotifications.LaunchedFromId = 0;
    }

    public void RemoveAllLocalNotifications()
    {
        LocalNotifications.CancelAll();
    }

    // Pops the notifications that come due while the game runs.
    public void Update()
    {
        foreach (LocalNotifications.Item due in LocalNotifications.TakeDue(GlobalVars.TimeUtcNow))
        {
            DoPopNotification(new NotificationItem { Type = (NotificationType)due.Id, Title = due.Title, Body = due.Body });
        }
    }

    protected virtual void DoPopNotification(NotificationItem item)
    {
        Debug.Log("Notification: " + item.Type + " " + item.Title);
    }
}
