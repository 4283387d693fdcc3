using GameAnalyticsSDK.Wrapper;

public class FestivalManager
{
    public static FestivalManager Instance;

    // No festival runs in this build.
    public bool isFestivalMode;

    public FestivalManager()
    {
        Instance = this;
    }

    // Coins spent during a festival are counted on their own.
    public void CoinConsumeAnalytics(int count)
    {
        GA_Wrapper.AddDesignEvent("Festival:ConsumeCoins", count);
    }
}
