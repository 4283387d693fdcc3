/// <summary>
/// The bag window, opened from the HUD's bag button.
/// </summary>
public class UIBaggage : UIWindow
{
    public override void OnCreate()
    {
        base.OnCreate();
        AddChildComponentMouseClick("CloseBtn", () => BaseApplication.BaseSingleton.mCurGameState.ClosePopUpWindow());
    }
}
