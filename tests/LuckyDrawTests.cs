/*
 * Drives the lucky-draw wheel, the daily-rewards window and items with a time limit through the
 * game harness. Each test starts the map on a JSON save, clicks NGUI objects by their hierarchy
 * path, and moves time forward with Engine.Run or GlobalVars.TimeOffset. It then checks labels,
 * button states, LocalUser fields and the DB keys that the windows write. State is shared through
 * LocalUser.Current, DB and the recorded ad calls, and Enter clears that call log after each start
 * so a test sees only its own calls. The coin spins follow a fixed order, so the sector indices
 * and prices are written into the tests in spin order.
 */
using System;
using UnityEngine;
using Xunit;
using static GameHarness;

/// <summary>The lucky-draw wheel, the daily rewards, items with a time limit.</summary>
public class LuckyDrawTests
{
    const string Center = "NGUIRootUI/CenterAnchor/";
    /// <summary>
    /// Hierarchy paths of the two windows under the centre anchor; every lookup below appends a
    /// child path to one of these.
    /// </summary>
    const string Draw = Center + "UIActivityDraw/";
    const string Daily = Center + "UIDailyRewards/";

    static bool Enabled(string path)
    {
        // GameObject.Find returns null for a missing or inactive object, so the path must name an
        // active button or this line throws instead of returning false.
        return GameObject.Find(path).GetComponent<UIButton>().isEnabled;
    }

    static int Today(int days = 0)
    {
        DateTime d = DateTime.Now.AddDays(days);
        // Packs the local date, shifted by the given number of days, into the integer form that
        // the DailyGetRewardDay key holds: two-digit year times 10000, plus month times 100, plus
        // day, so each field takes two decimal digits. Today(-1) gives yesterday's value for saves
        // that made their claim the day before.
        return d.Year % 100 * 10000 + d.Month * 100 + d.Day;
    }

    // Starts on the save (at the lucky-draw stage) and leaves the login window for the map.
    static void Enter(string keys)
    {
        // StageAvailableCount 30 is past the 25 that the HUD needs before it shows the lucky-draw
        // button; keys is spliced in after it as further JSON members.
        GameHarness.StartOnMap("{\"StageAvailableCount\":\"30\"," + keys + "}");
        // The save's start can itself record ad calls, so the log is emptied here and assertions
        // on it only see calls made by the test.
        LandeTroADS.Calls.Clear();
    }

    static void OpenWheel()
    {
        GameHarness.Click(Center + "UIHud/LeftMenu/LuckyDrawBoard/LuckyDrawBtn");
    }

    // The spin has stopped with sector under the pointer: the wheel's turn and the sector's own
    // angle add up to 180 degrees, and the reward window shows that sector.
    static void AssertStoppedOn(int sector)
    {
        Transform wheel = GameObject.Find(Draw + "Wheel").transform;
        // Example: a wheel turned to 150 degrees with the sector at 30 sums to 180. The double
        // modulo first folds negative or over-360 sums into the range 0 to 360, and the last
        // argument compares to two decimal places.
        float angle = wheel.localEulerAngles.z + wheel.GetChild(sector).localEulerAngles.z;
        Assert.Equal(180f, (angle % 360f + 360f) % 360f, 2);
        Assert.True(Shown(Draw + "RewardTrans"));
        Transform fan = wheel.GetChild(sector);
        // The reward window must repeat the stopped sector's icon and count, which ties the
        // landing angle to what is actually granted.
        Assert.Equal(fan.Find("Item/Icon").GetComponent<UISprite>().spriteName, GameObject.Find(Draw + "RewardTrans/Item/Icon").GetComponent<UISprite>().spriteName);
        Assert.Equal(fan.Find("Item/Count").GetComponent<UILabel>().text, Label(Draw + "RewardTrans/Item/Count"));
    }

