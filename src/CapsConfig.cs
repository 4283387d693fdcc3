using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The game's tables, read from the text resources under Config/. The constructor reads the game
/// config (Config/GameConfig, with the downloaded config's keys over it) and the build config
/// (Config/BuildConfig) and hands them to CustomConfig; the Load* methods read the other tables
/// during loading.
/// </summary>
public class CapsConfig
{
    public static CapsConfig Instance { get; private set; }

    private const int StagesPerMapArea = 40;
    public static int TotalStageCount = 200;
    // Score for a stone collected on the board.
    public static int EatStonePoint = 100;
    // Set by CustomConfig.InitBuildConfig.
    public static float[] MapAreaEndPoszArray { get; set; }
    public static List<HardStage> HardStages = new List<HardStage>();
    // Indexed by map area.
    public static List<BlockerData>[] MapBlockers;

    // Seconds to refill one heart.
    public int GetHeartInterval;
    public int OpenChallengeStageNum;
    public int OpenDailyRewardsStageNum;
    public int OpenMissionStageNum;
    // Coin prices of the items.
    public Dictionary<PurchasedItem, ItemData> Items = new Dictionary<PurchasedItem, ItemData>();

    private readonly Dictionary<HardScores, int> m_hardScoreChanges = new Dictionary<HardScores, int>();
    private readonly Dictionary<PayScores, int> m_payScoreChanges = new Dictionary<PayScores, int>();

    public CapsConfig()
    {
        Instance = this;
        string text = LoadText("Config/GameConfig");
        string downloaded;
        if (CloudLoginManager.Instance != null && CloudLoginManager.Instance.GetConfigString("GameConfig", out downloaded))
        {
            text += "\n" + downloaded;
        }
        ConfigOperator config = new ConfigOperator(text);
        GetHeartInterval = config.GetIntValue("HeartInterval");
        OpenChallengeStageNum = config.GetIntValue("OpenChallengeStageNum");
        OpenDailyRewardsStageNum = config.GetIntValue("OpenDailyRewardsStageNum");
        OpenMissionStageNum = config.GetIntValue("OpenMissionStageNum");
        CustomConfig.Init(config);
        CustomConfig.InitBuildConfig(new ConfigOperator(LoadText("Config/BuildConfig")));
    }

    public static HardStage GetHardStage(int stageNum)
    {
        return HardStages.Find(p => p.StageNum == stageNum);
    }

    /// <summary>
    /// Rewards text, shared by GuideRewards, DailyRewards and HardStages: entries separated by ';',
    /// each "Kind:Value[:TimeLimit]". Kind is Gold, PetPoint or Gift, or an item's PurchasedItem
    /// name; TimeLimit (items only) is hours up to 5, minutes above.
    /// E.g. "Gold:50;Item_InfiniteHeart:1:2;PetPoint:10".
    /// </summary>
    public static GameRewards TranslateStrToRewards(string str)
    {
        GameRewards rewards = new GameRewards();
        foreach (string entry in str.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
        {
            string[] parts = entry.Trim().Split(':');
            GameRewards.RewardValue value = new GameRewards.RewardValue();
            if (Enum.IsDefined(typeof(PurchasedItem), parts[0]))
            {
                value.Type = GameRewardType.Item;
                value.ItemId = (PurchasedItem)Enum.Parse(typeof(PurchasedItem), parts[0]);
            }
            else
            {
                value.Type = (GameRewardType)Enum.Parse(typeof(GameRewardType), parts[0]);
            }
            value.Value = parts[1].ToInt();
            if (parts.Length > 2)
            {
                value.TimeLimit = parts[2].ToInt();
            }
            rewards.Items.Add(value);
        }
        return rewards;
    }

    public int GetHardScoreChange(HardScores kind)
    {
        int change;
        return m_hardScoreChanges.TryGetValue(kind, out change) ? change : 0;
    }

    public int GetPayScoreChange(PayScores kind)
    {
        int change;
        return m_payScoreChanges.TryGetValue(kind, out change) ? change : 0;
    }

    // The first commit's edition has no gift bags from older versions to carry over.
    public void LoadOldGiftBag(object oldGiftBags)
    {
        Debug.Log("CapsConfig: no old gift bags");
    }

    // Config/Items: "<PurchasedItem>=<coin price>".
    public void LoadItems()
    {
        ConfigOperator table = new ConfigOperator(LoadText("Config/Items"));
        Items.Clear();
        foreach (PurchasedItem item in Enum.GetValues(typeof(PurchasedItem)))
        {
            if (table.GetStringValue(item.ToString()) != "")
            {
                Items[item] = new ItemData { Item = item, Price = table.GetIntValue(item.ToString()) };
            }
        }
    }

    // Config/MapBlockers: one blocker stage per line.
    public void LoadBlockerDatas()
    {
        MapBlockers = new List<BlockerData>[(TotalStageCount + StagesPerMapArea - 1) / StagesPerMapArea];
        for (int i = 0; i < MapBlockers.Length; i++)
        {
            MapBlockers[i] = new List<BlockerData>();
        }
        foreach (string[] cols in ReadRows("Config/MapBlockers"))
        {
            int stage = cols[0].ToInt();
            MapBlockers[(stage - 1) / StagesPerMapArea].Add(new BlockerData { Stage = stage });
        }
    }

    // Config/HardScores: "<HardScores>=<change of LocalUser.HardScore>".
    public void LoadHardScores()
    {
        ConfigOperator table = new ConfigOperator(LoadText("Config/HardScores"));
        foreach (HardScores kind in Enum.GetValues(typeof(HardScores)))
        {
            m_hardScoreChanges[kind] = table.GetIntValue(kind.ToString());
        }
    }

    // Config/PayScores: "<PayScores>=<change of LocalUser.PayScore>".
    public void LoadPayScores()
    {
        ConfigOperator table = new ConfigOperator(LoadText("Config/PayScores"));
        foreach (PayScores kind in Enum.GetValues(typeof(PayScores)))
        {
            m_payScoreChanges[kind] = table.GetIntValue(kind.ToString());
        }
    }

    // Config/HardStages: "<stage> <rewards>" per hard stage.
    public void LoadHardLevel()
    {
        HardStages = new List<HardStage>();
        foreach (string[] cols in ReadRows("Config/HardStages"))
        {
            HardStages.Add(new HardStage { StageNum = cols[0].ToInt(), Rewards = TranslateStrToRewards(cols[1]) });
        }
    }

    // The tables below have no reader in this edition.
    public void LoadBigGridsData()
    {
        Debug.Log("CapsConfig: no big grid data");
    }

    public void LoadGameDifficultys()
    {
        Debug.Log("CapsConfig: no game difficulty table");
    }

    public void LoadLevelMap()
    {
        Debug.Log("CapsConfig: no level map");
    }

    public void LoadFailedTime()
    {
        Debug.Log("CapsConfig: no failed time table");
    }

    private static string LoadText(string path)
    {
        TextAsset asset = Resources.Load<TextAsset>(path);
        return asset != null ? asset.text : "";
    }

    // The non-empty lines of a table that do not start with "//", split on spaces and tabs.
    public static List<string[]> ReadRows(string path)
    {
        List<string[]> rows = new List<string[]>();
        using (StringReader reader = new StringReader(LoadText(path)))
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length > 0 && !line.StartsWith("//"))
                {
                    rows.Add(line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries));
                }
            }
        }
        return rows;
    }
}
