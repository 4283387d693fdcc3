/*
 * Keeps the player's heart count as static state saved through DB, and gives one heart back per
 * interval measured from a stored timestamp. ReadHeart loads the count and timestamp, then calls
 * RefreshHeart to credit every whole interval that has passed since GetHeartTime. UseHeart and
 * AddHeart change the count and save it. Each also writes a trace record through HolaAnalysis and
 * adds to per-source totals that SubmitDataToAnalytics later sends to GameAnalytics. EnterStage
 * spends a heart unless a free-heart period is running, and ExitStageRecoverHeart refunds it. That
 * period's end time is stored under the FreeHeartEndTime key and read lazily by IsFreeHeart.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

using LitJson;
using GameAnalyticsSDK.Wrapper;

public class HeartManager
{
    /// <summary>
    /// Kept within 0..MaxHeartCount by ReadHeart and AddHeart; saved under the "HeartCount" key on
    /// every change.
    /// </summary>
    public static int HeartCount = 5;
    public static int MaxHeartCount = 5;
    private static readonly int NewPlayerGiftId = 9;

    public const string GET_HEART_TIME_KEY = "GetHeartTime1";
    public const string GET_HEART_FREE_TIME_KEY = "FreeHeartEndTime1";
    /// <summary>
    /// Start of the interval currently being counted toward the next heart. RefreshHeart moves it
    /// forward by whole intervals only, so partly elapsed time carries over.
    /// </summary>
    public static DateTime GetHeartTime;
    /// <summary>
    /// Seconds per regenerated heart: the configured value minus any pet reduction. RefreshHeart
    /// divides by this value, so the result must stay above zero.
    /// </summary>
    public static int GetHeartInterval()
    {
        int time = CapsConfig.Instance.GetHeartInterval;
        if (PetManager.Singleton != null)
        {
            time -= PetManager.Singleton.GetReduceHeartInterval();//pet effect
        }
        return time;
    }

    /// <summary>
    /// Adds hearts, clamped to MaxHeartCount, and clears the no-more-heart flag. Analytics and the
    /// trace record use the requested count, not the clamped gain: adding 3 at 4 of 5 stores 5 but
    /// records 3.
    /// </summary>
    public static void AddHeart(int count)
    {
        if (GlobalVars.NoMoreHeartState)
            GlobalVars.NoMoreHeartState = false;
        HeartCount += count;
        if (HeartCount > MaxHeartCount)
            HeartCount = MaxHeartCount;
        DB.SetInt("HeartCount", HeartCount);

        // Per-source totals are counted only while a resource source is set; EnterStage and
        // ExitStageRecoverHeart clear it so their own heart changes are not counted.
        if (!string.IsNullOrEmpty(GlobalVars.ResourceSource))
        {
            m_analyticsCounter++;
            if (m_heartsGetAnalyticsData.ContainsKey(GlobalVars.ResourceSource))
            {
                m_heartsGetAnalyticsData[GlobalVars.ResourceSource] += count;
            }
            else
            {
                m_heartsGetAnalyticsData.Add(GlobalVars.ResourceSource, count);
            }
        }

        // In riddle flows the stage field becomes stage and sub-level joined by an underscore;
        // otherwise it is the plain stage number.
        string stageNum = GlobalVars.CurStageNum.ToString();
        if (GlobalVars.CurAppFlow == TAppFlow.RiddleScreen || GlobalVars.CurAppFlow == TAppFlow.GameMode_Riddle)
        {
            stageNum = RiddleManager.Singleton.CurStageNum + "_" + RiddleManager.Singleton.CurSubLevel;
        }
        HolaAnalysis.Instance.trackString ("T0P",
            "[U:" + GlobalVars.GetDeviceId () + "`M:" + (GlobalVars.CurAppFlow).ToInt () + 
            "`G:" + stageNum + 
            "`E:" + GlobalVars.ResourceSource +
            "`C:" +  count +
            "`A:" + HeartCount +
            "`O:" + 1 +
            "^]");
    }

    /// <summary>
    /// Time elapsed since GetHeartTime; despite the name this is not the time left until the next
    /// heart.
    /// </summary>
    public static TimeSpan GetNextHeartSpan()
    {
        return GlobalVars.TimeUtcNow - GetHeartTime;
    }

    /// <summary>
    /// Does nothing at full hearts, because UseHeart restarts the timer when the count drops from
    /// full.
    /// </summary>
    public static void RefreshHeart()
    {
        if (HeartCount < MaxHeartCount)
        {
            TimeSpan timeSpan = GetNextHeartSpan();
            int heartInterval = GetHeartInterval();
            // A strict comparison, so exactly one interval elapsed adds nothing until the next
            // call after it.
            if (timeSpan.TotalSeconds > heartInterval)
            {
                // Example: interval 600, elapsed 1500 gives 2 hearts; GetHeartTime advances 1200
                // s, leaving 300 s toward the next one. The cast applies to TotalSeconds before
                // the integer division.
                int addCount = (int)timeSpan.TotalSeconds / heartInterval;
                AddHeart(addCount);
                GetHeartTime = GetHeartTime.AddSeconds(addCount * heartInterval);
                DB.SetLong(GET_HEART_TIME_KEY, GetHeartTime.Ticks);
            }
        }
    }

    /// <summary>
    /// Startup load; with no saved count the player starts full and the timer starts now, and
    /// neither value is saved until a later change.
    /// </summary>
    public static void ReadHeart()
    {
        if (DB.HasKey("HeartCount"))
        {
            HeartCount = DB.GetInt("HeartCount");
            if (HeartCount > MaxHeartCount)
            {
                HeartCount = MaxHeartCount;
            }
            else if (HeartCount < 0)
            {
                HeartCount = 0;
            }

            // A stored value of 0 means no timestamp was saved, so the timer restarts from now and
            // is saved.
            long ticks = DB.GetLong(GET_HEART_TIME_KEY, 0);
            if (ticks == 0)
            {
                GetHeartTime = GlobalVars.TimeUtcNow;
                DB.SetLong(GET_HEART_TIME_KEY, GetHeartTime.Ticks);
            }
            else
            {
                GetHeartTime = new DateTime(ticks);
            }
        }
        else
        {
            //初始體力設5顆
            HeartCount = MaxHeartCount;
            GetHeartTime = GlobalVars.TimeUtcNow;
        }
        // Credits hearts for time that passed while the game was closed.
        RefreshHeart();
    }

    /// <summary>
    /// Spends one heart; callers check CanUseHeart first, since the count is not floored here.
    /// </summary>
    public static void UseHeart()
    {
        // At full count nothing was regenerating, so the timer starts now. A saved timestamp later
        // than now means the clock went backward, and that is reported as a design event when GA
        // is enabled.
        if (HeartCount == MaxHeartCount)
        {
            if (GetHeartTime > GlobalVars.TimeUtcNow && GameEnviroment.Instance.EnableGA == true)
            {
                GA_Wrapper.AddDesignEvent("Cheated To Get Heart", null);
            }
            GetHeartTime = GlobalVars.TimeUtcNow;
            DB.SetLong(GET_HEART_TIME_KEY, GetHeartTime.Ticks);
        }
        HeartCount--;
        DB.SetInt("HeartCount", HeartCount);

        LocalUser.Current.GameStatistics.TotalUseHeart++;

        if (!string.IsNullOrEmpty(GlobalVars.ResourceSource))
        {
            m_analyticsCounter++;
            if (m_heartsConsumeAnalyticsData.ContainsKey(GlobalVars.ResourceSource))
            {
                m_heartsConsumeAnalyticsData[GlobalVars.ResourceSource] += 1;
            }
            else
            {
                m_heartsConsumeAnalyticsData.Add(GlobalVars.ResourceSource, 1);
            }
        }
        string stageNum = GlobalVars.CurStageNum.ToString ();
        if (GlobalVars.CurAppFlow == TAppFlow.RiddleScreen || GlobalVars.CurAppFlow == TAppFlow.GameMode_Riddle)
        {
            stageNum = RiddleManager.Singleton.CurStageNum + "_" + RiddleManager.Singleton.CurSubLevel;
        }
        HolaAnalysis.Instance.trackString ("T0P",
            "[U:" + GlobalVars.GetDeviceId () + "`M:" + (GlobalVars.CurAppFlow).ToInt () + 
            "`G:" + stageNum + 
            "`E:" + GlobalVars.ResourceSource +
            "`C:" +  1 +
            "`A:" + HeartCount +
            "`O:" + 1 +
            "^]");
    }

    /// <summary>
    /// Per-source heart totals gained and spent since the last submit; SubmitDataToAnalytics zeroes
    /// the values but keeps the keys.
    /// </summary>
    private static Dictionary<string, int> m_heartsGetAnalyticsData = new Dictionary<string, int>();
    private static Dictionary<string, int> m_heartsConsumeAnalyticsData = new Dictionary<string, int>();
    /// <summary>
    /// Number of counted AddHeart/UseHeart calls since the last submit; zero makes
    /// SubmitDataToAnalytics return early.
    /// </summary>
    private static int m_analyticsCounter = 0;
    /// <summary>
    /// Holds the keys to reset, because assigning through the indexer while enumerating Keys would
    /// invalidate the enumerator.
    /// </summary>
    private static List<string> m_tmp = new List<string>();
    /// <summary>
    /// For each source with a positive total, sends one resource event and two design events (per
    /// source and Total), first for spending and then for gains. It then zeroes those totals,
    /// resets the counter and clears the resource source.
    /// </summary>
    public static void SubmitDataToAnalytics()
    {
        if (m_analyticsCounter <= 0)
        {
            return;
        }

        foreach (var source in m_heartsConsumeAnalyticsData.Keys)
        {
            if (m_heartsConsumeAnalyticsData[source] > 0)
            {
                GA_Wrapper.AddResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, "Heart", m_heartsConsumeAnalyticsData[source], source, "Heart", null);
                GA_Wrapper.AddDesignEvent("GameResources:Consume:Heart:" + source, m_heartsConsumeAnalyticsData[source], null);
                GA_Wrapper.AddDesignEvent("GameResources:Consume:Heart:Total", m_heartsConsumeAnalyticsData[source], null);
                m_tmp.Add(source);
            }
        }

        foreach (var item in m_tmp)
        {
            m_heartsConsumeAnalyticsData[item] = 0;
        }

        m_tmp.Clear();

        foreach (var source in m_heartsGetAnalyticsData.Keys)
        {
            if (m_heartsGetAnalyticsData[source] > 0)
            {
                GA_Wrapper.AddResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Heart", m_heartsGetAnalyticsData[source], source, "Heart", null);
                GA_Wrapper.AddDesignEvent("GameResources:Get:Heart:" + source, m_heartsGetAnalyticsData[source], null);
                GA_Wrapper.AddDesignEvent("GameResources:Get:Heart:Total", m_heartsGetAnalyticsData[source], null);
                m_tmp.Add(source);
            }
        }

        foreach (var item in m_tmp)
        {
            m_heartsGetAnalyticsData[item] = 0;
        }

        m_tmp.Clear();

        m_analyticsCounter = 0;
        GlobalVars.ResourceSource = string.Empty;
    }

    public static bool CanUseHeart()
    {
        return HeartCount > 0;
    }

    /// <summary>
    /// Set when EnterStage spends a heart, so ExitStageRecoverHeart refunds only a heart actually
    /// spent in this stage, and once.
    /// </summary>
    static bool isRedueceHeartTemporary = false;

    /// <summary>
    /// Clears the resource source first so the heart spent here stays out of the per-source totals.
    /// </summary>
    public static void EnterStage()
    {      
        GlobalVars.ResourceSource = string.Empty;
        isRedueceHeartTemporary = false;
        if (!IsFreeHeart())
        {
            isRedueceHeartTemporary = true;
            UseHeart();
        }
    }

    /// <summary>
    /// Refunds only when EnterStage actually spent a heart; the flag is cleared first so a second
    /// call adds nothing.
    /// </summary>
    public static void ExitStageRecoverHeart()
    {
        GlobalVars.ResourceSource = string.Empty;
        if (isRedueceHeartTemporary)
        {
            isRedueceHeartTemporary = false;
            AddHeart(1);
        }
    }

    public static DateTime freeHeartEndTime;

    private static bool isFreeHeartEndTimeLoaded = false;

    public static void StartFreeHeart(int lastMinute)
    {
        // A running period is extended, so a second grant stacks onto it instead of restarting from
        // now; IsFreeHeart drops an end time already passed.
        if (IsFreeHeart())
        {
            freeHeartEndTime = DateTime.Parse(DB.GetString("FreeHeartEndTime"), CultureInfo.InvariantCulture);
            freeHeartEndTime = freeHeartEndTime.AddMinutes(lastMinute);
        }
        else
        {
            freeHeartEndTime = GlobalVars.TimeUtcNow.AddMinutes(lastMinute);
        }

        // Each grant also refills hearts to full and saves both the count and the end time as an
        // invariant-culture string.
        HeartCount = MaxHeartCount;
        DB.SetInt("HeartCount", HeartCount);
        DB.SetString("FreeHeartEndTime", freeHeartEndTime.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Same as StartFreeHeart, with the duration in hours.
    /// </summary>
    public static void StartFreeHeartHours(int lastHours)
    {
        if (IsFreeHeart())
        {
            freeHeartEndTime = DateTime.Parse(DB.GetString("FreeHeartEndTime"), CultureInfo.InvariantCulture);
            freeHeartEndTime = freeHeartEndTime.AddHours(lastHours);
        }
        else
        {
            freeHeartEndTime = GlobalVars.TimeUtcNow.AddHours(lastHours);
        }

        HeartCount = MaxHeartCount;
        DB.SetInt("HeartCount", HeartCount);
        DB.SetString("FreeHeartEndTime", freeHeartEndTime.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Reads the end time from DB only until it is loaded. Once now reaches the end time (equal
    /// counts as ended), the key is deleted and the field reset, so the next call checks DB again.
    /// </summary>
    public static bool IsFreeHeart()
    {
        if (!isFreeHeartEndTimeLoaded)
        {
            if (DB.HasKey("FreeHeartEndTime"))
            {
                freeHeartEndTime = DateTime.Parse(DB.GetString("FreeHeartEndTime"), CultureInfo.InvariantCulture);
                isFreeHeartEndTimeLoaded = true;
            }
        }

        if (isFreeHeartEndTimeLoaded)
        {
            if (GlobalVars.TimeUtcNow.CompareTo(freeHeartEndTime) >= 0)
            {
                DB.DeleteKey("FreeHeartEndTime");
                freeHeartEndTime = DateTime.MinValue;
                isFreeHeartEndTimeLoaded = false;
            }
            else
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Uses the Hours component, so days are dropped: 1 day 2 h 3 min 4 s shows as "02:03:04".
    /// </summary>
    public static string GetFreeHeartRestTimeStr()
    {
        TimeSpan restTime = freeHeartEndTime - GlobalVars.TimeUtcNow;
        return string.Format("{0:D2}:{1:D2}:{2:D2}", restTime.Hours, restTime.Minutes, restTime.Seconds);
    }
}
