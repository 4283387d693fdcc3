/// <summary>
/// Per-frame window work and due local notifications (called from Match3Application.DoFixedUpdate once loading has finished).
/// </summary>
public static class WindowHelper
{
    public static void Update()
    {
        if (UIWindowManager.Singleton != null)
        {
            UIWindowManager.Singleton.Update();
        }
        MapPopManager.Update();
        if (NotificationManager.Singleton != null)
        {
            NotificationManager.Singleton.Update();
        }
    }
}
