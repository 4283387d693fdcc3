/// <summary>
/// Shown when the player asks for hearts below the maximum.
/// </summary>
public class UINoMoreHearts : UIWindow
{
    // The stage the player tried to enter; -1 when opened from the HUD.
    public static int ClickedStageNumber = -1;

    public override void OnCreate()
    {
        base.OnCreate();
        AddChildComponentMouseClick("CloseBtn", () => BaseApplication.BaseSingleton.mCurGameState.ClosePopUpWindow());
    }
}
