public class CloudSyncManager
{
    public static CloudSyncManager Instance;

    public CloudSyncManager()
    {
        Instance = this;
    }

    // The player's data syncs through CloudLoginManager.UploadUserData (and CloudStore.Update for
    // pending saves); the Kii stand-in needs no per-user sync hooks set up here.
    public void InitCustomerSyncMethod()
    {
    }
}
