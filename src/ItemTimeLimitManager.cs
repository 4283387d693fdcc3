/*
 * Tracks per-item time limits in DB: a start time string and a length in minutes, each keyed by a
 * constant plus the item's string form. The constructor allows one instance at a time and throws
 * on a second. Reload clears Instance and constructs a fresh one. IsItemLimitActive removes both
 * keys once the limit has passed, and SetItemTimeLimit adds any remaining minutes onto a new
 * limit.
 */
using System;
using System.Globalization;
using UnityEngine;

public class ItemTimeLimitManager : BaseManager
{
    public const string Key_Limit_Start_Time = "Key_Limit_Start_Time";
    public const string Key_Item_Limit_Time = "Key_Item_Limit_Time";

    public static ItemTimeLimitManager Instance { get; private set; }

    public ItemTimeLimitManager()
    {
        if (Instance == null)
        {
            Instance = this;
            Init();
        }
        else
        {
            throw new Exception();
        }
    }

    /// <summary>
    /// Instance must be cleared first, or the constructor would throw.
    /// </summary>
    public override void Reload()
    {
        Instance = null;
        new ItemTimeLimitManager();
    }

    void Init()
    {

    }

    /// <summary>
    /// 檢查道具是否處於時間限制狀態
    /// </summary>
    public bool IsItemLimitActive(PurchasedItem item)
    {
        // With no saved start time, the item has no limit.
        if (!DB.HasKey(Key_Limit_Start_Time + item))
            return false;
        var limitTime = DB.GetInt(Key_Item_Limit_Time + item, 0);
        var startTime = Convert.ToDateTime(DB.GetString(Key_Limit_Start_Time + item, Convert.ToString(DateTime.MinValue, CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
        // Both values are in minutes; when the limit has run out, both keys are deleted so the
        // next check returns false early.
        if ((GlobalVars.TimeUtcNow - startTime).TotalMinutes < limitTime)
        {
            return true;
        }
        else
        {
            DB.DeleteKey(Key_Item_Limit_Time + item);
            DB.DeleteKey(Key_Limit_Start_Time + item);
            return false;
        }
    }

    /// <summary>
    /// 設置道具使用時間限制
    /// </summary>
    public void SetItemTimeLimit(PurchasedItem item,int Limit)
    {
        // Example: a 30 min limit started 10 min ago plus a new 20 gives 20 + 30 - 10 = 40 min,
        // counted from now.
        if (IsItemLimitActive(item))
        {
            /*如果還在進行中的話，就把剩餘時間累加至新道具上*/
            var limitTime = DB.GetInt(Key_Item_Limit_Time + item, 0);
            var startTime = Convert.ToDateTime(DB.GetString(Key_Limit_Start_Time + item, Convert.ToString(DateTime.MinValue, CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
            var existedTime = (GlobalVars.TimeUtcNow - startTime);
            Limit += limitTime - (int)existedTime.TotalMinutes;
        }
        DB.SetString(Key_Limit_Start_Time + item, Convert.ToString(GlobalVars.TimeUtcNow, CultureInfo.InvariantCulture));
        DB.SetInt(Key_Item_Limit_Time + item,Limit);
    }
}
