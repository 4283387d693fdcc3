/// <summary>
/// Shown when the player asks for hearts below the maximum.
/// </summary>
public class UINoMoreHearts : UIWindow
{
    // The HUD sets -1 (opened from the HUD); nothing reads it.
    public static int ClickedStageNumber = -1;

    public override void OnCreate()
    {
        base.OnCreate();
        AddCloseButton("CloseBtn");
    }
}
