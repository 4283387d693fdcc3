/// <summary>
/// The map side of the game (login screen and map).
/// </summary>
public class LoginState : State
{
    public static LoginState Instance { get; private set; }

    public LoginState()
    {
        Instance = this;
    }

    public override void Update()
    {
        base.Update();
        if (MapController.Instance != null)
        {
            MapController.Instance.Update();
        }
    }

    public void PopUpStoreUI(UIStore.StoreTab tab)
    {
        PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UIStore>());
    }

    // This build has no challenge window.
    public void PopChallengeListUI()
    {
    }
}
