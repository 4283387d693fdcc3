using System;
using System.Collections.Generic;

public class ChallengeManager
{
    // Stages in one day's challenge (HasPassedChallenge and CanGetChallengeRewardLevelToday hold one
    // entry per stage).
    private const int StagesPerDay = 5;

    // 0: no challenge open; LoadLocalData sets 1 (saved as DB "HasOpenChallenge") once it unlocks.
    public static int HasOpenChallenge { get; set; }

    // Per challenge stage, whether today's reward can still be taken (DB "CanGetChallengeRewardLevelToday").
    public static int[] CanGetChallengeRewardLevelToday { get; set; }

    /// <summary>
    /// The day's challenge stages, e.g. "17,102,5,64,188": picked from all stages with the date as
    /// the seed, so every player gets the same stages on the same day.
    /// </summary>
    public static string GetChallengeStageStr(DateTime day)
    {
        Random random = new Random(day.Year * 10000 + day.Month * 100 + day.Day);
        List<int> stages = new List<int>();
        while (stages.Count < StagesPerDay)
        {
            int stage = random.Next(1, CapsConfig.TotalStageCount + 1);
            if (!stages.Contains(stage))
            {
                stages.Add(stage);
            }
        }
        return string.Join(",", stages);
    }
}
