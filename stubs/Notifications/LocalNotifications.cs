// Stand-in for the device's local notifications (keeps the scheduled ones in a list; shows nothing).
using System;
using System.Collections.Generic;

public static class LocalNotifications
{
    public class Item
    {
        public int Id;
        public string Title;
        public string Body;
        public DateTime FireTimeUtc;
    }

    public static List<Item> Scheduled = new List<Item>();

    // Id of the notification the app was opened from; 0 when it was not (a run or test may set it).
    public static int LaunchedFromId;

    // Like the OS, a notification with the same id replaces the earlier one.
    public static void Schedule(int id, string title, string body, DateTime fireTimeUtc)
    {
        Scheduled.RemoveAll(item => item.Id == id);
        Scheduled.Add(new Item { Id = id, Title = title, Body = body, FireTimeUtc = fireTimeUtc });
    }

    public static void CancelAll()
    {
        Scheduled.Clear();
    }

    public static List<Item> TakeDue(DateTime nowUtc)
    {
        List<Item> due = Scheduled.FindAll(item => item.FireTimeUtc <= nowUtc);
        Scheduled.RemoveAll(item => item.FireTimeUtc <= nowUtc);
        return due;
    }
}
