/// <summary>
/// The login window at start: log in with Facebook, or play.
/// </summary>
public class UILogin : UIWindow
{
    public override void OnCreate()
    {
        base.OnCreate();
        AddChildComponentMouseClick("FacebookBtn", () => SocialLoginManager.Instance.Login(() => EnterGame(null), null, -1));
        AddChildComponentMouseClick("PlayBtn", () => EnterGame(null));
    }

    /// <summary>
    /// Leaves the login screen for the map: the map, the HUD's map items and the map music.
    /// </summary>
    public static void EnterGame(object param)
    {
        if (UIWindowManager.Singleton.IsVisible<UILogin>())
        {
            UIWindowManager.Singleton.GetUIWindow<UILogin>().HideWindow();
        }
        GlobalVars.InitFinished = true;
        GlobalVars.CurAppFlow = TAppFlow.Map;
        if (MapUI.Instance == null)
        {
            new CookyMapUI();
        }
        MapUI.Instance.ShowMap();
        HudManager.Instance.ShowMapItems();
        if (GlobalVars.UseMusic)
        {
            AudioController.PlayMusic("MapMusic");
        }
    }
}