    [Fact]
    public void WheelOpensFromTheHudAndACoinSpinStopsOnItsSectorAndIsGranted()
    {
        Enter("\"Coins\":\"500\"");
        OpenWheel();

        Assert.True(UIWindowManager.Singleton.IsVisible<UIActivityDraw>());
        Transform wheel = GameObject.Find(Draw + "Wheel").transform;
        Assert.Equal(12, wheel.childCount);
        // Labels of children 0 to 11 in order; the first coin spin lands on index 6, the x40
        // sector.
        string[] counts = { "x20", "x1", "x10", "x100", "x1", "x1", "x40", "1h", "x30", "x1", "30min", "x500" };
        for (int i = 0; i < 12; i++)
        {
            Assert.Equal(counts[i], wheel.GetChild(i).Find("Item/Count").GetComponent<UILabel>().text);
            Assert.NotEqual("", wheel.GetChild(i).Find("Item/ItemName").GetComponent<UILabel>().text);
        }
        Assert.Equal("ActivityFan3", wheel.GetChild(11).Find("BG").GetComponent<UISprite>().spriteName);
        // Each coin spin costs 70, which every coin total below is worked from.
        Assert.Equal("70", Label(Draw + "DrawTrans/DrawBtn/ByCoin/DrawCoin"));

        GameHarness.Click(Draw + "DrawTrans/DrawBtn");
        // The price is taken at the click, before the wheel turns: 500 - 70 = 430.
        Assert.Equal(430, LocalUser.Current.Coins);
        // Both the draw and cancel buttons stay disabled for the whole spin, so the window can't
        // be closed or spun twice mid-turn.
        Assert.False(Enabled(Draw + "DrawTrans/DrawBtn"));
        Assert.False(Enabled(Draw + "CancelBtn"));
        float before = wheel.localEulerAngles.z;
        Engine.Run(1);
        // One second in, the wheel has turned but no reward shows yet; the remaining 7 seconds
        // bring the total to 8, by which point the spin has stopped.
        Assert.NotEqual(before, wheel.localEulerAngles.z);
        Assert.False(Shown(Draw + "RewardTrans"));

        Engine.Run(7);
        // The first coin spin is the fixed sequence's first sector: 40 coins.
        AssertStoppedOn(6);
        GameHarness.Click(Draw + "RewardTrans/GetBtn");
        // The 40 coins arrive after the 1.5 s claim animation: 430 + 40 = 470.
        Engine.Run(1.5f);
        Assert.Equal(470, LocalUser.Current.Coins);
        Assert.False(Shown(Draw + "RewardTrans"));
        Assert.True(Enabled(Draw + "DrawTrans/DrawBtn"));
        GameHarness.Click(Draw + "CancelBtn");
        Assert.False(UIWindowManager.Singleton.IsVisible<UIActivityDraw>());
    }

    [Fact]
    public void LuckyDrawButtonShowsFromTheOpeningStage()
    {
        GameHarness.StartOnMap("{\"StageAvailableCount\":\"24\"}");
        // Stage 24 is one short of the opening stage, so the whole board is hidden; at 25 the
        // button inside it shows.
        Assert.False(Shown(Center + "UIHud/LeftMenu/LuckyDrawBoard"));

        GameHarness.StartOnMap("{\"StageAvailableCount\":\"25\"}");
        Assert.True(Shown(Center + "UIHud/LeftMenu/LuckyDrawBoard/LuckyDrawBtn"));
    }

    [Fact]
    public void CoinSpinsFollowTheFixedSequenceAndStopOnTheirSectorAtEverySpinCount()
    {
        // Spin counts 2 to 6 cover both of StartDraw's accelerations (up to 5 spins, and after).
        Enter("\"Coins\":\"1000\",\"PetPoint\":\"0\",\"LukyDrawWithTotalCount\":2");
        OpenWheel();
        // Sector and sell price for spins 1 to 5, in the order the fixed sequence gives them.
        int[] sectors = { 6, 2, 1, 4, 0 };
        int[] sellPrices = { 20, 8, 10, 35, 10 };
        int coins = 1000;
        for (int i = 0; i < sectors.Length; i++)
        {
            GameHarness.Click(Draw + "DrawTrans/DrawBtn");
            coins -= 70;
            Assert.Equal(coins, LocalUser.Current.Coins);
            Engine.Run(8);
            AssertStoppedOn(sectors[i]);

            // Sell pays the sector's price in coins instead of its reward.
            GameHarness.Click(Draw + "RewardTrans/SellBtn");
            Engine.Run(1.5f);
            // Worked for the first spin: 1000 - 70 = 930, then selling sector 6 for 20 gives 950.
            coins += sellPrices[i];
            Assert.Equal(coins, LocalUser.Current.Coins);
        }
        // Selling grants none of the sectors' own rewards, so the pet points and heart items stay
        // at zero.
        Assert.Equal(0, LocalUser.Current.PetPoint);
        Assert.Equal(0, GameUserItemManager.Instance.GetItemCount(PurchasedItem.Item_AddOneHeart));
        // The gold count starts at zero and counts the 5 coin spins; the total count goes from the
        // save's 2 to 7; no ticket or ad was used, so the free count stays 0.
        Assert.Equal(5, DB.GetInt("LukyDrawWithGoldCount"));
        Assert.Equal(7, DB.GetInt("LukyDrawWithTotalCount"));
        Assert.Equal(0, DB.GetInt("LukyDrawFreeTimes"));
    }

