/// <summary>
/// Shown when the player asks for hearts below the maximum: uses a heart item the player holds,
/// else buys one heart for Item_AddOneHeart's coin price (too few coins opens the store).
/// </summary>
public class UINoMoreHearts : UIWindow
{
    // The stage to go on to once a heart is got; the HUD sets -1 (only close).
    public static int ClickedStageNumber = -1;

    public override void OnCreate()
    {
        base.OnCreate();
        AddChildComponentMouseClick("UseItemBtn", OnUseItem);
        AddChildComponentMouseClick("BuyBtn", OnBuy);
        AddCloseButton("CloseBtn");
    }

    public override void OnShow()
    {
        base.OnShow();
        PurchasedItem item = HeldItem();
        GetChildComponent<UIButton>("UseItemBtn").gameObject.SetActive(item != PurchasedItem.None);
        GetChildComponent<UIButton>("BuyBtn").gameObject.SetActive(item == PurchasedItem.None);
        if (item != PurchasedItem.None)
        {
            GetChildComponent<UILabel>("UseItemBtn/Label").text = Localization.Get("ItemName" + (int)item) + " x" + GameUserItemManager.Instance.GetItemCount(item);
        }
        GetChildComponent<UILabel>("BuyBtn/PriceLabel").text = Price().ToString();
    }

    // One heart for an extra heart, a full refill for full hearts.
    void OnUseItem()
    {
        PurchasedItem item = HeldItem();
        GameUserItemManager.Instance.UseItem(item, 1);
        HeartManager.AddHeart(item == PurchasedItem.Item_AddOneHeart ? 1 : HeartManager.MaxHeartCount);
        GoOn();
    }

    void OnBuy()
    {
        if (!PaymentManager.GetInstance().ConsumeCoins(Price()))
        {
            BaseApplication.BaseSingleton.mCurGameState.PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UIStore>());
            return;
        }
        HeartManager.AddHeart(1);
        GoOn();
    }

    void GoOn()
    {
        BaseApplication.BaseSingleton.mCurGameState.ClosePopUpWindow();
        if (ClickedStageNumber != -1)
        {
            GlobalVars.CurStageNum = ClickedStageNumber;
            UIWindowManager.Singleton.GetUIWindow<UIStageTarget>().OnPlay();
        }
    }

    static int Price()
    {
        return GameUserItemManager.Instance.GetItem(PurchasedItem.Item_AddOneHeart).ItemData.Price;
    }

    static PurchasedItem HeldItem()
    {
        foreach (PurchasedItem item in new[] { PurchasedItem.Item_AddOneHeart, PurchasedItem.Item_Hearts })
        {
            if (GameUserItemManager.Instance.GetItemCount(item) > 0)
            {
                return item;
            }
        }
        return PurchasedItem.None;
    }
}
