using System;
using UnityEngine;

public static class GlobalVars
{
    public static AdsAdapter Ads { get; set; }
    public static TAppFlow CurAppFlow { get; set; }
    public static int CurStageNum { get; set; }
    // Where the resources being granted or spent come from, for analytics; empty ends the attribution.
    public static string ResourceSource { get; set; }

    // There is no time server: all three clocks are the local clock, moved by TimeOffset.
    public static TimeSpan TimeOffset { get; set; }
    public static DateTime TimeNow { get { return DateTime.Now + TimeOffset; } }
    public static DateTime TimeUtcNow { get { return DateTime.UtcNow + TimeOffset; } }
    public static DateTime ServerTime { get { return TimeNow; } }

    // Saved under "Music" and "SFX"; both are on until switched off.
    public static bool UseMusic
    {
        get { return DB.GetInt("Music", 1) == 1; }
        set { DB.SetInt("Music", value ? 1 : 0); }
    }

    public static bool UseSFX
    {
        get { return DB.GetInt("SFX", 1) == 1; }
        set { DB.SetInt("SFX", value ? 1 : 0); }
    }

    public static bool InitFinished { get; set; }
    // The items chosen for the next stage's start.
    public static PurchasedItem[] StartStageItem = new PurchasedItem[3];
    public static int LastClientVersionNumber { get; set; }
    public static GameObject cameraGame { get; set; }
    public static GameObject cameraUI { get; set; }

    public static int ABTest;
    public static int TotalFailedCount;
    public static int LocalTotalStageCount;
    public static int NeedSaveUserInfo;
    public static int NeedPlayArearTip;
    public static int UsePush;
    public static int HasComment;
    public static int UserCode;
    public static int JoinChallengeDays;
    public static int JoinChallengeTimes;
    public static int PlayDays;
    public static int LoginTryCount;
    // Stages between two full-screen ads.
    public static int ShowFullScreenADInterval;

    public static bool VersionUp;
    public static bool LowMemMode;
    public static bool UseLevelCommmet;
    public static bool UseFTUE;
    public static bool AutoJumpStage;
    public static bool NoMoreHeartState;
    public static bool IsLoading;
    public static bool LockBackButton;
    public static float LoginStartTime;

    public static EditStageLoadMode StageMode;
    public static StageData CurStageData { get; set; }

    public static string GetDeviceId()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    // Back to the default interval; the developer panel's change lasts until the next start.
    public static void RefreshADInterval()
    {
        ShowFullScreenADInterval = 3;
    }

    // Records a step of the start funnel.
    public static void InvokeStarterStep(StarterStep step)
    {
        if (GameEnviroment.Instance.EnableGA)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.AddDesignEvent("StarterStep:" + step);
        }
    }
}
