using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The game's tables, read from the text resources under Config/. The constructor reads the game
/// config (Config/GameConfig, with the downloaded config's keys over it) and the build config
/// (Config/BuildConfig) and hands them to CustomConfig; the Load* methods read the other tables
/// during loading.
/// </summary>
public class CapsConfig
{
    public static CapsConfig Instance { get; private set; }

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
        return m_hardScoreChanges.GetValueOrDefault(kind);
    }

    public int GetPayScoreChange(PayScores kind)
    {
        return m_payScoreChanges.GetValueOrDefault(kind);
    }

    // This edition has no old gift bags, big grids, difficulty, level map or failed time tables.
    public void LoadOldGiftBag(object oldGiftBags)
    {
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
                Items[item] = new ItemData { Price = table.GetIntValue(item.ToString()) };
            }
        }
    }

    // Config/MapBlockers: one blocker stage per line.
    public void LoadBlockerDatas()
    {
        MapBlockers = new List<BlockerData>[(TotalStageCount + MapController.StagesPerArea - 1) / MapController.StagesPerArea];
        for (int i = 0; i < MapBlockers.Length; i++)
        {
            MapBlockers[i] = new List<BlockerData>();
        }
        foreach (string[] cols in ReadRows("Config/MapBlockers"))
        {
            int stage = cols[0].ToInt();
            MapBlockers[(stage - 1) / MapController.StagesPerArea].Add(new BlockerData { Stage = stage });
        }
    }

    // Config/HardScores: "<HardScores>=<change of LocalUser.HardScore>".
    public void LoadHardScores()
    {
        LoadChanges("Config/HardScores", m_hardScoreChanges);
    }

    // Config/PayScores: "<PayScores>=<change of LocalUser.PayScore>".
    public void LoadPayScores()
    {
        LoadChanges("Config/PayScores", m_payScoreChanges);
    }

    private static void LoadChanges<T>(string path, Dictionary<T, int> changes) where T : Enum
    {
        ConfigOperator table = new ConfigOperator(LoadText(path));
        foreach (T kind in Enum.GetValues(typeof(T)))
        {
            changes[kind] = table.GetIntValue(kind.ToString());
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

    public void LoadBigGridsData()
    {
    }

    public void LoadGameDifficultys()
    {
    }

    public void LoadLevelMap()
    {
    }

    public void LoadFailedTime()
    {
    }

    private static string LoadText(string path)
    {
        return ResourceManager.Singleton.LoadTextFile(path);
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
