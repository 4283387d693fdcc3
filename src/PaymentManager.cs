/*
 * Keeps the game's catalogue of purchasable items, the player's coin balance and the flow of a
 * store purchase from request to reward. Catalogue entries are registered through AddPaymentItem,
 * handed to the store implementation in Init, and later trimmed and ordered by
 * RefreshAvailableProducts and given live prices by OnInitSucceed. Pay records the item being
 * bought and the caller's callback, then starts the purchase. The store reports back through
 * OnPurchased, OnPurchaseFailed, OnPurchaseCanceled, OnRestore and OnUpdateSubscriptionDate.
 * Successful purchases are queued and only handled when Update runs, which fires the callback and
 * analytics and then clears the current item. Coin gains and spends are counted per resource
 * source until SubmitDataToAnalytics sends and resets them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Runtime.InteropServices;
using GameAnalyticsSDK.Wrapper;
using CodeStage.AntiCheat.ObscuredTypes;

public class PaymentManager
{

    /// <summary>
    /// One price option of a catalogue item for a single purchase method; it links back to its
    /// owner through PayItem.
    /// </summary>
    public class PaymentSubItem
    {

        public PaymentSubItem()
        {

        }

        public string ProductId { get; set; }

        public string PriceStr { get; set; }

        /// <summary>
        /// Numeric price used for statistics, revenue events and the bonus calculation in
        /// GetMaxGiveGold, while PriceStr is the text shown to the player.
        /// </summary>
        public float Price { get; set; }
        public PurchaseMethod PayType { get; set; }

        /// <summary>
        /// Coins credited by OnBuyCoinPackageSuccess when this option is bought.
        /// </summary>
        public int GiveCoins { get; set; }

        /// <summary>
        /// Back reference to the owning item; AddPaymentSubItem sets it, and Update reads
        /// PayItem.PayIndex from it.
        /// </summary>
        public PaymentItem PayItem;

        /// <summary>
        /// Sort key filled from the product map passed to RefreshAvailableProducts; lower values
        /// win in GetMinOrderSubItem, GetMinSubOrder and GetMinOrderItem.
        /// </summary>
        public int Order { get; set; }

		/// <summary>
		/// When greater than the current HeartManager.MaxHeartCount and the environment allows
		/// extra hearts, a purchase raises the heart cap to exactly this value.
		/// </summary>
		public int AddMaxHeartCount;
		public string SdkPayType { get; set; }


	}

	/// <summary>
	/// A catalogue entry identified by PayIndex, holding at most one PaymentSubItem per purchase
	/// method.
	/// </summary>
	public class PaymentItem
	{
		public PaymentItem()
		{
			SubItems = new Dictionary<PurchaseMethod, PaymentSubItem>();
		}

		/// <summary>
		/// Unique key of the item: the second AddPaymentItem overload rejects duplicates, and
		/// lookups return the first match.
		/// </summary>
		public int PayIndex { get; set; }
		public string ItemName { get; set; }

		//不同支付方式的选项
		public Dictionary<PurchaseMethod, PaymentSubItem> SubItems { get; set; }

		/// <summary>
		/// Marks an item as a coin package; only these items are listed by GetShopStoreCoinsPackage
		/// and counted by GetShopStoreCoinsPackageCount. It also picks between the "CoinPack" and
		/// "GiftBag" labels in payment statistics.
		/// </summary>
		public bool CoinPackage { get; set; }
        public string adjustKey { get; set; }
        /// <summary>
        /// Subscription items are registered with the store through AddSubscribe rather than
        /// AddProduct, and they are left out of the business event in PaymentSuccessStatistics.
        /// </summary>
        public bool isSubscription { get; set; }

		/// <summary>
		/// Creates the option for one purchase method and links it to this item.
		/// </summary>
		public PaymentSubItem AddPaymentSubItem(string productId, string priceStr, float price, PurchaseMethod payType, int coins)
		{
			PaymentSubItem psi = new PaymentSubItem()
			{
				ProductId = productId,
				PriceStr = priceStr,
				Price = price,
				GiveCoins = coins,
				PayItem = this,
				PayType = payType
			};
			// Dictionary.Add throws when this item already has an option for the same method, so
			// each method can be registered once per item.
			SubItems.Add(payType, psi);
			return psi;
		}

		/// <summary>
		/// Returns the option for the manager's current PayingMethod; the dictionary indexer throws
		/// KeyNotFoundException when the item has no option for that method.
		/// </summary>
		public PaymentSubItem GetDefaultSubItem()
		{
			return SubItems[PaymentManager.GetInstance().PayingMethod];
		}

		/// <summary>
		/// Linear scan that keeps the first option with the strictly smallest Order, so ties keep
		/// whichever the dictionary yields first; returns null when the item has no options.
		/// </summary>
		public PaymentSubItem GetMinOrderSubItem()
		{
			PaymentSubItem res = null;
			foreach (PaymentSubItem psi in SubItems.Values)
			{
				if (res == null)
				{
					res = psi;
				}
				else
				{
					if (psi.Order < res.Order)
					{
						res = psi;
					}
				}
			}
			return res;
		}

		/// <summary>
		/// Same scan as GetMinOrderSubItem but returns the number itself, starting at 9999. An item
		/// without options therefore reports 9999, and an item with Orders 4 and 2 reports 2.
		/// </summary>
		public int GetMinSubOrder()
		{
			int min = 9999;
			foreach (PaymentSubItem psi in SubItems.Values)
			{
				if (psi.Order < min)
				{
					min = psi.Order;
				}
			}
			return min;
		}
	}

    public enum PaymentGiveType
    {
        Gold,
		HeartLimit = 3,
    }

	/// <summary>
	/// Single shared instance, set by the constructor and created lazily in GetInstance.
	/// </summary>
	private static PaymentManager m_instance = null;

	/// <summary>
	/// Coin balance held as an ObscuredInt from the anti-cheat library; it is kept in step with the
	/// "Coins" DB key and with LocalUser.Current.Coins on every change.
	/// </summary>
	ObscuredInt m_coinCount = 0;
	/// <summary>
	/// Not set in this class; BuyCoins, BuyItem and BuyGiftBag refuse to purchase while it is
	/// false.
	/// </summary>
	public bool InitPaymentSDKResult = false;
    /// <summary>
    /// When true, Init registers the products but leaves InitPayment for a later call such as
    /// Reconnect.
    /// </summary>
    public static bool DelayInit;
    /// <summary>
    /// The catalogue; its order is the insertion order of AddPaymentItem, and
    /// RefreshAvailableProducts removes entries from it.
    /// </summary>
    List<PaymentItem> PaymentItems = new List<PaymentItem>();

	PayImplement m_payImplement;
	public long CurPurchasingOrder;

    public PaymentManager()
    {
        m_instance = this;
    }

	/// <summary>
	/// Default purchase method, used whenever a caller passes PurchaseMethod.None or uses the
	/// single-method helpers.
	/// </summary>
	private PurchaseMethod m_payingMethod;
	/// <summary>
	/// 支付方式
	/// </summary>
	public PurchaseMethod PayingMethod {
		get { return m_payingMethod; }
		set { 
			m_payingMethod = value;
			Debug.Log ("[Payment]-------------------------------------- PayingMethod = " + value);
		}
	}

    public PayPriority PaymentPriority;

    /// <summary>
    /// Callback of the purchase in progress; Update fires it for the first queued success and then
    /// clears it.
    /// </summary>
    Action m_buyCallback;
    /// <summary>
    /// Shared by RegisterSubscriptionCallBack and Restore, so a restore replaces the registered
    /// success callback, and OnRestore leaves it null.
    /// </summary>
    Action m_subscriptionCallback;
    Action m_subscriptionCancelCallback;

    /// <summary>
    /// Item and option chosen by Pay. They stay set until Update has handled the queued purchases,
    /// because OnBuyCoinPackageSuccess and PaymentSuccessStatistics read them at that point.
    /// </summary>
    PaymentItem m_currentPayingItem;

    PaymentSubItem m_currentPayingSubItem;

    /// <summary>
    /// Looked up in Update when a purchase succeeds with no pending buy callback; this class never
    /// adds entries to it.
    /// </summary>
    Dictionary<int, Action> m_defaultCallBackMap = new Dictionary<int, Action>();



    /// <summary>
    /// Lifetime purchase totals kept in static fields; Update adds to them and writes them to DB
    /// keys of the same names.
    /// </summary>
    public static float PurchaseInTotal = 0;
    public static int PurchaseCount = 0;
    public static DateTime PurchaseTime = DateTime.MinValue;
    public static int PurchaseStage = 0;

    /// <summary>
    /// Lazy accessor; the constructor itself stores the new object in m_instance, so the result of
    /// the new expression can be discarded.
    /// </summary>
    public static PaymentManager GetInstance()
    {
        if (m_instance == null)
        {
            new PaymentManager();
        }

        return m_instance;
    }

    public void RenewSubscriptions()
    {
        m_payImplement.RenewSubscriptions();
    }

	//应用启动时，从后台购买系统刷新的支付信息
	public void RefreshAvailableProducts(Dictionary<string, int> productsMap)
	{
		// Drops every option whose ProductId is missing from productsMap and copies the mapped
		// order onto the rest. Editing a collection invalidates its running foreach, so each
		// removal breaks out, sets changed, and the method calls itself to start over. It recurses
		// once per removal and ends on the first pass that changes nothing.
		bool changed = false;
		foreach (PaymentItem pi in PaymentItems)
		{
			foreach (KeyValuePair<PurchaseMethod, PaymentSubItem> kv in pi.SubItems)
			{
				int order = 0;
				if (!productsMap.TryGetValue(kv.Value.ProductId, out order))
				{
					// Removing the key invalidates the enumeration over pi.SubItems, so the break
					// right after it is required.
					pi.SubItems.Remove(kv.Key);
					changed = true;
					break;
				}
				else
				{
					pi.SubItems[kv.Key].Order = order;
				}
			}
			// An item left with no options is removed from the catalogue; the break leaves the
			// outer foreach, which removing from PaymentItems has just invalidated.
			if (pi.SubItems.Count == 0)
			{
				PaymentItems.Remove(pi);
				changed = true;
				break;
			}
		}

		if (changed)
		{
			RefreshAvailableProducts(productsMap);
		}
	}

    /// <summary>
    /// Queue of product ids reported as purchased, mapped to their receipt strings; OnPurchased
    /// fills it and Update drains it.
    /// </summary>
    private Dictionary<string, string> m_purchaseSucceedList = new Dictionary<string, string>();
    /// <summary>
    /// Coins gained and spent per GlobalVars.ResourceSource, summed by AddCoins and ConsumeCoins
    /// and reported and zeroed by SubmitDataToAnalytics.
    /// </summary>
    private Dictionary<string, int> m_conisGetAnalyticsData = new Dictionary<string, int>();
    private Dictionary<string, int> m_conisConsumeAnalyticsData = new Dictionary<string, int>();
    /// <summary>
    /// Counts coin movements recorded since the last submission; SubmitDataToAnalytics does nothing
    /// while it is zero.
    /// </summary>
    private int m_analyticsCounter = 0;
    private bool m_isLockOrder = false;
    private string faileAdid = string.Empty;
    private string cancelAdid = string.Empty;
    /// <summary>
    /// Scratch list for SubmitDataToAnalytics, so that no dictionary is changed while its keys are
    /// being enumerated.
    /// </summary>
    private List<string> m_tmp = new List<string>();


    /// <summary>
    /// Loads the saved coin balance, creates the store implementation and registers the catalogue
    /// with it. Only items added before this call get registered, because AddProductsToPayImplement
    /// walks PaymentItems only here.
    /// </summary>
    public void Init()
    {
        // The ad placement names used after a failed or cancelled purchase are only filled in when
        // the cloud option is on; otherwise they stay empty.
        if (GameEnviroment.Instance.OpenUpltvCloud)
        {
            faileAdid = "purchaseFailed";
            cancelAdid = "purchaseCancel";
        }

		m_coinCount = DB.GetInt("Coins");
		LocalUser.Current.Coins=m_coinCount;

		m_payImplement = new IAPManager();
	

        AddProductsToPayImplement();
        // InitPayment is skipped when DelayInit is set; Reconnect, or Pay after a failed init,
        // starts it later.
        if (m_payImplement != null && !DelayInit)
            m_payImplement.InitPayment();
    }

    /// <summary>
    /// Takes the balance from the local user instead of from the DB, the reverse of ReloadCoins.
    /// </summary>
    public void LoadCoins()
    {
		m_coinCount = LocalUser.Current.Coins;
    }


    /// <summary>
    /// Overwrites each option's display price with the store's price string, keeping the registered
    /// text whenever the store returns an empty string for that product.
    /// </summary>
    public void OnInitSucceed()
    {
        foreach (PaymentItem pi in PaymentItems)
        {
            foreach (KeyValuePair<PurchaseMethod, PaymentSubItem> kv in pi.SubItems)
            {
                string curPrice = m_payImplement.GetProductPrice(kv.Value.ProductId);
                if (curPrice != string.Empty)
                {
                    kv.Value.PriceStr = curPrice;
                }
            }
        }
    }

	//把所有商品加入支付管理中，给支付模块初始化相关的id
	void AddProductsToPayImplement()
	{
		// Each option's product id is registered separately, so an item with options for two
		// methods registers two ids.
		foreach (PaymentItem pi in PaymentItems)
		{
			foreach (KeyValuePair<PurchaseMethod, PaymentSubItem> kv in pi.SubItems)
			{
                if (pi.isSubscription)
                {
                    m_payImplement.AddSubscribe(kv.Value.ProductId);
                    continue;
                }
                m_payImplement.AddProduct(kv.Value.ProductId);
            }
		}
	}


	public PayImplement CurremtPayImplement {
		get {
			return m_payImplement;
		}
	}

	//添加商品/并没有代表一个商品数据结构的。
	public PaymentItem AddPaymentItem(int payindex, string itemName, string productId, string priceStr, float price, int coins, PurchaseMethod payType = PurchaseMethod.None)
	{
		// The method falls back to the current PayingMethod, so calls made before PayingMethod is
		// set register options under its current value.
		if(payType == PurchaseMethod.None)
		{
			payType = PayingMethod;
		}

		// Finds an existing item with this index, where the last match wins, so repeated calls add
		// one option per method to the same item. Adding a method that already exists throws from
		// AddPaymentSubItem.
		PaymentItem pi = null;
		foreach (PaymentItem tpi in PaymentItems)
		{
			if (tpi.PayIndex == payindex)
			{
				pi = tpi;
			}
		}
		PaymentSubItem psi = null;
        if (pi == null)
        {
			// CoinPackage is decided only when the item is first created: an item whose first
			// option gives 0 coins is never a coin package, even if later options give coins.
			PaymentItems.Add(new PaymentItem() {
                ItemName = itemName,
				PayIndex = payindex,
				CoinPackage = (coins > 0)
            });
			pi = PaymentItems[PaymentItems.Count - 1];
		}

		psi = pi.AddPaymentSubItem(productId, priceStr, price, payType, coins);
		psi.PayItem = pi;
		return pi;
    }

	/// <summary>
	/// Creates an item with no options and throws on a duplicate index. Options are added
	/// afterwards through the other overload or AddPaymentSubItem.
	/// </summary>
	public PaymentItem AddPaymentItem(int payindex, string itemName, bool showInStore = false)
	{
		if (PaymentItems.Count(p => p.PayIndex == payindex) > 0)
		{
            throw new Exception("duplicate payindex!");
        }
        PaymentItems.Add(new PaymentItem() {
            ItemName = itemName,
            PayIndex = payindex,
			CoinPackage = showInStore
        });
		return PaymentItems[PaymentItems.Count - 1];
    }


	public PaymentItem GetPaymentItemByIndex(int payindex)
    {
        for (int i = 0; i < PaymentItems.Count; i++)
        {
            if (PaymentItems[i].PayIndex == payindex)
            {
                return PaymentItems[i];
            }
        }
        return null;
    }

    public PaymentItem GetPaymentItemByName(string name)
    {
        for (int i = 0; i < PaymentItems.Count; i++)
        {
            if (PaymentItems[i].ItemName.Equals(name))
            {
                return PaymentItems[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the option for the current PayingMethod, or null when the index is unknown or the
    /// item lacks that method.
    /// </summary>
    public PaymentSubItem GetPaymentSubItem(int payindex) //单一支付方式调用
    {
        return PaymentItems.Where(p => p.PayIndex == payindex && p.SubItems.ContainsKey(PayingMethod)).Select(p=>p.SubItems[PayingMethod]).FirstOrDefault();
    }

	/// <summary>
	/// Like the single-method lookup but takes an explicit method; both misses return null.
	/// </summary>
	public PaymentSubItem GetPaymentSubItem(int payindex, PurchaseMethod payMethod)//多支付方式调用
    {
        var PaymentItem = PaymentItems.FirstOrDefault(p => p.PayIndex == payindex);
        if (PaymentItem == null)
            return null;
        if (PaymentItem.SubItems.ContainsKey(payMethod))
            return PaymentItem.SubItems[payMethod];
        return null;
    }

    /// <summary>
    /// Linear search over every option of every item; the first matching product id wins, and null
    /// is returned when there is none.
    /// </summary>
    public PaymentSubItem GetPaymentItemProductID(string id)
    {
        foreach (PaymentItem pi in PaymentItems)
        {
            foreach (KeyValuePair<PurchaseMethod, PaymentSubItem> kv in pi.SubItems)
            {
                if (kv.Value.ProductId == id)
                {
                    return kv.Value;
                }
            }

        }

        return null;
    }

    /// <summary>
    /// Starts the store initialization again, for example after a failed init or when Init skipped
    /// it because of DelayInit.
    /// </summary>
    public void Reconnect()
    {
        if (m_payImplement != null)
        {
            m_payImplement.InitPayment();
        }
    }

    public void ReloadCoins()
    {
        m_coinCount = DB.GetInt("Coins");
        LocalUser.Current.Coins = m_coinCount;
    }

    /// <summary>
    /// Returns false for an unknown index. A known item without an option for PayingMethod throws
    /// from the dictionary indexer.
    /// </summary>
    public bool IsSubscribe(int payindex)
    {
        PaymentItem psi = GetPaymentItemByIndex(payindex);
        if (psi == null)
        {
            return false;
        }

        return m_payImplement.CheckSubscribe(psi.SubItems[PayingMethod].ProductId);
    }

    /// <summary>
    /// Returns the remaining subscription time stored under a per-product DB key, defaulting to 0
    /// when the key is absent, and -1 when the product is not subscribed.
    /// </summary>
    public long SubscribeLeftTime(int payindex)
    {
        if (IsSubscribe(payindex))
        {
            PaymentItem psi = GetPaymentItemByIndex(payindex);
            if (psi == null)
            {
                return -1;
            }

            return DB.GetLong("SubscriptionLeftTime_" + psi.SubItems[PayingMethod].ProductId, 0);

        }

        return -1;
    }



    /// <summary>
    /// Asks the store whether the current-method product of the item is in a free trial, and
    /// returns false for an unknown index.
    /// </summary>
    public bool IsFreeTrial(int payindex)
    {
        PaymentItem psi = GetPaymentItemByIndex(payindex);
        if (psi == null)
        {
            return false;
        }
        return m_payImplement.IsFreeTrial(psi.SubItems[PayingMethod].ProductId);
    }

    /// <summary>
    /// Counts below 1 are ignored, so zero or negative amounts can never lower the balance through
    /// this method.
    /// </summary>
    public void AddCoins(int count, bool bPlaySound = true)
    {
        if (count < 1)
            return;
        if (GlobalVars.UseSFX && bPlaySound)
        {
            AudioController.Play("Purchase");
        }

		// The new balance is written to the DB and saved at once, then mirrored to the local user.
		m_coinCount += count;
		DB.SetInt("Coins", m_coinCount);
		DB.Save();
		LocalUser.Current.Coins = m_coinCount;

        // Rising above 100 coins clears the low-coins timestamp that ConsumeCoins sets. A balance
        // of exactly 100 neither sets nor clears it.
        if (m_coinCount > 100)
            DB.DeleteKey("LowCoinsTime");


        // Gains are summed per resource source for the next SubmitDataToAnalytics; they are not
        // recorded while the source is empty.
        if (!string.IsNullOrEmpty(GlobalVars.ResourceSource))
        {
            m_analyticsCounter++;
            if (m_conisGetAnalyticsData.ContainsKey(GlobalVars.ResourceSource))
            {
                m_conisGetAnalyticsData[GlobalVars.ResourceSource] += count;
            }
            else
            {
                m_conisGetAnalyticsData.Add(GlobalVars.ResourceSource, count);
            }

        }

        // Riddle flows report the stage as "stage_sublevel" instead of the global stage number.
        string curStage = GlobalVars.CurStageNum.ToString();
        if (GlobalVars.CurAppFlow == TAppFlow.RiddleScreen || GlobalVars.CurAppFlow == TAppFlow.GameMode_Riddle)
        {
            curStage = RiddleManager.Singleton.CurStageNum + "_" + RiddleManager.Singleton.CurSubLevel;
        }

        // Tracking record of the coin change; the O field is 0 for a gain here and 1 for a spend
        // in ConsumeCoins.
        UnityEngine.Analytics.NormetiaAnalysis.Instance.trackString("T0G"
            , "[U:" + GlobalVars.GetDeviceId() + "`M:" + GlobalVars.CurAppFlow.ToInt() + "`G:" + curStage + "`E:" + GlobalVars.ResourceSource + "`I:coin" + "`C:" + count + "`A:" + m_coinCount + "`O:0" + "^]");
    }

    /// <summary>
    /// Returns true only when the coins were actually deducted; non-positive counts, an implausibly
    /// large balance and a balance below the count all return false and leave it unchanged.
    /// </summary>
    public bool ConsumeCoins(int count) 
    {
        if (count <= 0)
        {
            return false;
        }
        // A balance above 100,000,000 blocks spending entirely and logs an error when analytics is
        // enabled.
        if (m_coinCount > 100000000)
        {
            if (GameEnviroment.Instance.EnableGA) Debug.LogError("Coins Error!!!");
            return false;
        }

        // The balance is written to the DB but, unlike AddCoins, DB.Save is not called here.
        if (m_coinCount >= count)
        {
            m_coinCount -= count;
            LocalUser.Current.GameStatistics.TotalCostGold += count;
            DB.SetInt("Coins", m_coinCount);
            LocalUser.Current.Coins = m_coinCount;

            // Records the time the balance first fell below 100. For example, 150 minus 60 leaves
            // 90 and stores the current ticks, and a later spend keeps the first timestamp because
            // the key already exists.
            if ((m_coinCount < 100) && (!DB.HasKey("LowCoinsTime")))
                DB.SetLong("LowCoinsTime", GlobalVars.TimeNow.Ticks);

            string curStageNum = GlobalVars.CurStageNum.ToString();
            if (GlobalVars.CurAppFlow == TAppFlow.RiddleScreen || GlobalVars.CurAppFlow == TAppFlow.GameMode_Riddle)
            {
                curStageNum = RiddleManager.Singleton.CurStageNum + "_" + RiddleManager.Singleton.CurSubLevel;
            }

            UnityEngine.Analytics.NormetiaAnalysis.Instance.trackString("T0G"
                , "[U:" + GlobalVars.GetDeviceId() + "`M:" + GlobalVars.CurAppFlow.ToInt() + "`G:" + curStageNum + "`E:" + GlobalVars.ResourceSource + "`I:coin" + "`C:" + count + "`A:" + m_coinCount + "`O:1" + "^]");

            if (FestivalManager.Instance.isFestivalMode)
            {
                FestivalManager.Instance.CoinConsumeAnalytics(count);
            }

            // Spends are summed per resource source, like the gains in AddCoins.
            if (!string.IsNullOrEmpty(GlobalVars.ResourceSource))
            {
                m_analyticsCounter++;
                if (m_conisConsumeAnalyticsData.ContainsKey(GlobalVars.ResourceSource))
                {
                    m_conisConsumeAnalyticsData[GlobalVars.ResourceSource] += count;
                }
                else
                {
                    m_conisConsumeAnalyticsData.Add(GlobalVars.ResourceSource, count);
                }
            }

            return true;
        }

        return false;
    }

	//账户余额不够，买金币
	public void BuyCoins(int index,PurchaseMethod payType = PurchaseMethod.None, Action callback = null)
    {
        // Every buy entry point first refuses when the store is hidden.
        if (GameEnviroment.Instance.HideStore == 1)
        {
            UIMessageBox.Show(Localization.Get("StoreHided"));
            return;
        }

        // When the SDK has not finished initializing, a message is shown. Closing it during a game
        // either reopens the end-of-game UI, when the stage has no step limit and the fail reason
        // is StepLimit, or resumes play.
        if (!InitPaymentSDKResult)
        {
            UIMessageBox.Show(Localization.Get("PaymentNotReady"), true,
            () =>
            {
                if (GlobalVars.CurAppFlow == TAppFlow.GameMode_Normal || GlobalVars.CurAppFlow == TAppFlow.GameMode_Challenge || GlobalVars.CurAppFlow == TAppFlow.GameMode_Riddle)
                {
                    if(GameLogic.Singleton.PlayingStageData.StepLimit == 0 &&
                        GameLogic.Singleton.GetFailReason() == TGameFailReason.StepLimit)
                    {
                        GameState.Instance.PopUpGameEndUI();
                    }
                    else
                        GameLogic.Singleton.ResumeGame(true);
                }
            });
            return;
        }

        // Without a callback a coin purchase credits the coins and shows the success message
        // through OnBuyCoinPackageSuccess.
        if (callback == null)
		{
			callback = OnBuyCoinPackageSuccess;
		}

		Pay(index, callback, payType);
    }

    

	/// <summary>
    /// 购买物品，包括充值
    /// </summary>
    /// <param name="index"></param>
    /// <param name="callback"></param>
	public void BuyItem(int index, Action callback = null, PurchaseMethod payType = PurchaseMethod.None)
    {
        if (GameEnviroment.Instance.HideStore == 1)
        {
            UIMessageBox.Show(Localization.Get("StoreHided"));
            return;
        }

        if (!InitPaymentSDKResult)
        {
            UIMessageBox.Show(Localization.Get("PaymentNotReady"), true,
            () =>
            {
                if (GlobalVars.CurAppFlow == TAppFlow.GameMode_Normal || GlobalVars.CurAppFlow == TAppFlow.GameMode_Challenge
                    || GlobalVars.CurAppFlow == TAppFlow.GameMode_Riddle)
                {
                    if (GameLogic.Singleton.PlayingStageData.StepLimit == 0 &&
                        GameLogic.Singleton.GetFailReason() == TGameFailReason.StepLimit)
                    {
                        GameState.Instance.PopUpGameEndUI();
                    }
                    else
                        GameLogic.Singleton.ResumeGame(true);
                }
            });
            return;
        }

		// Same checks as BuyCoins but with no default callback, so a successful purchase with a
		// null callback only updates statistics in Update.
		Pay(index, callback, payType);
    }

	/// <summary>
	/// Identical to BuyItem.
	/// </summary>
	public void BuyGiftBag(int index,Action callback = null, PurchaseMethod payType = PurchaseMethod.None)
	{
		if (GameEnviroment.Instance.HideStore == 1)
		{
            UIMessageBox.Show(Localization.Get("StoreHided"));
			return;
		}

        if (!InitPaymentSDKResult)
        {
            UIMessageBox.Show(Localization.Get("PaymentNotReady"), true,
			() =>
            {
                if (GlobalVars.CurAppFlow == TAppFlow.GameMode_Normal || GlobalVars.CurAppFlow == TAppFlow.GameMode_Challenge
                    || GlobalVars.CurAppFlow == TAppFlow.GameMode_Riddle)
                {
                    if (GameLogic.Singleton.PlayingStageData.StepLimit == 0 &&
                        GameLogic.Singleton.GetFailReason() == TGameFailReason.StepLimit)
                    {
                        GameState.Instance.PopUpGameEndUI();
                    }
                    else
                        GameLogic.Singleton.ResumeGame(true);
                }
			});
			return;
		}

		Pay(index, callback, payType);
	}

	/// <summary>
	/// Checks only the hidden-store flag; unlike the other buy methods it does not wait for
	/// InitPaymentSDKResult.
	/// </summary>
	public void BuySubscribe(int index, Action callback = null, PurchaseMethod payType = PurchaseMethod.None)
    {

        if (GameEnviroment.Instance.HideStore == 1)
        {
            UIMessageBox.Show(Localization.Get("StoreHided"));
            return;
        }

		Pay(index, callback, payType);
    }
    //restore the subscription already owned
    public void Restore(Action callback)
    {
        // The callback replaces any success callback set by RegisterSubscriptionCallBack and runs
        // from OnRestore.
        m_subscriptionCallback = callback;
        UIWindowManager.Singleton.GetUIWindow<UIWait>().StartWait(60, "Wait to Restore!");
        // The 60-second wait UI stays up until OnRestore or OnUpdateSubscriptionDate ends it.
        m_payImplement.RestorePurchases();
    }
    //subscription restored

    public void OnRestore(string productId, string receipt = "")
    {
		Debug.Log("payment productID:" + productId); 
		// Ends the restore wait and runs the stored success callback at most once, since it is
		// cleared right after.
		UIWindowManager.Singleton.GetUIWindow<UIWait>().EndWait();
        if (m_subscriptionCallback != null)
        {
            m_subscriptionCallback();
        }
        m_subscriptionCallback = null;
    }

    /// <summary>
    /// Both callbacks are used by OnUpdateSubscriptionDate; the success callback is also replaced
    /// by Restore and cleared by OnRestore.
    /// </summary>
    public void RegisterSubscriptionCallBack(Action sucCallBack, Action cancelCallBack)
    {
		Debug.Log ("RegisterSubscriptionCallBack");
        m_subscriptionCallback = sucCallBack;
        m_subscriptionCancelCallback = cancelCallBack;
    }

    public bool CheckBook(int index, Action callback = null)
    {
        return false;
    }
    public void RegisterDefaultCallBack(int index, Action callback)
    {
    }

    public void Pay(int index, Action callback = null, PurchaseMethod payMethod = PurchaseMethod.None)
    {
        // A failed init is retried and the purchase is dropped without any callback, so the player
        // must start it again. While init is still running the request is ignored the same way.
        if (m_payImplement != null && m_payImplement.GetInitState() == PayImplementState.InitFailue)
        {
            m_payImplement.InitPayment();
            return;
        }
		if (m_payImplement != null && m_payImplement.GetInitState() == PayImplementState.Initing)
		{
			return;
		}
        // The chosen item and option stay in shared fields until Update finishes handling the
        // result.
        m_currentPayingItem = GetPaymentItemByIndex(index);

		if (payMethod == PurchaseMethod.None)
		{
            payMethod = PayingMethod;
		}

		// When the requested method has no option, the first option in dictionary order is used
		// instead. An item with no options returns quietly and leaves m_currentPayingSubItem as
		// the failed TryGetValue left it.
		if (!m_currentPayingItem.SubItems.TryGetValue(payMethod, out m_currentPayingSubItem))
		{
			Debug.Log("PayingMethod " + payMethod + "  in " + m_currentPayingItem.ItemName + "  is not available!");
            if (m_currentPayingItem.SubItems.Count > 0)
            {
                m_currentPayingSubItem = m_currentPayingItem.SubItems.Values.FirstOrDefault();
            }
            else
            {
                return;
            }
            Debug.Log("Change to " + m_currentPayingSubItem.PayType);
        }
        Debug.Log("[Payment] index = " + index + "  itemName = " + m_currentPayingItem.ItemName 
            + "  payindex = " + m_currentPayingItem.PayIndex);
        // Only one callback is kept, so a second Pay before the first completes replaces it.
        m_buyCallback = callback;
        if (m_currentPayingItem == null)
        {
            throw new Exception("Payment method =" + PayingMethod.ToString() + " index="+index+"  not found");
        }

        if (m_payImplement.IsShowWaitUI())
        {
            UIWindowManager.Singleton.GetUIWindow<UIWait>().StartWait(60, Localization.Get("UIPayWait"));
        }
        // Resume ads are turned off for the store round trip and turned back on by OnPurchased,
        // OnPurchaseFailed or OnPurchaseCanceled.
        GlobalVars.Ads.SetResumeAdOff(true);
        // The result arrives asynchronously through OnPurchased, OnPurchaseFailed or
        // OnPurchaseCanceled.
        m_payImplement.Purchase(m_currentPayingSubItem.ProductId, m_currentPayingSubItem.PayType, string.Empty);
        UnityEngine.Analytics.NormetiaAnalysis.Instance.trackString("T0D"
            , "[M:" + GlobalVars.CurAppFlow.ToInt() + "`G:" + GlobalVars.CurStageNum + "`S:" + GlobalVars.ResourceSource + "`I:" + m_currentPayingItem.ItemName
            + "^]");
    }

	/// <summary>
	/// Options for the current PayingMethod of every coin-package item, in catalogue order; items
	/// without that method are left out.
	/// </summary>
	public List<PaymentSubItem> GetShopStoreCoinsPackage()
	{
		return PaymentItems.Where(p=>p.CoinPackage).Where(p=>p.SubItems.ContainsKey(PayingMethod)).Select(p=>p.SubItems[PayingMethod]).ToList();
	}

	public List<PaymentSubItem> GetShopStoreCoinsPackage(PurchaseMethod method)
	{
        return PaymentItems.Where(p => p.CoinPackage).Where(p => p.SubItems.ContainsKey(method)).Select(p => p.SubItems[method]).ToList();
    }

	/// <summary>
	/// Largest bonus over a rate of ten coins per price unit. Options giving 120 coins at 9.99 (120
	/// - 99 = 21) and 60 coins at 4.99 (60 - 49 = 11) yield 21. The empty check returns 0 because
	/// Max throws on an empty sequence.
	/// </summary>
	public int GetMaxGiveGold(PurchaseMethod method)
	{
		var ls = GetShopStoreCoinsPackage(method);
		if(ls.Count > 0)
		{
			return ls.Max(p => p.GiveCoins - (int)(p.Price * 10));
		}
		return 0;
	}

	/// <summary>
	/// Counts every coin-package item, including those without an option for the current method, so
	/// it can exceed the length of GetShopStoreCoinsPackage.
	/// </summary>
	public int GetShopStoreCoinsPackageCount()
    {
		return PaymentItems.Where(p => p.CoinPackage).Count();
    }

	/// <summary>
	/// Only queues the success; crediting and callbacks happen on the next Update.
	/// </summary>
	public void OnPurchased(string productID, string receipt = "")
    {
		Debug.Log("payment productID:" + productID);

        GlobalVars.Ads.SetResumeAdOff(false);
        // A product id already in the queue is ignored, so its first receipt is kept and it is
        // handled once per drain.
        if (!m_purchaseSucceedList.ContainsKey(productID))
        {
            m_purchaseSucceedList.Add(productID, receipt);
        }
    }

    /// <summary>
    /// Ends the wait UI and picks one subscription outcome; the checks run in order and the first
    /// match returns true.
    /// </summary>
    public bool OnUpdateSubscriptionDate(DateTime expiredDate, DateTime cancelDate)
    {
        Debug.Log("OnUpdateSubscriptionDate + ex=" + expiredDate.ToString() + " cancel = " + cancelDate.ToString());
        UIWindowManager.Singleton.GetUIWindow<UIWait>().EndWait();

        // A cancel date at or after the year threshold counts as a cancellation;
        // DateTime.MinValue, with year 1, never does.
        if (cancelDate.Year >= 2017)
        {
            m_subscriptionCancelCallback();
            return true;
        }

        // An expired subscription while the local user still has VIP days (GetVipDays above -1)
        // also runs the cancel callback.
        if (expiredDate < DateTime.Now && LocalUser.Current.GetVipDays() > -1)
        {
            m_subscriptionCancelCallback();
            return true;
        }

        // A user without VIP days and with a valid subscription gets the success callback; when no
        // branch applies, false is returned.
        if (LocalUser.Current.GetVipDays() < 0)
        {
            m_subscriptionCallback();
            return true;
        }
        return false;
    }

	/// <summary>
    /// 购买失败
    /// </summary>
    public void OnPurchaseFailed(string productID, string receipt = "")
    {
        // The cleanup runs only once the player closes the failure message.
        UIWindowManager.Singleton.GetUIWindow<UIWait>().EndWait();
        UIMessageBox.Show(Localization.Get("PurchaseFailed"), true,
            () =>
            {
                if (GlobalVars.CurAppFlow == TAppFlow.GameMode_Normal || GlobalVars.CurAppFlow == TAppFlow.GameMode_Challenge
                    || GlobalVars.CurAppFlow == TAppFlow.GameMode_Riddle)
                {
                    if (GameLogic.Singleton.PlayingStageData.StepLimit == 0 &&
                        GameLogic.Singleton.GetFailReason() == TGameFailReason.StepLimit)
                    {
                        GameState.Instance.PopUpGameEndUI();
                    }
                    else
                        GameLogic.Singleton.ResumeGame(true);
                }

                // Records the attempt with a zero amount in the user's pay score.
                LocalUser.Current.ChangePayScore(PayScores.TryToBuy, 0);
                
				GlobalVars.Ads.SetResumeAdOff(false);
				// The interstitial is only attempted when ads have not been removed, and the
				// events are logged only when an ad was actually shown and analytics is enabled.
				if (GlobalVars.Ads.HasBuyRemoveAds == false && GlobalVars.Ads.ShowInsertAD(false, faileAdid) && GameEnviroment.Instance.EnableGA) 
                {
                    GameAnalyticsSDK.Wrapper.GA_Wrapper.AddDesignEvent("Ads:PurchaseFailed", null);
                    UnityEngine.Analytics.AnalyticsEvent.Custom("Ads:PurchaseFailed",null);
                }

            });


    }

    /// <summary>
    /// 购买取消
    /// </summary>
    public void OnPurchaseCanceled()
    {
        // Same cleanup as OnPurchaseFailed, but it runs right away rather than after the message
        // is closed.
        UIWindowManager.Singleton.GetUIWindow<UIWait>().EndWait();
        UIMessageBox.Show(Localization.Get("PurchaseCancelled"), true,
			null);

        if (GlobalVars.CurAppFlow == TAppFlow.GameMode_Normal || GlobalVars.CurAppFlow == TAppFlow.GameMode_Challenge
            || GlobalVars.CurAppFlow == TAppFlow.GameMode_Riddle)
        {
            if (GameLogic.Singleton.PlayingStageData.StepLimit == 0 &&
                GameLogic.Singleton.GetFailReason() == TGameFailReason.StepLimit)
            {
                GameState.Instance.PopUpGameEndUI();
            }
            else
                GameLogic.Singleton.ResumeGame(true);
        }

        LocalUser.Current.ChangePayScore(PayScores.TryToBuy, 0);

		GlobalVars.Ads.SetResumeAdOff(false);
		if (GlobalVars.Ads.HasBuyRemoveAds == false && GlobalVars.Ads.ShowInsertAD(false, cancelAdid) && GameEnviroment.Instance.EnableGA) 
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.AddDesignEvent("Ads:PurchaseCancel", null);
            UnityEngine.Analytics.AnalyticsEvent.Custom("Ads:PurchaseCancel", null);
        }
    }

    /// <summary>
    /// Parameterless form so it can be used as an Action, and the default buy callback in BuyCoins.
    /// </summary>
    public void OnBuyCoinPackageSuccess()
    {
		OnBuyCoinPackageSuccess(true);
	}

	/// <summary>
	/// Reads m_currentPayingSubItem, so it only works while Update is handling the purchase, before
	/// those fields are cleared.
	/// </summary>
	public void OnBuyCoinPackageSuccess(bool isShowMessage)
	{
		int addGold = 0;

		addGold += m_currentPayingSubItem.GiveCoins;

		AddCoins(m_currentPayingSubItem.GiveCoins);

		int addHeartCount = 0;

		// Raises the heart cap only upward. With MaxHeartCount 5 and an option value of 6 the cap
		// becomes 6, is saved, and the heart variant of the message is shown; with MaxHeartCount 6
		// nothing changes.
		if(m_currentPayingSubItem.AddMaxHeartCount > 0 && 
           GameEnviroment.Instance.PurchaseExtraHeart && 
           HeartManager.MaxHeartCount < m_currentPayingSubItem.AddMaxHeartCount)
		{
			//add
			HeartManager.MaxHeartCount = m_currentPayingSubItem.AddMaxHeartCount;
			addHeartCount = m_currentPayingSubItem.AddMaxHeartCount;
            DB.SetInt("MaxHeartCount", HeartManager.MaxHeartCount);
		}

		if(isShowMessage)
		{
			if(addHeartCount > 0)
			{
				UIMessageBox.Show(string.Format(Localization.Get("PurchaseSucceedAndAddHeardTo6"),addGold), false);
			}
			else
			{
                UIMessageBox.Show(string.Format(Localization.Get("PurchaseSucceed"), addGold), false);
            }
        }
	}

    /// <summary>
    /// Item of the purchase in progress; null after Update has handled a success, or when no
    /// purchase has been made.
    /// </summary>
    public PaymentItem GetCurrentPaymentItem()
    {
        return m_currentPayingItem;
    }

    public PaymentSubItem GetCurrentPaymentSubItem()
    {
        return m_currentPayingSubItem;
    }

    /// <summary>
    /// Drains the success queue; nothing happens until OnPurchased has queued something, and one
    /// call handles every queued product.
    /// </summary>
    public void Update()
    {
        if (m_purchaseSucceedList.Count > 0)
        {
            UIWindowManager.Singleton.GetUIWindow<UIWait>().EndWait();
            foreach (KeyValuePair<string, string> keyPair in m_purchaseSucceedList)
            {
                PaymentSubItem psi = null;
                try
                {
                    // The in-progress option is preferred when its product id matches; otherwise
                    // the option is found by product id, and unknown ids are skipped.
                    if (m_currentPayingSubItem != null && m_currentPayingSubItem.ProductId == keyPair.Key)
                    {
                        psi = m_currentPayingSubItem;
                    }
                    else
                    {
                        psi = GetPaymentItemProductID(keyPair.Key);
                    }

                    if (psi == null)
                    {
                        continue;
                    }


                    // Marks the user as a payer and records gold and the highest single price
                    // paid.
                    if (LocalUser.Current.GameStatistics != null)
                    {
                        LocalUser.Current.GameStatistics.HasPayment = true;
                        LocalUser.Current.GameStatistics.PayGetGolds(psi.PayItem.PayIndex, psi.GiveCoins);

                        if (psi.Price > LocalUser.Current.GameStatistics.MaxPurchase)
                        {
                            LocalUser.Current.GameStatistics.MaxPurchase = psi.Price;
                        }
                    }


                    // Only the first handled entry with a pending callback updates the purchase
                    // totals and statistics, because the callback is cleared after it runs. Later
                    // entries in the same drain go to the default-callback lookup.
                    if (m_buyCallback != null)
                    {
                        PurchaseInTotal += psi.Price;
                        DB.SetFloat("PurchaseInTotal", PurchaseInTotal);
                        // PurchaseCount is increased before PaymentSuccessStatistics, which treats
                        // a value of 1 as the first payment.
                        DB.SetInt("PurchaseCount", ++PurchaseCount);
                        DB.SetLong("PurchaseTime", PurchaseTime.Ticks);
                        DB.SetInt("PurchaseStage",LocalUser.Current.StageAvailableCount);
                        PaymentSuccessStatistics(keyPair.Value);

                        // Once lifetime spending reaches the configured threshold, ads are marked
                        // as removed.
                        if (PurchaseInTotal >= GameEnviroment.Instance.PurchaseRemoveAds)
                        {
                            GlobalVars.Ads.HasBuyRemoveAds = true;
                        }

                        m_buyCallback();
                        m_buyCallback = null;
                    }
                    else
                    {
                        Action defaultAct = null;
                        if (m_defaultCallBackMap.TryGetValue(psi.PayItem.PayIndex, out defaultAct))
                        {
                            defaultAct();
                        }
                    }

                    // The pay score uses the price truncated to an int.
                    LocalUser.Current.ChangePayScore(PayScores.Buy, (int)psi.Price);
                    
                }
                catch (Exception e)
                {
                    // Each entry has its own try, so a failure is logged and the remaining entries
                    // are still handled.
                    Debug.LogError(e.ToString());
                }
            }

            // Clearing the current item and option ends the purchase; OnBuyCoinPackageSuccess and
            // PaymentSuccessStatistics can no longer run against them afterwards.
            m_currentPayingItem = null;
            m_currentPayingSubItem = null;
            m_purchaseSucceedList.Clear();

        }
    }

    /// <summary>
    /// Increases the stored payment count and sends revenue events for the in-progress purchase,
    /// reading m_currentPayingItem and m_currentPayingSubItem, which must still be set. Apart from
    /// the count, nothing is sent while analytics is disabled.
    /// </summary>
    private void PaymentSuccessStatistics(string receipt = "")
    {
        
        DB.SetInt("PaymentCount", DB.GetInt("PaymentCount", 0) + 1);

        String payType;
        if (m_currentPayingItem.CoinPackage)
        {
            payType = "CoinPack";
        }
        else
        {
            payType = "GiftBag";
        }
        if (GameEnviroment.Instance.EnableGA)
        {
            if (!string.IsNullOrEmpty(receipt))
            {
                Debug.Log("receipt received");
                // The receipt is parsed as JSON whose "Payload" field is itself a JSON string
                // carrying "json" and "signature" fields; these are passed to the validating
                // revenue calls.
                Newtonsoft.Json.Linq.JObject jo = Newtonsoft.Json.Linq.JObject.Parse(receipt);
                Newtonsoft.Json.Linq.JObject o = Newtonsoft.Json.Linq.JObject.Parse(jo["Payload"].ToString());
                // Only the listed skins send the extra price and signature revenue call.
                if (GameEnviroment.Instance.CurSkin == SkinName.FarmCrush || 
                    GameEnviroment.Instance.CurSkin == SkinName.JellyJam ||
                   GameEnviroment.Instance.CurSkin == SkinName.JewelTemple ||
                   GameEnviroment.Instance.CurSkin == SkinName.DessertCrush ||
                   GameEnviroment.Instance.CurSkin == SkinName.JewelCrush)
                {
                    Adsforce.AdsforceApi.googlePayWithProductPrice(m_currentPayingSubItem.Price.ToString(), GameEnviroment.Instance.Currency, GameEnviroment.Instance.base64Str, o["signature"].ToString(), o["json"].ToString());
                }
                // The payment is attributed to the logged-in social user's id when login
                // succeeded, otherwise to the device id.
                if (SocialLoginManager.Instance.CurrentLoginState == SocialLoginState.Success)
                {
                    UnityEngine.Analytics.NormetiaAnalysis.Instance.logPayment(Facebook.Unity.AccessToken.CurrentAccessToken.UserId, o["json"].ToString(), o["signature"].ToString());
                }
                else
                {
                    UnityEngine.Analytics.NormetiaAnalysis.Instance.logPayment(GlobalVars.GetDeviceId(), o["json"].ToString(), o["signature"].ToString());
                }

                UnityEngine.Analytics.NormetiaAnalysis.Instance.trackString("T0E"
                    , "[U:" + GlobalVars.GetDeviceId() + "`M:" + GlobalVars.CurAppFlow.ToInt() + "`G:" + GlobalVars.CurStageNum + "`S:" + GlobalVars.ResourceSource + "`I:" + m_currentPayingItem.ItemName + "`A:" + m_coinCount + "`C:" + LocalUser.Current.StageAvailableCount + "`D:" + LocalUser.Current.GameStatistics.PlayCount
                    + "^]");


				AppsFlyer.trackRevenueEvent(GlobalVars.ResourceSource, m_currentPayingItem.ItemName, 
                                            m_currentPayingSubItem.Price);

                if (GameEnviroment.Instance.CurSkin == SkinName.FruitBlast)
                {
                    Debug.Log("提交乐逗支付统计");
                    AppsFlyer.trackRevenueEvent(GlobalVars.ResourceSource, m_currentPayingItem.ItemName,
                                                m_currentPayingSubItem.Price);
                    Facebook.Unity.FB.LogAppEvent("EVENT_NAME_PURCHASED", m_currentPayingSubItem.Price);
                }
                //去掉订阅的支付事件统计
                if (m_currentPayingItem.isSubscription == false)
                {
					// The price is sent as an integer in hundredths, truncated, so 2.5 becomes
					// 250.
					GameAnalyticsSDK.GameAnalytics.NewBusinessEventGooglePlay(GameEnviroment.Instance.Currency,
                                                                  (int)(m_currentPayingSubItem.Price * 100),
                                                              payType, m_currentPayingItem.ItemName,
                                                              GlobalVars.ResourceSource,
                                                              o["json"].ToString(),
                                                              o["signature"].ToString());
                }
            }
            else
            {
                //去掉订阅的支付事件统计
                if (m_currentPayingItem.isSubscription == false)
                {
                    GameAnalyticsSDK.GameAnalytics.NewBusinessEvent(GameEnviroment.Instance.Currency,
                                                                  (int)(m_currentPayingSubItem.Price * 100),
                                                                  payType, m_currentPayingItem.ItemName,
                                                                  GlobalVars.ResourceSource);

                }
            }

            

            // PurchaseCount was already increased in Update, so 1 here means this is the first
            // purchase.
            if (PurchaseCount == 1)
            {
                GA_Wrapper.AddDesignEvent("FirstPay:" + GlobalVars.ResourceSource, null);
                Facebook.Unity.FB.LogAppEvent("FirstPayment");
            }
        }
    }

	/// <summary>
	/// Resolves each index to an item, skipping unknown ones, and returns the item whose smallest
	/// option Order is lowest. For items with minimums 3 and 1 the second wins, ties keep the
	/// earlier index, and an empty result gives null.
	/// </summary>
	public PaymentItem GetMinOrderItem(PayIndex[] indexes)
	{
		List<PaymentItem> pis = new List<PaymentItem>();
		for (int i = 0; i<indexes.Length; i++)
		{
            PaymentItem pi = GetPaymentItemByIndex((int)indexes[i]);
			if(pi != null)
			{
				pis.Add(pi);
			}
		}

		PaymentItem minItem = null;
		foreach (PaymentItem pi in pis)
		{
			if (minItem == null)
 			{
				minItem = pi;
			}
			else
			{
				if(pi.GetMinSubOrder() < minItem.GetMinSubOrder())
				{
					minItem = pi;
				}
			}
		}
		return minItem;
	}

	/// <summary>
	/// Same selection as the PayIndex[] overload, for a list of plain int indexes.
	/// </summary>
	public PaymentItem GetMinOrderItem(List<int> indexes)
	{
        List<PaymentItem> pis = new List<PaymentItem>();
        for (int i = 0; i < indexes.Count; i++)
        {
            PaymentItem pi = GetPaymentItemByIndex(indexes[i]);
            if (pi != null)
            {
                pis.Add(pi);
            }
        }

        PaymentItem minItem = null;
        foreach (PaymentItem pi in pis)
        {
            if (minItem == null)
            {
                minItem = pi;
            }
            else
            {
                if (pi.GetMinSubOrder() < minItem.GetMinSubOrder())
                {
                    minItem = pi;
                }
            }
        }
        return minItem;
	}

    /// <summary>
    /// Sends the coin sink and source totals collected since the last call, per resource source and
    /// under a Total name, then zeroes them.
    /// </summary>
    public void SubmitDataToAnalytics()
    {
        if(m_analyticsCounter <= 0)
        {
            return;
        }

        // Only sources with a positive total are sent; their keys are collected and zeroed after
        // the loop, so the dictionary is not changed while its keys are enumerated.
        foreach (string key in m_conisConsumeAnalyticsData.Keys)
        {
            if (m_conisConsumeAnalyticsData[key] > 0)
            {
                GA_Wrapper.AddResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, "Coins", m_conisConsumeAnalyticsData[key], key, "Coins");
                GA_Wrapper.AddDesignEvent("GameResources:Consume:Coins:" + key, m_conisConsumeAnalyticsData[key]);
                GA_Wrapper.AddDesignEvent("GameResources:Consume:Coins:Total", m_conisConsumeAnalyticsData[key]);
                m_tmp.Add(key);
            }

        }

        // Keys stay in the dictionary with a value of 0, so they are skipped until new coins are
        // recorded for them.
        foreach (string key in m_tmp)
        {
            m_conisConsumeAnalyticsData[key] = 0;
        }
        m_tmp.Clear();


        foreach (string key in m_conisGetAnalyticsData.Keys)
        {
            if (m_conisGetAnalyticsData[key] > 0)
            {
                GA_Wrapper.AddResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Coins", m_conisGetAnalyticsData[key], key, "Coins");
                GA_Wrapper.AddDesignEvent("GameResources:Get:Coins:" + key, m_conisGetAnalyticsData[key]);
                GA_Wrapper.AddDesignEvent("GameResources:Get:Coins:Total", m_conisGetAnalyticsData[key]);
                m_tmp.Add(key);
            }
            
        }

        foreach (string key in m_tmp)
        {
            m_conisGetAnalyticsData[key] = 0;
        }
        m_tmp.Clear();

        // Resetting the counter, the resource source and the custom dimensions starts a fresh
        // reporting period.
        m_analyticsCounter = 0;
        GlobalVars.ResourceSource = string.Empty;

        Match3Application.ResetCustomDimensions(); 

    }

}
