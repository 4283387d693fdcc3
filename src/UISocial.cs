/// <summary>
/// The friends window, opened from the HUD's social button.
/// </summary>
public class UISocial : UIWindow
{
    public override void OnCreate()
    {
        base.OnCreate();
        AddChildComponentMouseClick("CloseBtn", () => BaseApplication.BaseSingleton.mCurGameState.ClosePopUpWindow());
    }

    public void ShowSocialUI()
    {
        BaseApplication.BaseSingleton.mCurGameState.PopUpWindow(this);
    }
}
