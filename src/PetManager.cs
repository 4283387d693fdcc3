using System.Collections.Generic;
using GameAnalyticsSDK.Wrapper;

// The player's pet points (LocalUser.PetPoint, DB "PetPoint").
public class PetManager
{
    public static PetManager Singleton;

    // Pet points gained per GlobalVars.ResourceSource since the last submit.
    private Dictionary<string, int> m_getAnalyticsData = new Dictionary<string, int>();

    public PetManager()
    {
        Singleton = this;
    }

    public void AddPetPoint(int count)
    {
        LocalUser.Current.PetPoint += count;
        DB.SetInt("PetPoint", LocalUser.Current.PetPoint);

        if (!string.IsNullOrEmpty(GlobalVars.ResourceSource))
        {
            int sum;
            m_getAnalyticsData.TryGetValue(GlobalVars.ResourceSource, out sum);
            m_getAnalyticsData[GlobalVars.ResourceSource] = sum + count;
        }
    }

    // Seconds a pet takes off the heart refill interval; no pet in this build has that effect.
    public int GetReduceHeartInterval()
    {
        return 0;
    }

    // Sends the gains tallied since the last call, like HeartManager's, then zeroes them.
    public void SubmitDataToAnalytics()
    {
        foreach (KeyValuePair<string, int> gain in m_getAnalyticsData)
        {
            GA_Wrapper.AddResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "PetPoint", gain.Value, gain.Key, "PetPoint", null);
            GA_Wrapper.AddDesignEvent("GameResources:Get:PetPoint:" + gain.Key, gain.Value, null);
        }
        m_getAnalyticsData.Clear();
    }

    // The second start step, after the login window or the map is shown; the pets have nothing
    // left to load then (LoadLocalData has read the points).
    public void InitStage2()
    {
    }
}
