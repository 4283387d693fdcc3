/// <summary>
/// A local notification that came due while the game runs, popped on the map.
/// </summary>
public class UINoticeAlert : UIWindow
{
    public override void OnCreate()
    {
        base.OnCreate();
        AddCloseButton("OKBtn");
    }

    public void SetPushItem(NotificationManager.NotificationItem item)
    {
        GetChildComponent<UILabel>("Title").text = item.Title;
        GetChildComponent<UILabel>("Text").text = item.Body;
    }
}