    [Fact]
    public void DrawUsesATicketBeforeCoinsAndOpensTheStoreWithoutEither()
    {
        Enter("\"Coins\":\"100\",\"ItemItemDrawChance\":1");
        OpenWheel();
        // While a ticket is held, the button shows the item price and ItemNum shows the ticket
        // count.
        Assert.True(Shown(Draw + "DrawTrans/DrawBtn/ByItem"));
        Assert.Equal("x1", Label(Draw + "ItemNum"));

        GameHarness.Click(Draw + "DrawTrans/DrawBtn");
        // The ticket is spent before coins are touched: coins stay at 100, the free count goes to
        // 1 and the gold count stays 0.
        Assert.Equal(0, GameUserItemManager.Instance.GetItemCount(PurchasedItem.ItemDrawChance));
        Assert.Equal(100, LocalUser.Current.Coins);
        Assert.Equal(1, DB.GetInt("LukyDrawFreeTimes"));
        Assert.Equal(0, LocalUser.Current.LukyDrawWithGoldCount);
        Engine.Run(8);
        GameHarness.Click(Draw + "RewardTrans/GetBtn");
        Engine.Run(1.5f);
        // With the last ticket gone, the button switches back to its coin price.
        Assert.True(Shown(Draw + "DrawTrans/DrawBtn/ByCoin"));

        int coins = LocalUser.Current.Coins;
        GameHarness.Click(Draw + "DrawTrans/DrawBtn");
        Assert.Equal(coins - 70, LocalUser.Current.Coins);
        Assert.Equal(1, LocalUser.Current.LukyDrawWithGoldCount);

        // The restart gives a fresh save with 60 coins, below the 70 price. Drawing then opens
        // UIStore, spends nothing and leaves the total count at 0.
        Enter("\"Coins\":\"60\"");
        OpenWheel();
        GameHarness.Click(Draw + "DrawTrans/DrawBtn");
        Assert.True(UIWindowManager.Singleton.IsVisible<UIStore>());
        Assert.Equal(60, LocalUser.Current.Coins);
        Assert.Equal(0, DB.GetInt("LukyDrawWithTotalCount"));
    }

