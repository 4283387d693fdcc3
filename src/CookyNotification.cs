/// <summary>
/// Extends the base notification pop: after the base step it passes the item to the UINoticeAlert
/// window and shows that window on the map via SetPopWindowInMap with 5.
/// </summary>
public class CookyNotification : NotificationManager
{
    public CookyNotification() {
    }

    protected override void DoPopNotification(
        NotificationManager.NotificationItem item) {
        base.DoPopNotification(item);
        UINoticeAlert uiWindow =
            UIWindowManager.Singleton.GetUIWindow<UINoticeAlert>();
        uiWindow.SetPushItem(item);
        MapPopManager.SetPopWindowInMap(uiWindow, 5);
    }
}
