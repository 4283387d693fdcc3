using System;

/// <summary>
/// Waits while the HUD retries the cloud login, then runs the click that needed it.
/// </summary>
public class UIConnectWaitting : UIWindow
{
    private Action m_retry;

    public override void OnCreate()
    {
        base.OnCreate();
        AddChildComponentMouseClick("CloseBtn", () => HideWindow(true));
    }

    public void ShowConnecting(Action retry)
    {
        m_retry = retry;
        ShowWindow();
        GetChildComponent<UILabel>("Text").text = Localization.Get("UIConnecting");
    }

    // Once logged in (or offline) the window closes and the click runs again.
    public override void OnUpdate()
    {
        base.OnUpdate();
        KiiLoginState state = CloudLoginManager.Instance.CurrLoginState;
        if (state == KiiLoginState.LoginSuccess || state == KiiLoginState.OffLine)
        {
            HideWindow(true);
            m_retry();
        }
    }
}
