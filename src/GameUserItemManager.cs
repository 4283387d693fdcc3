using System.Collections.Generic;
using GameAnalyticsSDK.Wrapper;

/// <summary>
/// The player's items: counts in DB under "Item" + item, timed items through HeartManager (unlimited
/// hearts) and ItemTimeLimitManager (others), and the per-source tally of items used.
/// </summary>
public class GameUserItemManager
{
    // What GetItem returns: the item's table row.
    public class UserItem
    {
        public ItemData ItemData;
    }

    const string KeyPrefix = "Item";
    // The count shown for an item while its time limit runs (it is unlimited then).
    const int UnlimitedCount = 999;

    public static GameUserItemManager Instance { get; private set; }

    // Items used per resource source and item, kept while GlobalVars.ResourceSource is set.
    Dictionary<string, Dictionary<PurchasedItem, int>> m_itemsUseAnalyticsData = new Dictionary<string, Dictionary<PurchasedItem, int>>();
    // Counts changed since the last Update; Update writes the store to its file.
    bool m_dirty;

    public GameUserItemManager()
    {
        Instance = this;
    }

    public int GetItemCount(PurchasedItem item)
    {
        if (IsLimitActive(item))
        {
            return UnlimitedCount;
        }
        return DB.GetInt(KeyPrefix + item);
    }

    public UserItem GetItem(PurchasedItem item)
    {
        return new UserItem { ItemData = CapsConfig.Instance.Items[item] };
    }

    /// <summary>
    /// Uses count items; false, and nothing used, when there are fewer. An item whose time limit runs
    /// is used without being counted down.
    /// </summary>
    public bool UseItem(PurchasedItem item, int count)
    {
        if (!IsLimitActive(item))
        {
            int have = DB.GetInt(KeyPrefix + item);
            if (have < count)
            {
                return false;
            }
            DB.SetInt(KeyPrefix + item, have - count);
            m_dirty = true;
        }

        LocalUser.Current.GameStatistics.UsedItems[(int)item] += count;

        if (!string.IsNullOrEmpty(GlobalVars.ResourceSource))
        {
            Dictionary<PurchasedItem, int> used;
            if (!m_itemsUseAnalyticsData.TryGetValue(GlobalVars.ResourceSource, out used))
            {
                used = new Dictionary<PurchasedItem, int>();
                m_itemsUseAnalyticsData.Add(GlobalVars.ResourceSource, used);
            }
            int sum;
            used.TryGetValue(item, out sum);
            used[item] = sum + count;
        }
        return true;
    }

    /// <summary>
    /// Adds count items. With a time limit (5 or less counts hours, above 5 minutes) the item is given
    /// for that time, count times over, instead: unlimited hearts start a free-heart period, other
    /// items a time limit in ItemTimeLimitManager.
    /// </summary>
    public void AddItem(PurchasedItem item, int count, int timeLimit)
    {
        if (timeLimit > 0)
        {
            bool inMinutes = timeLimit > 5;
            if (item == PurchasedItem.Item_InfiniteHeart)
            {
                if (inMinutes)
                {
                    HeartManager.StartFreeHeart(timeLimit * count);
                }
                else
                {
                    HeartManager.StartFreeHeartHours(timeLimit * count);
                }
            }
            else
            {
                ItemTimeLimitManager.Instance.SetItemTimeLimit(item, (inMinutes ? timeLimit : timeLimit * 60) * count);
            }
            return;
        }

        DB.SetInt(KeyPrefix + item, DB.GetInt(KeyPrefix + item) + count);
        m_dirty = true;
    }

    public void Update()
    {
        if (m_dirty)
        {
            m_dirty = false;
            DB.Save();
        }
    }

    /// <summary>
    /// Sends the items used per source as resource sink events and zeroes the tally.
    /// </summary>
    public void SubmitDataToAnalytics()
    {
        if (m_itemsUseAnalyticsData.Count == 0)
        {
            return;
        }

        foreach (KeyValuePair<string, Dictionary<PurchasedItem, int>> source in m_itemsUseAnalyticsData)
        {
            foreach (KeyValuePair<PurchasedItem, int> kv in source.Value)
            {
                GA_Wrapper.AddResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, kv.Key.ToString(), kv.Value, source.Key, kv.Key.ToString());
                GA_Wrapper.AddDesignEvent("GameResources:Consume:" + kv.Key + ":" + source.Key, kv.Value);
                GA_Wrapper.AddDesignEvent("GameResources:Consume:" + kv.Key + ":Total", kv.Value);
            }
        }
        m_itemsUseAnalyticsData.Clear();

        // Clearing ResourceSource ends attribution, as the heart and coin tallies do.
        GlobalVars.ResourceSource = string.Empty;
    }

    // ItemTimeLimitManager is not made in FastEnter.
    bool IsLimitActive(PurchasedItem item)
    {
        return ItemTimeLimitManager.Instance != null && ItemTimeLimitManager.Instance.IsItemLimitActive(item);
    }
}