    [Fact]
    public void FreeSpinAfterTheAdStartsTheHourCountdown()
    {
        Enter("\"Coins\":\"0\"");
        string timeStr = "none";
        Assert.True(UIActivityDraw.CanWatchVideo());
        // With no countdown running, both calls report the ad spin as available and leave timeStr
        // as it was passed in.
        Assert.True(UIActivityDraw.GetLuckyDrawWatchVideoCountDown(ref timeStr));
        Assert.Equal("none", timeStr);
        OpenWheel();
        Assert.Equal("FREE", Label(Draw + "DrawTrans/WatchBtn/Label"));
        Assert.False(Shown(Draw + "CountDown"));

        GameHarness.Click(Draw + "DrawTrans/WatchBtn");
        // The watch button first asks for confirmation; the rewarded ad is only requested once OK
        // is clicked.
        Assert.Equal("Watch AD to draw", Label(Center + "UIADVideoTip/Text"));
        GameHarness.Click(Center + "UIADVideoTip/OKBtn");
        Assert.Contains("ShowRewarded:", LandeTroADS.Calls);
        Assert.False(Enabled(Draw + "DrawTrans/DrawBtn"));
        Assert.Equal(1, DB.GetInt("LukyDrawFreeTimes"));
        // The countdown starts at one hour, and only seconds have passed, so the label reads
        // 00:59:5x.
        Assert.StartsWith("Free able in 00:59:5", Label(Draw + "CountDown"));
        Assert.False(Enabled(Draw + "DrawTrans/WatchBtn"));
        Assert.False(UIActivityDraw.CanWatchVideo());
        Assert.False(UIActivityDraw.GetLuckyDrawWatchVideoCountDown(ref timeStr));
        // The static countdown agrees with the label and gives minutes and seconds only.
        Assert.StartsWith("59:5", timeStr);
        Engine.Run(8);
        Assert.True(Shown(Draw + "RewardTrans"));
        // An ad spin is free, so the gold count stays 0.
        Assert.Equal(0, LocalUser.Current.LukyDrawWithGoldCount);

        // An hour later the countdown has ended (and is dropped from DB); the key alone does not block.
        GlobalVars.TimeOffset = TimeSpan.FromMinutes(61);
        // One frame lets the window refresh against the shifted clock.
        GameHarness.Frames(1);
        Assert.True(UIActivityDraw.CanWatchVideo());
        Assert.False(Shown(Draw + "CountDown"));
        Assert.False(DB.HasKey("CountDown_" + UIActivityDraw.KEY_LUCKY_DRAW));
        Assert.True(DB.HasKey(UIActivityDraw.KEY_LUCKY_DRAW));

        // The key's own hour, on the device clock.
        DB.SetLong(UIActivityDraw.KEY_LUCKY_DRAW, DateTime.Now.AddMinutes(-30).Ticks);
        Assert.False(UIActivityDraw.GetLuckyDrawWatchVideoCountDown(ref timeStr));
        // 30 minutes of the hour remain, less the seconds since the key was set, giving 29:5x.
        Assert.StartsWith("29:5", timeStr);
        DB.SetLong(UIActivityDraw.KEY_LUCKY_DRAW, DateTime.Now.AddMinutes(-61).Ticks);
        Assert.True(UIActivityDraw.GetLuckyDrawWatchVideoCountDown(ref timeStr));
    }

    [Fact]
    public void ARunningCountdownIsKeptAcrossARestart()
    {
        // The countdown ends 30 minutes from now, and the spin was made 30 minutes ago.
        long end = DateTime.Now.AddMinutes(30).Ticks;
        // CountDownKeys lists the key whose CountDown_ entry holds the end ticks; the start
        // restores the countdown from these keys, so the window reads 00:29:5x after the restart.
        Enter("\"LuckyDrawCountDown\":\"" + DateTime.Now.AddMinutes(-30).Ticks + "\",\"CountDownKeys\":\"LuckyDrawCountDown\",\"CountDown_LuckyDrawCountDown\":\"" + end + "\"");
        Assert.False(UIActivityDraw.CanWatchVideo());
        OpenWheel();
        Assert.StartsWith("Free able in 00:29:5", Label(Draw + "CountDown"));
        Assert.False(Enabled(Draw + "DrawTrans/WatchBtn"));
    }

    [Fact]
    public void DailyRewardClaimsDayOneThenTheAdDoublesItAndCloses()
    {
        Enter("\"Coins\":\"50\"");
        // The LightUser tally is recorded first; a claim on day 1 of a first week must leave it
        // unchanged.
        int lightUser = LocalUser.Current.HardScoresCountArray[(int)HardScores.LightUser];
        GameHarness.Click(Center + "UIHud/LeftMenu/DailyRewardBoard/DailyRewardBtn");
        Assert.True(UIWindowManager.Singleton.IsVisible<UIDailyRewards>());
        Assert.True(Shown(Daily + "Day1Board/Selected"));
        Assert.Equal("x50", Label(Daily + "Day1Board/RewardBoard/Count"));
        Assert.Equal("2h", Label(Daily + "Day6Board/RewardBoard/Count"));
        Assert.Equal("Day 2", Label(Daily + "Day2Board/DayTxt"));
        // The close button stays hidden until the day's reward has been claimed.
        Assert.False(Shown(Daily + "CloseBtn"));

        GameHarness.Click(Daily + "OKBtn");
        // The claim stamps today's packed date, while DailyRewardedDay stays 0 for day 1.
        Assert.Equal(Today(), DB.GetInt("DailyGetRewardDay"));
        Assert.Equal(0, DB.GetInt("DailyRewardedDay"));
        Assert.True(Shown(Daily + "Day1Board/Checked"));
        Engine.Run(1.5f);
        // The 50 coins arrive after the 1.5 s fly-in: 50 + 50 = 100.
        Assert.Equal(100, LocalUser.Current.Coins);
        // The first day of a first week is no week wrap.
        Assert.Equal(lightUser, LocalUser.Current.HardScoresCountArray[(int)HardScores.LightUser]);
        Assert.True(Shown(Daily + "WatchVideo"));
        Assert.False(Shown(Daily + "OKBtn"));
        int rewardedDay;
        // The same day can't be claimed twice, and the out value reports day 0.
        Assert.False(LocalUser.Current.CanGetDailyReward(out rewardedDay));
        Assert.Equal(0, rewardedDay);

        GameHarness.Click(Daily + "WatchVideo");
        GameHarness.Click(Center + "UIADVideoTip/OKBtn");
        Assert.Contains("ShowRewarded:", LandeTroADS.Calls);
        // VideoDaily records the ad; the ad adds the day's 50 again (100 + 50 = 150) and closes
        // the window by itself.
        Assert.Equal(1, DB.GetInt("VideoDaily"));
        Engine.Run(1.5f);
        Assert.Equal(150, LocalUser.Current.Coins);
        Assert.False(UIWindowManager.Singleton.IsVisible<UIDailyRewards>());
        Assert.Equal(0, DB.GetInt("DailyRewardedDay"));
    }

