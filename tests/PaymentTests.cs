/*
 * Tests the purchase flow from the store window to the grant. UnityPurchasing.StandIn is set per
 * test to succeed, cancel or own a subscription; with none of these set up, a purchase fails.
 * PaymentManager and the store windows are then driven by clicks or direct calls, and time is
 * advanced so the result arrives. Results are read from LocalUser, DB keys and the recorded
 * analytics and ad-call lists, which Start clears once the map has loaded so that only the test's
 * own events remain. Subscription state is rebuilt from receipts when the store initialises, so
 * tests restart or reconnect to see it change.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using GameAnalyticsSDK;
using GameAnalyticsSDK.Wrapper;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using Xunit;
using static GameHarness;

/// <summary>Buying, subscriptions and coins (PaymentManager, IAPManager, the store window, the billing stand-in).</summary>
public class PaymentTests
{
    const string Ui = "NGUIRootUI/CenterAnchor/";
    const string Vip = "com.example.match3.vip.weekly";

    static PaymentManager Pay { get { return PaymentManager.GetInstance(); } }

    static void Start(string save)
    {
        // StandIn is reset before the start so that initialisation reads no earlier test's
        // receipts or queued outcome.
        UnityPurchasing.StandIn.Reset();
        GameHarness.Start(GameHarness.Save(save));
        // The map and the HUD come in.
        GameHarness.Frames(2);
        GA_Wrapper.Events.Clear();
        GameAnalytics.Events.Clear();
        NormetiaAnalysis.Events.Clear();
        AnalyticsEvent.Events.Clear();
        LandeTroADS.Calls.Clear();
    }

    static bool Visible<T>() where T : UIWindow
    {
        return UIWindowManager.Singleton.IsVisible<T>();
    }

    [Fact]
    public void StoreBuyShowsTheWaitWindowThenTheFailedMessage()
    {
        Start("{\"Coins\":\"50\"}");
        GameHarness.Click(Ui + "UIHud/TopLeft/CoinsBoard/AddCoinBtn");
        Assert.True(Visible<UIStore>());
        // Pack0 is the 100-coin pack at $0.99, and Pack5 gives 7500.
        Assert.Equal("$0.99", Label(Ui + "UIStore/Pack0/PriceLabel"));
        Assert.Equal("100", Label(Ui + "UIStore/Pack0/CoinsLabel"));
        Assert.Equal("7500", Label(Ui + "UIStore/Pack5/CoinsLabel"));
        float payScore = LocalUser.Current.PayScore;

        GameHarness.Click(Ui + "UIStore/Pack0/BuyBtn");
        Assert.True(Visible<UIWait>());
        Assert.Equal("Waiting for the payment...", Label(Ui + "UIWait/Text"));
        // The click shows the wait window and logs the purchase start for Coins1 before any result
        // exists.
        Assert.Contains(NormetiaAnalysis.Events, e => e.StartsWith("T0D|") && e.Contains("`I:Coins1^]"));

        Engine.Run(1);
        Assert.False(Visible<UIWait>());
        Assert.True(Visible<UIMessageBox>());
        Assert.Equal("The purchase failed.", Label(Ui + "UIMessageBox/Text"));
        // After one second the failure replaces the wait window; no interstitial is tried yet.
        Assert.DoesNotContain(LandeTroADS.Calls, c => c.StartsWith("ShowInterstitial"));

        GameHarness.Click(Ui + "UIMessageBox/OKBtn");
        Assert.False(Visible<UIMessageBox>());
        Assert.Equal(payScore + 1, LocalUser.Current.PayScore);
        // The interstitial is only tried after the message is dismissed. A failure adds 1 to
        // PayScore and grants nothing.
        Assert.Contains("ShowInterstitial:", LandeTroADS.Calls);
        Assert.Contains("Ads:PurchaseFailed|", GA_Wrapper.Events);
        Assert.Equal(50, LocalUser.Current.Coins);
        Assert.Equal(0, PaymentManager.PurchaseCount);
    }

    [Fact]
    public void PaidCoinPackAddsCoinsAndRecordsThePurchase()
    {
        // A total of 9.5 leaves the next purchase to cross the remove-ads line of 10.
        Start("{\"Coins\":\"50\",\"PurchaseInTotal\":9.5}");
        float payScore = LocalUser.Current.PayScore;
        UnityPurchasing.StandIn.SucceedNextPurchase();

        Pay.BuyCoins((int)PayIndex.Coins1);
        Engine.Run(1);

        Assert.Equal(150, LocalUser.Current.Coins);
        Assert.Equal(150, DB.GetInt("Coins"));
        // 9.5 + 0.99 = 10.49, held both in memory and in DB.
        Assert.Equal(10.49f, PaymentManager.PurchaseInTotal, 3);
        Assert.Equal(10.49f, DB.GetFloat("PurchaseInTotal"), 3);
        Assert.Equal(1, PaymentManager.PurchaseCount);
        Assert.Equal(1, DB.GetInt("PurchaseCount"));
        // A paid purchase adds 5 to PayScore, against 1 for a failure or cancel.
        Assert.Equal(payScore + 5, LocalUser.Current.PayScore);
        // Past PurchaseRemoveAds (10) in total: no more ads.
        Assert.True(GlobalVars.Ads.HasBuyRemoveAds);
        Assert.True(LocalUser.Current.GameStatistics.HasPayment);
        Assert.False(Visible<UIWait>());
        Assert.Equal("Purchase complete! You got 100 coins.", Label(Ui + "UIMessageBox/Text"));
        Assert.Contains(NormetiaAnalysis.Events, e => e.StartsWith("T0E|[U:" + GlobalVars.GetDeviceId()) && e.Contains("`I:Coins1`A:50`"));
        Assert.Contains(NormetiaAnalysis.Events, e => e.StartsWith("logPayment|" + GlobalVars.GetDeviceId() + ",{") && e.EndsWith("," + UnityPurchasing.StandIn.Signature));
        // The business event gives the price in cents, 99.
        Assert.Contains(GameAnalytics.Events, e => e.StartsWith("NewBusinessEventGooglePlay|USD,99,CoinPack,Coins1,"));
        Assert.Contains(GA_Wrapper.Events, e => e.StartsWith("FirstPay:"));

        // The purchase is granted once.
        Engine.Run(1);
        // Another second of updates changes nothing, so one success grants exactly once.
        Assert.Equal(150, LocalUser.Current.Coins);
        Assert.Equal(1, PaymentManager.PurchaseCount);
    }

    [Fact]
    public void CancelledPurchaseShowsItsMessageAndTriesAnInterstitialAtOnce()
    {
        Start("{\"Coins\":\"50\"}");
        float payScore = LocalUser.Current.PayScore;
        UnityPurchasing.StandIn.CancelNextPurchase();

        Pay.BuyCoins((int)PayIndex.Coins2);
        Engine.Run(1);

        Assert.False(Visible<UIWait>());
        Assert.Equal("The purchase was cancelled.", Label(Ui + "UIMessageBox/Text"));
        Assert.Equal(payScore + 1, LocalUser.Current.PayScore);
        // Unlike a failure, a cancel tries the interstitial before the message is dismissed.
        Assert.Contains("ShowInterstitial:", LandeTroADS.Calls);
        Assert.Contains("Ads:PurchaseCancel|", AnalyticsEvent.Events);
        Assert.Equal(50, LocalUser.Current.Coins);

        // A player who bought ad removal gets no interstitial; the next purchase is unpaid again.
        GlobalVars.Ads.HasBuyRemoveAds = true;
        LandeTroADS.Calls.Clear();
        GameHarness.Click(Ui + "UIMessageBox/OKBtn");
        // StandIn is not told to succeed or cancel again, so this purchase fails; with ads
        // removed, dismissing it tries no interstitial.
        Pay.BuyCoins((int)PayIndex.Coins2);
        Engine.Run(1);
        Assert.Equal("The purchase failed.", Label(Ui + "UIMessageBox/Text"));
        GameHarness.Click(Ui + "UIMessageBox/OKBtn");
        Assert.DoesNotContain(LandeTroADS.Calls, c => c.StartsWith("ShowInterstitial"));
    }

    [Fact]
    public void BuyingIsRefusedBeforeTheStoreInitialisedAndWhenTheStoreIsHidden()
    {
        UnityPurchasing.StandIn.Reset();
        // The callback sets DelayInit before the game starts, so the store is not yet initialised
        // when the buy is made.
        GameHarness.Start(path => PaymentManager.DelayInit = true);
        UnityPurchasing.StandIn.SucceedNextPurchase();

        Pay.BuyCoins((int)PayIndex.Coins1);
        Engine.Run(1);
        Assert.Equal("Payment is not ready yet. Please try again later.", Label(Ui + "UIMessageBox/Text"));
        Assert.False(Visible<UIWait>());
        // The start used no save, so coins read 0.
        Assert.Equal(0, LocalUser.Current.Coins);
        GameHarness.Click(Ui + "UIMessageBox/OKBtn");

        GameEnviroment.Instance.HideStore = 1;
        // Reconnect initialises the store successfully, yet with HideStore set the buy is still
        // refused.
        Pay.Reconnect();
        Assert.True(Pay.InitPaymentSDKResult);
        Pay.BuyCoins((int)PayIndex.Coins1);
        Engine.Run(1);
        Assert.Equal("The store is not available.", Label(Ui + "UIMessageBox/Text"));
        Assert.Equal(0, LocalUser.Current.Coins);
    }

    [Fact]
    public void VipPurchaseStoresTheSubscription()
    {
        Start("{}");
        Assert.False(Pay.IsSubscribe((int)PayIndex.Vip));
        // Without a subscription, the left time reads -1.
        Assert.Equal(-1, Pay.SubscribeLeftTime((int)PayIndex.Vip));
        Assert.False(Pay.IsFreeTrial((int)PayIndex.Vip));
        UnityPurchasing.StandIn.SucceedNextPurchase(DateTime.UtcNow.AddDays(7), freeTrial: true);

        Pay.BuySubscribe((int)PayIndex.Vip);
        Engine.Run(1);

        Assert.Equal(1, DB.GetInt("Subscription_" + Vip));
        long left = DB.GetLong("SubscriptionLeftTime_" + Vip);
        // Seconds left of the 7-day expiry, allowing a minute of lag: 604800 - 60 up to 604800.
        Assert.InRange(left, 7 * 86400 - 60, 7 * 86400);
        Assert.Equal(0, DB.GetInt("SubscriptionFreeTrial_" + Vip, 1));
        Assert.True(Pay.IsSubscribe((int)PayIndex.Vip));
        Assert.Equal(left, Pay.SubscribeLeftTime((int)PayIndex.Vip));
        Assert.True(Pay.IsFreeTrial((int)PayIndex.Vip));
        Assert.False(Visible<UIWait>());
        // A subscription grants no coins.
        Assert.Equal(0, LocalUser.Current.Coins);
    }

    [Fact]
    public void StoreInitWipesSubscriptionKeysAndRewritesThemFromReceipts()
    {
        // The save holds subscription keys for the VIP product and for a coin product, all with no
        // receipt behind them.
        Start("{\"Subscription_" + Vip + "\":1,\"SubscriptionLeftTime_" + Vip + "\":\"999\",\"Subscription_com.example.match3.coins1\":1}");
        Assert.False(Pay.IsSubscribe((int)PayIndex.Vip));
        Assert.Equal(-1, Pay.SubscribeLeftTime((int)PayIndex.Vip));
        Assert.False(DB.HasKey("SubscriptionLeftTime_" + Vip));
        // Initialisation removes every subscription key, including the stale left time and the
        // coin product's flag.
        Assert.False(DB.HasKey("Subscription_com.example.match3.coins1"));

        UnityPurchasing.StandIn.Reset();
        UnityPurchasing.StandIn.OwnSubscription(Vip, DateTime.UtcNow.AddDays(2), false);
        GameHarness.Start();
        Assert.True(Pay.IsSubscribe((int)PayIndex.Vip));
        // The owned subscription has 2 days left, 172800 seconds, less up to a minute.
        Assert.InRange(Pay.SubscribeLeftTime((int)PayIndex.Vip), 2 * 86400 - 60, 2 * 86400);
        Assert.False(Pay.IsFreeTrial((int)PayIndex.Vip));

        // An expired subscription has no receipt: it reads as unsubscribed.
        UnityPurchasing.StandIn.OwnSubscription(Vip, DateTime.UtcNow.AddDays(-1), true);
        Pay.Reconnect();
        Assert.False(Pay.IsSubscribe((int)PayIndex.Vip));
        Assert.Equal(-1, Pay.SubscribeLeftTime((int)PayIndex.Vip));
    }

    [Fact]
    public void ReceiptsWithoutSubscriptionFieldsAreNotForSubscriptionManager()
    {
        // The check is private, so it is reached by reflection on a new IAPManager.
        MethodInfo check = typeof(IAPManager).GetMethod("checkIfProductIsAvailableForSubscriptionManager", BindingFlags.Instance | BindingFlags.NonPublic);
        Func<string, bool> ok = receipt => (bool)check.Invoke(new IAPManager(), new object[] { receipt });
        Func<string, string> google = payload => "{\"Store\":\"GooglePlay\",\"Payload\":" + Newtonsoft.Json.JsonConvert.ToString(payload) + "}";
        Func<string, string> json = developerPayload => "{\"json\":" + Newtonsoft.Json.JsonConvert.ToString(developerPayload) + "}";

        Assert.False(ok("{\"Payload\":\"x\"}"));
        Assert.False(ok("{\"Store\":\"GooglePlay\"}"));
        Assert.False(ok(google("{\"signature\":\"s\"}")));
        Assert.False(ok(google(json("{\"orderId\":\"1\"}"))));
        Assert.False(ok(google(json("{\"developerPayload\":\"{\\\"is_free_trial\\\":false}\"}"))));
        // A Google Play receipt passes only when the json field's developerPayload holds both
        // is_free_trial and has_introductory_price_trial; an App Store receipt passes with any
        // payload, and other stores or a missing Store or Payload fail.
        Assert.True(ok(google(json("{\"developerPayload\":\"{\\\"is_free_trial\\\":false,\\\"has_introductory_price_trial\\\":false}\"}"))));
        Assert.True(ok("{\"Store\":\"AppleAppStore\",\"Payload\":\"x\"}"));
        Assert.False(ok("{\"Store\":\"Other\",\"Payload\":\"x\"}"));
    }

    [Fact]
    public void RefreshAvailableProductsDropsProductsTheStoreDoesNotKnow()
    {
        Start("{}");
        Assert.Equal(6, Pay.GetShopStoreCoinsPackage().Count);

        // Each store product id maps to its Order; products left out are dropped from the lists.
        Pay.RefreshAvailableProducts(new Dictionary<string, int> { { "com.example.match3.coins1", 3 }, { "com.example.match3.coins2", 1 }, { Vip, 2 } });

        // Only the coins1 and coins2 packs remain, giving 100 and 220 coins; Coins6 is gone while
        // the VIP product stays.
        Assert.Equal(new[] { 100, 220 }, Pay.GetShopStoreCoinsPackage().ConvertAll(p => p.GiveCoins));
        Assert.Null(Pay.GetPaymentItemByIndex((int)PayIndex.Coins6));
        Assert.NotNull(Pay.GetPaymentItemByIndex((int)PayIndex.Vip));
        Assert.Equal(3, Pay.GetPaymentSubItem((int)PayIndex.Coins1).Order);
        // Among the listed indices, the item with the lowest Order is chosen: Coins2 at 1 beats
        // Coins1 at 3.
        Assert.Equal((int)PayIndex.Coins2, Pay.GetMinOrderItem(new List<int> { 1, 2 }).PayIndex);
    }

    [Fact]
    public void AddAndConsumeCoins()
    {
        Start("{\"Coins\":\"150\"}");
        string at = "[U:" + GlobalVars.GetDeviceId() + "`M:" + GlobalVars.CurAppFlow.ToInt() + "`G:" + GlobalVars.CurStageNum + "`E:Test`I:coin";
        GlobalVars.ResourceSource = "Test";

        Pay.AddCoins(0);
        // Adding 0, spending 0 and spending more than the 150 held are all refused, and none of
        // them logs an event.
        Assert.False(Pay.ConsumeCoins(0));
        Assert.False(Pay.ConsumeCoins(151));
        Assert.Equal(150, LocalUser.Current.Coins);
        Assert.Empty(NormetiaAnalysis.Events);

        long before = GlobalVars.TimeNow.Ticks;
        // 150 - 60 = 90. The spend adds to TotalCostGold and stamps LowCoinsTime with the current
        // time.
        Assert.True(Pay.ConsumeCoins(60));
        Assert.Equal(90, LocalUser.Current.Coins);
        Assert.Equal(90, DB.GetInt("Coins"));
        Assert.Equal(60, LocalUser.Current.GameStatistics.TotalCostGold);
        Assert.InRange(DB.GetLong("LowCoinsTime"), before, GlobalVars.TimeNow.Ticks);
        Assert.Equal("T0G|" + at + "`C:60`A:90`O:1^]", NormetiaAnalysis.Events[0]);

        Pay.AddCoins(5);
        // At 95 coins the low-coins stamp stays; at 105 it is removed.
        Assert.True(DB.HasKey("LowCoinsTime"));
        Pay.AddCoins(10);
        Assert.Equal(105, LocalUser.Current.Coins);
        Assert.False(DB.HasKey("LowCoinsTime"));
        // Events[1] holds the +5, so the +10 is the third event.
        Assert.Equal("T0G|" + at + "`C:10`A:105`O:0^]", NormetiaAnalysis.Events[2]);

        Pay.AddCoins(100000000);
        Assert.False(Pay.ConsumeCoins(1));
    }

    [Fact]
    public void SubmitDataToAnalyticsSendsAndZeroesTheTallies()
    {
        Start("{\"Coins\":\"150\"}");
        // The first 5.1 s let one submission pass, and its events are then cleared so that only
        // this test's tallies remain.
        Engine.Run(5.1f);
        GA_Wrapper.Events.Clear();
        GlobalVars.ResourceSource = "Test";
        Pay.AddCoins(30);
        Pay.AddCoins(20);
        Pay.ConsumeCoins(40);
        HeartManager.UseHeart();
        HeartManager.AddHeart(1);

        Engine.Run(5.1f);

        // The two adds are summed into one event, 30 + 20 = 50, per source and in total.
        Assert.Contains("Source:Coins:Test:Coins|50", GA_Wrapper.Events);
        Assert.Contains("GameResources:Get:Coins:Test|50", GA_Wrapper.Events);
        Assert.Contains("GameResources:Get:Coins:Total|50", GA_Wrapper.Events);
        Assert.Contains("Sink:Coins:Test:Coins|40", GA_Wrapper.Events);
        Assert.Contains("GameResources:Consume:Coins:Test|40", GA_Wrapper.Events);
        Assert.Contains("Sink:Heart:Test:Heart|1", GA_Wrapper.Events);
        Assert.Contains("Source:Heart:Test:Heart|1", GA_Wrapper.Events);
        // Submitting also resets ResourceSource to empty.
        Assert.Equal(string.Empty, GlobalVars.ResourceSource);

        GA_Wrapper.Events.Clear();
        GlobalVars.ResourceSource = "Other";
        Pay.AddCoins(1);
        Engine.Run(5.1f);
        Assert.Contains("Source:Coins:Other:Coins|1", GA_Wrapper.Events);
        // The tallies are zeroed after sending, so the next submission carries only the 1 coin
        // under Other.
        Assert.DoesNotContain(GA_Wrapper.Events, e => e.Contains(":Test"));
    }
}
