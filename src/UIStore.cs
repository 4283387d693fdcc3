/*
 * Wires six buy buttons once in OnCreate, then on each show reloads the coin packs and fills or
 * hides the cells; a click buys the pack at that cell's index.
 */
using System.Collections.Generic;

/// <summary>
/// The coin store: one cell per coin pack of PaymentManager (price, coins, buy button).
/// Opened through LoginState.PopUpStoreUI.
/// </summary>
public class UIStore : UIWindow
{
    public enum StoreTab
    {
        COIN,
    }

    const int PackCellCount = 6;

    List<PaymentManager.PaymentSubItem> m_packs = new List<PaymentManager.PaymentSubItem>();

    public override void OnCreate()
    {
        base.OnCreate();
        for (int i = 0; i < PackCellCount; i++)
        {
            // Each lambda captures its own copy, so the Pack3 button calls OnBuy(3) rather than
            // the loop's final value.
            int index = i;
            AddChildComponentMouseClick("Pack" + i + "/BuyBtn", () => OnBuy(index));
        }
        AddCloseButton("CloseBtn");
    }

    public override void OnShow()
    {
        base.OnShow();
        m_packs = PaymentManager.GetInstance().GetShopStoreCoinsPackage();
        for (int i = 0; i < PackCellCount; i++)
        {
            UIButton buyBtn = GetChildComponent<UIButton>("Pack" + i + "/BuyBtn");
            // Cells without a pack are hidden.
            buyBtn.transform.parent.gameObject.SetActive(i < m_packs.Count);
            if (i < m_packs.Count)
            {
                GetChildComponent<UILabel>("Pack" + i + "/PriceLabel").text = m_packs[i].PriceStr;
                GetChildComponent<UILabel>("Pack" + i + "/CoinsLabel").text = m_packs[i].GiveCoins.ToString();
            }
        }
    }

    void OnBuy(int index)
    {
        // Only cells below m_packs.Count stay visible, so with four packs the Pack4 and Pack5
        // buttons are hidden and cannot be clicked.
        PaymentManager.GetInstance().BuyCoins(m_packs[index].PayItem.PayIndex);
    }
}