    [Fact]
    public void NextDayClaimsDayTwoAndAWeekLaterWrapsToLightUser()
    {
        // Claimed yesterday with rewarded day 0, so today's claim is day 2.
        Enter("\"Coins\":\"50\",\"DailyGetRewardDay\":" + Today(-1) + ",\"DailyRewardedDay\":0");
        GameHarness.Click(Center + "UIHud/LeftMenu/DailyRewardBoard/DailyRewardBtn");
        Assert.True(Shown(Daily + "Day1Board/Checked"));
        Assert.True(Shown(Daily + "Day2Board/Selected"));
        GameHarness.Click(Daily + "OKBtn");
        // Day 2's reward is a heart item, granted at the click, and the rewarded day becomes 1;
        // coins stay at 50 because no coins are involved.
        Assert.Equal(1, GameUserItemManager.Instance.GetItemCount(PurchasedItem.Item_AddOneHeart));
        Assert.Equal(1, DB.GetInt("DailyRewardedDay"));
        Assert.True(Shown(Daily + "Day2Board/Checked"));
        Engine.Run(2);
        Assert.Equal(50, LocalUser.Current.Coins);
        GameHarness.Click(Daily + "CloseBtn");

        // Seven days claimed: the next claim is day 1 again and counts a light user.
        GlobalVars.TimeOffset = TimeSpan.FromDays(1);
        // Shifting the clock by a day, with rewarded day 6 and PlayDays 8, sets up a claim after
        // all seven days have been claimed.
        LocalUser.Current.DailyRewardedDay = 6;
        GlobalVars.PlayDays = 8;
        int lightUser = LocalUser.Current.HardScoresCountArray[(int)HardScores.LightUser];
        GameHarness.Click(Center + "UIHud/LeftMenu/DailyRewardBoard/DailyRewardBtn");
        Assert.True(Shown(Daily + "Day1Board/Selected"));
        Assert.True(Shown(Daily + "Day7Board/DayTxt"));
        GameHarness.Click(Daily + "OKBtn");
        Assert.Equal(lightUser + 1, LocalUser.Current.HardScoresCountArray[(int)HardScores.LightUser]);
        // The counter is stored as 7 rather than wrapping to 0, while the window shows day 1
        // selected again.
        Assert.Equal(7, DB.GetInt("DailyRewardedDay"));
        Engine.Run(1.5f);
        Assert.Equal(100, LocalUser.Current.Coins);
    }

    [Fact]
    public void OfflineClaimShowsTheNoticeAndGrantsNothing()
    {
        Enter("\"Coins\":\"50\"");
        GameHarness.Click(Center + "UIHud/LeftMenu/DailyRewardBoard/DailyRewardBtn");
        // Reachability is set after the window opens, so only the claim itself meets the missing
        // connection.
        Application.internetReachability = NetworkReachability.NotReachable;
        GameHarness.Click(Daily + "OKBtn");
        Assert.Equal("An internet connection is needed.", Label(Center + "UIInGameNotice/NoticeBoard/Text"));
        Engine.Run(1.5f);
        Assert.Equal(50, LocalUser.Current.Coins);
        // A refused claim stamps no date, grants nothing and leaves day 1 selected with OK
        // disabled.
        Assert.Equal(0, DB.GetInt("DailyGetRewardDay"));
        Assert.True(Shown(Daily + "Day1Board/Selected"));
        Assert.False(Enabled(Daily + "OKBtn"));
    }

