/// <summary>
/// Two cameras, GameCamera at zero by default and UICamera at one.
/// </summary>
public enum WindowCamera
{
    GameCamera,
    UICamera
}
