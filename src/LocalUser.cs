using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

/// <summary>
/// The player on this device. Match3Application.LoadLocalData fills it from DB at start.
/// </summary>
public class LocalUser
{
    // Exists from the start: LoadLocalData writes defaults from it.
    public static LocalUser Current { get; set; } = new LocalUser();

    public int StageAvailableCount { get; set; } = 1;
    public int FinishedStageCount { get; set; }
    public int StageFTUEFinished { get; set; }
    public int Coins { get; set; }
    public int PetPoint { get; set; }
    public int LukyDrawWithGoldCount { get; set; }
    public int CurStageNum { get; set; }
    public int NeedMoveHeadToNextStage { get; set; }
    public int CurMissionProgress { get; set; }
    public int Reputation { get; set; }
    public int Sentiment { get; set; }
    public int SentimentChance { get; set; }
    public int ChallengeTakePetCount { get; set; }
    public int RemoveADS { get; set; }
    // Days are YYMMDD numbers, e.g. 2024-03-05 is 240305; 0 means never.
    public int VipStartDay { get; set; }
    public int VipRewardedDay { get; set; }
    public int VipGetRewardDay { get; set; }
    public int DailyGetRewardDay { get; set; }
    public int DailyRewardedDay { get; set; }
    public int TotalStep { get; set; }
    public int LastLoginDay { get; set; }
    public int LastLoginToServerDay { get; set; }
    public int LastOpenChallengeUIDay { get; set; }
    public int LastClickChallengeStartDay { get; set; }
    public int LoginCountToday { get; set; }
    public int ContinuousLoginCount { get; set; }
    public int IAPTest_UseCoinsIn1_15 { get; set; }
    public int IAPTest_UseCoinsIn16_30 { get; set; }
    public int IAPTest_UseCoinsIn31_40 { get; set; }
    public int IAPTest_FailedCount1_15 { get; set; }
    public int IAPTest_FailedCount16_30 { get; set; }
    public int IAPTest_StepChange { get; set; }
    public bool IAPTest_HideAd { get; set; }

    public float HardScore { get; set; }
    public float PayScore { get; set; }

    public long LastWatchChallengeVideoTick { get; set; }
    public long LastWatchGiftTick { get; set; }
    public long LastWatchFreeCoinsVideoTick { get; set; }
    public long LastWatchHeartVideoTick { get; set; }

    // A head id ("1".."6") or an "http" picture URL.
    public string LocalHead { get; set; }
    public string DisplayName { get; set; }
    public string FreeItems { get; set; }

    // Index 0 is stage 1.
    public int[] StageStars { get; set; }
    public int[] StageScores { get; set; }
    public int[] RiddleStars { get; set; }
    public int[] RiddleScores { get; set; }
    public int[] HasBuyGiftBags { get; set; }
    public int[] HasBuyNewGiftBags { get; set; }
    public int[] HardScoresCountArray { get; set; }
    public int[] PayScoresCountArray { get; set; }
    public int[] HasPassedChallenge { get; set; }

    // Null until InitStatisticsData has parsed the saved statistics.
    public GameStatistics GameStatistics { get; private set; }

    public int SumStars()
    {
        return StageStars.Sum();
    }

    // Runs on a worker thread at start (LoadingRes); a new save starts new statistics.
    public void InitStatisticsData(string json)
    {
        GameStatistics = string.IsNullOrEmpty(json) ? new GameStatistics() : JsonConvert.DeserializeObject<GameStatistics>(json);
    }

    /// <summary>
    /// True the first time it is asked for a name on a day. DB "EveryDayFlag" holds the day and the
    /// names already asked for that day; deleting the key (as a new login day does) clears them all.
    /// </summary>
    public bool CheckEveryDayFlag(string name)
    {
        string today = Today().ToString();
        List<string> parts = DB.GetString("EveryDayFlag").Split(',').ToList();
        if (parts[0] != today)
        {
            parts = new List<string> { today };
        }
        if (parts.IndexOf(name, 1) >= 0)
        {
            return false;
        }
        parts.Add(name);
        DB.SetString("EveryDayFlag", string.Join(",", parts));
        return true;
    }

    /// <summary>
    /// True when today's reward is still to be claimed. rewardedDay is the number of the board to
    /// fill (its % 7): DailyRewardedDay on the day of a claim, the one after it on a later day, and 0
    /// before the first claim.
    /// </summary>
    public bool CanGetDailyReward(out int rewardedDay)
    {
        int today = Today();
        if (DailyGetRewardDay == 0)
        {
            rewardedDay = 0;
            return true;
        }
        if (DailyGetRewardDay == today)
        {
            rewardedDay = DailyRewardedDay;
            return false;
        }
        rewardedDay = DailyRewardedDay + 1;
        return true;
    }

    public void ChangeHardScore(HardScores kind)
    {
        HardScore += CapsConfig.Instance.GetHardScoreChange(kind);
        HardScoresCountArray[(int)kind]++;
        DB.SetFloat("HardScore", HardScore);
        DB.SetIntArray("HardScoresCountArray", HardScoresCountArray);
    }

    // value adds to the kind's own change (a purchase passes its price).
    public void ChangePayScore(PayScores kind, int value)
    {
        PayScore += CapsConfig.Instance.GetPayScoreChange(kind) + value;
        PayScoresCountArray[(int)kind]++;
        DB.SetFloat("PayScore", PayScore);
        DB.SetIntArray("PayScoresCountArray", PayScoresCountArray);
    }

    // -1 when not a VIP, otherwise the days since VipStartDay (0 on the start day).
    public int GetVipDays()
    {
        if (VipStartDay == 0)
        {
            return -1;
        }
        DateTime start = new DateTime(2000 + VipStartDay / 10000, VipStartDay / 100 % 100, VipStartDay % 100);
        return (int)(GlobalVars.ServerTime.Date - start).TotalDays;
    }

    // Today as YYMMDD.
    private static int Today()
    {
        DateTime now = GlobalVars.ServerTime;
        return now.Year % 100 * 10000 + now.Month * 100 + now.Day;
    }
}