    [Fact]
    public void DailyInfiniteHeartsGiveFreeHeartsForTwoHours()
    {
        // Rewarded day 4 makes the next claim the Day6Board reward, the 2h of infinite hearts; the
        // save starts with one heart.
        Enter("\"DailyGetRewardDay\":" + Today(-1) + ",\"DailyRewardedDay\":4,\"HeartCount\":1");
        GameHarness.Click(Center + "UIHud/LeftMenu/DailyRewardBoard/DailyRewardBtn");
        GameHarness.Click(Daily + "OKBtn");
        Assert.True(HeartManager.IsFreeHeart());
        // The claim refills hearts to the maximum at once.
        Assert.Equal(HeartManager.MaxHeartCount, HeartManager.HeartCount);
        // The two-hour window runs from the claim: still free at 119 minutes, over at 121.
        GlobalVars.TimeOffset = TimeSpan.FromMinutes(119);
        Assert.True(HeartManager.IsFreeHeart());
        GlobalVars.TimeOffset = TimeSpan.FromMinutes(121);
        Assert.False(HeartManager.IsFreeHeart());
    }

    [Fact]
    public void TimedItemsAreUnlimitedWhileTheirLimitRunsAndStack()
    {
        Enter("");
        GameUserItemManager items = GameUserItemManager.Instance;
        PurchasedItem rainbow = PurchasedItem.ItemPreGame_AddEatColor;
        // Two plain items are stored with a limit of 0; the next grant adds 30 minutes of
        // unlimited use.
        items.AddItem(rainbow, 2, 0);
        items.AddItem(rainbow, 1, 30);
        // While the limit runs, the count reads 999, and a use of 5 succeeds without touching the
        // stored 2.
        Assert.Equal(999, items.GetItemCount(rainbow));
        Assert.True(items.UseItem(rainbow, 5));
        Assert.Equal(2, DB.GetInt("Item" + rainbow));

        // 20 minutes in, two more hours are added to the 10 minutes left, though the device's language changed.
        GlobalVars.TimeOffset = TimeSpan.FromMinutes(20);
        // Worked: at 20 minutes, 10 are left. Since 2 is not above 5 it counts hours, so the limit
        // now ends at 20 + 10 + 120 = 150 minutes.
        GameHarness.InCulture("th-TH", () => items.AddItem(rainbow, 1, 2));
        GlobalVars.TimeOffset = TimeSpan.FromMinutes(20 + 129);
        // Still active at 149 minutes; at 151 the limit has ended.
        Assert.True(ItemTimeLimitManager.Instance.IsItemLimitActive(rainbow));
        GlobalVars.TimeOffset = TimeSpan.FromMinutes(20 + 131);
        // Once the limit ends, the stored 2 reads again and the start-time key is removed, so
        // using 3 is refused and using 2 empties the stock.
        Assert.Equal(2, items.GetItemCount(rainbow));
        Assert.False(DB.HasKey(ItemTimeLimitManager.Key_Limit_Start_Time + rainbow));
        Assert.False(items.UseItem(rainbow, 3));
        Assert.True(items.UseItem(rainbow, 2));
        Assert.Equal(0, items.GetItemCount(rainbow));

        // Above 5 the limit counts minutes, twice over for two; a second grant extends the period.
        items.AddItem(PurchasedItem.Item_InfiniteHeart, 2, 30);
        items.AddItem(PurchasedItem.Item_InfiniteHeart, 1, 1);
        Assert.Equal(0, items.GetItemCount(PurchasedItem.Item_InfiniteHeart));
        GlobalVars.TimeOffset += TimeSpan.FromMinutes(119);
        // Free at 119 minutes past the grant, over at 121.
        Assert.True(HeartManager.IsFreeHeart());
        GlobalVars.TimeOffset += TimeSpan.FromMinutes(2);
        Assert.False(HeartManager.IsFreeHeart());
    }
}
