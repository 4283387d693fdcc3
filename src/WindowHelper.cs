/// <summary>
/// Per-frame window work and due local notifications (called from Match3Application.DoFixedUpdate once loading has finished).
/// </summary>
public static class WindowHelper
{
    public static void Update()
    {
        UIWindowManager.Singleton.Update();
        MapPopManager.Update();
        NotificationManager.Singleton.Update();
    }
}
