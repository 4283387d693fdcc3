/// <summary>
/// The connecting indicator shown while the cloud login runs at start.
/// </summary>
public class UICloudConnect : UIWindow
{
    const float MaxShowTime = 10f;

    private float m_showTime;

    public void ShowWifiState()
    {
        ShowWindow();
        GetChildComponent<UILabel>("Text").text = Localization.Get("CloudConnecting");
        m_showTime = Timer.GetSysTimeSinceStartUp();
    }

    // Goes away once the login has an outcome, or after MaxShowTime without one.
    public override void OnUpdate()
    {
        base.OnUpdate();
        if (CloudLoginManager.Instance.CurrLoginState != KiiLoginState.NotLogin ||
            Timer.GetSysTimeSinceStartUp() - m_showTime > MaxShowTime)
        {
            HideWindow(true);
        }
    }
}
