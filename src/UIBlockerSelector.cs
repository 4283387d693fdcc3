/// <summary>
/// The map-area window, opened from the HUD's map button.
/// </summary>
public class UIBlockerSelector : UIWindow
{
    public override void OnCreate()
    {
        base.OnCreate();
        AddCloseButton("CloseBtn");
    }
}
