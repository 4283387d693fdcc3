using UnityEngine;

/// <summary>
/// The bag: one cell (item sprite and count) per item the player holds.
/// </summary>
public class UIBaggage : UIWindow
{
    const int ItemCellCount = 6;

    public override void OnCreate()
    {
        base.OnCreate();
        AddCloseButton("CloseBtn");
    }

    public override void OnShow()
    {
        base.OnShow();
        int cell = 0;
        foreach (PurchasedItem item in System.Enum.GetValues(typeof(PurchasedItem)))
        {
            int count = GameUserItemManager.Instance.GetItemCount(item);
            if (count > 0)
            {
                UIMission.RefreshReward(GetChildComponent<Transform>("Item" + cell++), new GameRewards.RewardValue { Type = GameRewardType.Item, ItemId = item, Value = count });
            }
        }
        // Cells without an item are hidden.
        for (int i = 0; i < ItemCellCount; i++)
        {
            GetChildComponent<Transform>("Item" + i).gameObject.SetActive(i < cell);
        }
    }
}
