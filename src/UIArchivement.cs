/// <summary>
/// The achievements window, opened from the HUD's achievement button.
/// </summary>
public class UIArchivement : UIWindow
{
    public override void OnCreate()
    {
        base.OnCreate();
        AddChildComponentMouseClick("CloseBtn", () => BaseApplication.BaseSingleton.mCurGameState.ClosePopUpWindow());
    }
}
