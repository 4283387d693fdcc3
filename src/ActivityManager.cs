using System;
using System.Collections.Generic;

/// <summary>
/// The lucky-draw activity: the wheel's 12 sectors, the weighted draw (regular and payers' weights)
/// and the fixed first coin spins, from the LuckyDraw resource.
/// </summary>
public class ActivityManager
{
    public class ActivityLuckyDrawReward
    {
        public GameRewards rewards;
        public int sellPrice;
        public bool isGoldBoard;
        public int weight;
        public int goldWeight;
    }

    // An element of LuckyDrawRandSec: a fixed sequence of sectors.
    public class ActivityLuckyDrawSec
    {
        public int[] sec;
    }

    public static ActivityManager Singleton { get; private set; }

    public List<ActivityLuckyDrawSec> LuckyDrawRandSec = new List<ActivityLuckyDrawSec>();

    List<ActivityLuckyDrawReward> m_luckyDrawRewards = new List<ActivityLuckyDrawReward>();

    public ActivityManager()
    {
        Singleton = this;
        LoadLuckyDraw();
    }

    public List<ActivityLuckyDrawReward> GetLuckyDrawRewardData()
    {
        return m_luckyDrawRewards;
    }

    /// <summary>
    /// A sector drawn by the regular weights.
    /// </summary>
    public int LuckyDrawRandCooky()
    {
        return RandSector(false);
    }

    /// <summary>
    /// A sector drawn by the weights for players who have paid.
    /// </summary>
    public int LuckyDrawRandCookyGold()
    {
        return RandSector(true);
    }

    /// <summary>
    /// UIActivityDraw calls this when the wheel opens; nothing in the game depends on an activity
    /// date, so there is nothing to check.
    /// </summary>
    public void CheckLuckyDrawActivityDate()
    {
    }

    int RandSector(bool gold)
    {
        int total = 0;
        foreach (ActivityLuckyDrawReward reward in m_luckyDrawRewards)
        {
            total += gold ? reward.goldWeight : reward.weight;
        }

        int pick = UnityEngine.Random.Range(0, total);
        for (int i = 0; i < m_luckyDrawRewards.Count; i++)
        {
            pick -= gold ? m_luckyDrawRewards[i].goldWeight : m_luckyDrawRewards[i].weight;
            if (pick < 0)
            {
                return i;
            }
        }
        return 0;
    }

    // LuckyDraw: "sector reward sellPrice goldBoard weight goldWeight" per sector, and
    // "Sec a,b,c..." for the fixed first coin spins; // starts a comment line.
    void LoadLuckyDraw()
    {
        foreach (string[] cols in CapsConfig.ReadRows("LuckyDraw"))
        {
            if (cols[0] == "Sec")
            {
                LuckyDrawRandSec.Add(new ActivityLuckyDrawSec { sec = Array.ConvertAll(cols[1].Split(','), int.Parse) });
            }
            else
            {
                m_luckyDrawRewards.Add(new ActivityLuckyDrawReward
                {
                    rewards = CapsConfig.TranslateStrToRewards(cols[1]),
                    sellPrice = int.Parse(cols[2]),
                    isGoldBoard = cols[3] == "1",
                    weight = int.Parse(cols[4]),
                    goldWeight = int.Parse(cols[5]),
                });
            }
        }
    }
}
