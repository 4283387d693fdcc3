public class UISocial : UIWindow
{
    public override void OnCreate()
    {
        base.OnCreate();
        AddCloseButton("CloseBtn");
    }

    public void ShowSocialUI()
    {
        BaseApplication.BaseSingleton.mCurGameState.PopUpWindow(this);
    }
}
