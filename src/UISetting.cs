/// <summary>
/// The settings window. Music and sound are toggled from the HUD's menu; with the environment's
/// develop setting on, the develop button opens the developer panel.
/// </summary>
public class UISetting : UIWindow
{
    public override void OnCreate()
    {
        base.OnCreate();
        AddCloseButton("CloseBtn");
        AddChildComponentMouseClick("DevelopBtn", () =>
        {
            LoginState.Instance.PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UIDevelopControl>());
        });
    }

    public override void OnShow()
    {
        base.OnShow();
        GetChildComponent<UnityEngine.Transform>("DevelopBtn").gameObject.SetActive(GameEnviroment.Instance.Develop);
    }
}
