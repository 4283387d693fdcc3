// The player's data on the cloud: its user is the cloud login's.
public class CloudStore
{
    public static CloudStore Instance;
    public static bool isInitFinished;

    public CloudStore()
    {
        Instance = this;
        isInitFinished = true;
    }

    public CloudLoginManager.KiiUser CurrentUser
    {
        get { return CloudLoginManager.Instance.CurrentUser; }
    }

    // Uploads the progress once a save asked for it (GlobalVars.NeedSaveUserInfo) and the cloud is
    // logged in.
    public void Update()
    {
        if (GlobalVars.NeedSaveUserInfo > 0 && CloudLoginManager.Instance.CurrLoginState == KiiLoginState.LoginSuccess)
        {
            CloudLoginManager.Instance.UploadUserData();
            GlobalVars.NeedSaveUserInfo = 0;
            DB.SetInt("NeedSaveUserInfo", 0);
        }
    }
}
