using System;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The player's long-term counters (LocalUser.GameStatistics), saved as JSON under DB "GameStatistics".
/// </summary>
public class GameStatistics
{
    public int PlayCount;
    // Uses per item, indexed by (int)PurchasedItem.
    public int[] UsedItems = new int[Enum.GetValues(typeof(PurchasedItem)).Length];
    public int TotalUseHeart;
    public int TotalCostGold;
    public int DontUseHeartItemWhenNoHeart;
    public int DontUseGoldWhenNoHeart;
    public bool HasPayment;
    public float MaxPurchase;
    // Coins bought, per pay index.
    public Dictionary<int, int> PayGolds = new Dictionary<int, int>();

    public void PayGetGolds(int payIndex, int coins)
    {
        int sum;
        PayGolds.TryGetValue(payIndex, out sum);
        PayGolds[payIndex] = sum + coins;
    }

    public void Save()
    {
        DB.SetString("GameStatistics", JsonConvert.SerializeObject(this));
        DB.Save();
    }

    // Grows an older save's UsedItems to the current item count.
    public void Init()
    {
        int count = Enum.GetValues(typeof(PurchasedItem)).Length;
        if (UsedItems.Length < count)
        {
            Array.Resize(ref UsedItems, count);
        }
    }
}
