/*
 * Drives the running game through GameHarness and checks the HUD's hearts and coins, the windows
 * its buttons open, its fly effects, in-game notices, the head display and the hearts-full
 * notification. Each test starts from a JSON save, advances frames or engine seconds, clicks
 * objects by scene path, then reads labels, sprites, the pop-up slot and DB keys. Time is moved
 * forward by setting GlobalVars.TimeOffset, so heart refills and free-heart periods can be crossed
 * in one step. The path constants build on one another from the center anchor, so moving one HUD
 * object changes every path beneath it.
 */
using System;
using System.Globalization;
using System.Net;
using GameAnalyticsSDK.Wrapper;
using UnityEngine.Analytics;
using UnityEngine;
using Xunit;
using static GameHarness;

/// <summary>The HUD and the windows it opens, hearts on the HUD, in-game notices, head display, notification pop-up.</summary>
public class HudTests
{
    /// <summary>
    /// Paths are joined by plain concatenation before being passed to Click, Label and Shown, so
    /// each prefix must end with a slash.
    /// </summary>
    const string Center = "NGUIRootUI/CenterAnchor/";
    const string Hud = Center + "UIHud/";
    const string HB = Hud + "TopLeft/HeartBoard/";
    const string Notice = Center + "UIInGameNotice/";

    /// <summary>
    /// Finds the sprite by object name under HudManager.Instance rather than by full scene path.
    /// </summary>
    static string Sprite(string name) => HudManager.Instance.GetChildComponent<UISprite>(name).spriteName;
    /// <summary>
    /// A property rather than a field, so it is read again each time and follows the state as
    /// stages start and end.
    /// </summary>
    static State CurState => Match3Application.Singleton.mCurGameState;

    /// <summary>
    /// Builds a save whose heart clock was last set secondsAgo before the real UTC now, written as
    /// DateTime ticks in a string. The more argument is spliced in before the closing brace, so it
    /// must start with a comma. The out value lets a test work out where the clock should land
    /// after refills.
    /// </summary>
    static Action<string> HeartSave(int count, double secondsAgo, out DateTime heartTime, string more = "")
    {
        heartTime = DateTime.UtcNow.AddSeconds(-secondsAgo);
        return GameHarness.Save("{\"HeartCount\":" + count + ",\"GetHeartTime1\":\"" + heartTime.Ticks + "\"" + more + "}");
    }

    // Starts the game and lets the map and the HUD come in.
    static void Start(Action<string> save = null)
    {
        GameHarness.Start(save);
        GameHarness.Frames(2);
    }

    [Fact]
    public void HudShowsCoinsAndHeartsRefilledAsTimePasses()
    {
        DateTime heartTime;
        // One heart with the clock 4000 s old, plus 321 coins stored as a string.
        Start(HeartSave(1, 4000, out heartTime, ",\"Coins\":\"321\""));

        // 4000 s at 1800 s a heart: two whole intervals, the clock moves on 3600 s.
        Assert.Equal("3", Label(HB + "HeartCount"));
        Assert.Equal("321", Label(Hud + "TopLeft/CoinsBoard/MoneyNumber"));
        // The clock keeps the partial third interval instead of restarting at now: 4000 - 3600 =
        // 400 s already count toward the next heart.
        Assert.Equal(heartTime.AddSeconds(3600), HeartManager.GetHeartTime);
        Assert.False(Shown(HB + "HeartMax"));

        // 1500 s more makes that partial interval 400 + 1500 = 1900 s, past one 1800 s heart, so
        // three becomes four.
        GlobalVars.TimeOffset = TimeSpan.FromSeconds(1500);
        GameHarness.Frames(1);
        Assert.Equal("4", Label(HB + "HeartCount"));

        // Far past the cap: clamped at the maximum.
        GlobalVars.TimeOffset = TimeSpan.FromDays(1);
        GameHarness.Frames(1);
        Assert.Equal("5", Label(HB + "HeartCount"));
        Assert.True(Shown(HB + "HeartMax"));
    }

    [Fact]
    public void AddHeartAtFullHeartsFlashesAndOpensNothing()
    {
        // Below full it opens UINoMoreHearts: HudWindowTests.AddHeartBuysAHeartWithCoinsOrOpensTheStore.
        Start(GameHarness.Save("{\"HeartCount\":5}"));
        // The flash is the color tween on the HeartMax object; at full hearts the click only
        // enables it.
        TweenColor flash = HudManager.Instance.GetChildComponent<TweenColor>("HeartMax");

        GameHarness.Click(HB + "AddHeartBtn");
        Assert.True(flash.enabled);
        // An empty pop-up slot shows the click did not open UINoMoreHearts.
        Assert.Null(CurState.GetPopUpWindow());
    }

    [Fact]
    public void HeartUseRulesAndFreeHeartPeriods()
    {
        Start();
        // Five hours old, so at full hearts the clock is stale.
        DateTime old = GlobalVars.TimeUtcNow.AddHours(-5);
        HeartManager.HeartCount = 5;
        HeartManager.GetHeartTime = old;
        // Spending from full restarts the clock at the current time, which is why it moves past
        // old plus four hours.
        HeartManager.UseHeart();
        Assert.True(HeartManager.GetHeartTime > old.AddHours(4));
        DateTime restarted = HeartManager.GetHeartTime;
        // Below full the clock is left running.
        HeartManager.UseHeart();
        Assert.Equal(restarted, HeartManager.GetHeartTime);
        Assert.Equal(3, HeartManager.HeartCount);

        // Unlimited hearts for 30 min, twice: the second stacks on the first, though the device's
        // language changed between them (Thai counts years from 543 BC).
        GameUserItemManager.Instance.AddItem(PurchasedItem.Item_InfiniteHeart, 1, 30);
        // Read before the second purchase so the stacking can be checked as exactly thirty more
        // minutes.
        DateTime firstEnd = HeartManager.freeHeartEndTime;
        GameHarness.InCulture("th-TH", () => GameUserItemManager.Instance.AddItem(PurchasedItem.Item_InfiniteHeart, 1, 30));
        // Compared through the default ToString, which drops fractions of a second, so tick-level
        // drift from the saved string form does not fail the check.
        Assert.Equal(firstEnd.AddMinutes(30).ToString(), HeartManager.freeHeartEndTime.ToString());
        // The purchase also fills hearts to five, both in HeartManager and in the DB.
        Assert.Equal(5, HeartManager.HeartCount);
        Assert.Equal(5, DB.GetInt("HeartCount"));
        Assert.True(HeartManager.IsFreeHeart());

        // No heart is spent while free.
        HeartManager.EnterStage();
        Assert.Equal(5, HeartManager.HeartCount);

        // An hour later the period is over and the key is gone.
        GlobalVars.TimeOffset = TimeSpan.FromMinutes(61);
        Assert.False(HeartManager.IsFreeHeart());
        Assert.False(DB.HasKey("FreeHeartEndTime"));
        HeartManager.EnterStage();
        // A paid entry takes a heart, and ExitStageRecoverHeart gives it back.
        Assert.Equal(4, HeartManager.HeartCount);
        HeartManager.ExitStageRecoverHeart();
        Assert.Equal(5, HeartManager.HeartCount);

        // A period that ran out unseen is not extended: the new one starts now.
        DB.SetString("FreeHeartEndTime", GlobalVars.TimeUtcNow.AddHours(-3).ToString());
        GameUserItemManager.Instance.AddItem(PurchasedItem.Item_InfiniteHeart, 1, 2);
        Assert.True(HeartManager.IsFreeHeart());
        // 119 rather than 120 leaves room for time passing between the purchase and the check; the
        // two hours count from now, not from the expired end three hours back.
        Assert.True(HeartManager.freeHeartEndTime > GlobalVars.TimeUtcNow.AddMinutes(119));

        // A stage entered while free, after a paid one, refunds nothing.
        GlobalVars.TimeOffset += TimeSpan.FromHours(3);
        HeartManager.EnterStage();
        DB.SetString("FreeHeartEndTime", GlobalVars.TimeUtcNow.AddHours(1).ToString(CultureInfo.InvariantCulture));
        HeartManager.EnterStage();
        HeartManager.ExitStageRecoverHeart();
        Assert.Equal(4, HeartManager.HeartCount);
    }

    [Fact]
    public void MainButtonOpensTheMenuAndTogglesMusicAndSound()
    {
        Start();
        GameHarness.Click(Hud + "MainMenu/MainBtn");
        Assert.True(HudManager.Instance.IsMainMuneShowingExtend);
        Assert.True(Shown(Hud + "MainMenu/BagBtn"));
        // The blocker button appears with the extended menu so that a click elsewhere can close
        // it.
        Assert.True(Shown(Hud + "BlockerBtn"));
        Assert.Equal("MusicOn", Sprite("MusicBtn"));

        GameHarness.Click(Hud + "MainMenu/MusicBtn");
        GameHarness.Click(Hud + "MainMenu/SoundBtn");
        // Both toggles are saved as 0/1 ints under Music and SFX.
        Assert.Equal(0, DB.GetInt("Music"));
        Assert.Equal(0, DB.GetInt("SFX"));
        // Turning music off stops it entirely, leaving no current track.
        Assert.Null(AudioController.CurrentMusic);
        Assert.Equal("MusicOff", Sprite("MusicBtn"));
        Assert.Equal("SoundOff", Sprite("SoundBtn"));

        GameHarness.Click(Hud + "MainMenu/MusicBtn");
        GameHarness.Click(Hud + "MainMenu/SoundBtn");
        Assert.Equal(1, DB.GetInt("Music"));
        // Turning it back on restarts the map's track, as the game is still on the map.
        Assert.Equal("MapMusic", AudioController.CurrentMusic);
        Assert.Equal("SoundOn", Sprite("SoundBtn"));

        // The blocker closes it too.
        GameHarness.Click(Hud + "BlockerBtn");
        // 1.2 s lets the menu's closing animation finish before the buttons are checked hidden.
        Engine.Run(1.2f);
        Assert.False(HudManager.Instance.IsMainMuneShowingExtend);
        Assert.False(Shown(Hud + "MainMenu/BagBtn"));
        Assert.False(Shown(Hud + "BlockerBtn"));
    }

    [Fact]
    public void EachHudButtonOpensItsWindow()
    {
        // A stage count of 30 shows the login window, which the click below passes, and LocalHead
        // 4 must come out as the Head4 sprite in the user info.
        Start(GameHarness.Save("{\"StageAvailableCount\":\"30\",\"LocalHead\":\"4\"}"));
        GameHarness.Click(Center + "UILogin/PlayBtn");
        // Each call first force-closes any pop-up, so the window returned is the one this button
        // opened and not a leftover.
        Func<string, UIWindow> open = button =>
        {
            CurState.ClosePopUpWindow(true);
            GameHarness.Click(Hud + button);
            return CurState.GetPopUpWindow();
        };
        Assert.IsType<UIUserInfo>(open("TopLeft/MyInfoBtn"));
        Assert.Equal("Head4", GameObject.Find(Center + "UIUserInfo/HeadBoard/HeadSprite").GetComponent<UISprite>().spriteName);
        Assert.IsType<UIMission>(open("LeftMenu/MissionBoard/MissionBtn"));
        Assert.IsType<UIDailyRewards>(open("LeftMenu/DailyRewardBoard/DailyRewardBtn"));
        Assert.IsType<UIActivityDraw>(open("LeftMenu/LuckyDrawBoard/LuckyDrawBtn"));
        Assert.IsType<UIStore>(open("TopLeft/CoinsBoard/AddCoinBtn"));
        // The main-menu buttons are clicked only after the menu is extended, so it is opened once
        // after the store is closed.
        CurState.ClosePopUpWindow(true);
        GameHarness.Click(Hud + "MainMenu/MainBtn");
        Assert.IsType<UIBaggage>(open("MainMenu/BagBtn"));
        Assert.IsType<UISetting>(open("MainMenu/SettingBtn"));
        Assert.IsType<UIHowToPlay>(open("MainMenu/HelpBtn"));
        Assert.IsType<UIArchivement>(open("MainMenu/ArchivementBoard/ArchivementBtn"));

        // Quit closes the menu and asks; OK quits the application.
        Assert.IsType<UIQuitConfirm>(open("MainMenu/OutBtn"));
        Assert.False(HudManager.Instance.IsMainMuneShowingExtend);
        GameHarness.Click(Center + "UIQuitConfirm/OKBtn");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void MapAndSocialButtonsWithTheMiniMapAndALogin()
    {
        Start();
        GameEnviroment.Instance.useMiniMap = true;
        CloudLoginManager.Instance.LoginWithSocial("hud");
        // The menus come in anew (as after a stage), so the social board shows for the login.
        HudManager.Instance.JustShowMainMenu();
        GameHarness.Frames(1);
        HudManager.Instance.ShowMapItems();
        // 60 frames let the reshown menus finish coming in before any button is clicked.
        GameHarness.Frames(60);

        // MapBtn has two click handlers: the selector is popped twice but stays one pop-up.
        NormetiaAnalysis.Events.Clear();
        GameHarness.Click(Hud + "MapBtn");
        Assert.IsType<UIBlockerSelector>(CurState.GetPopUpWindow());
        // Checks that the event was logged exactly once, even though both handlers ran.
        Assert.Single(NormetiaAnalysis.Events, "T06|5");
        CurState.ClosePopUpWindow();
        // One close empties the slot, which shows the second pop did not stack a copy.
        Assert.Null(CurState.GetPopUpWindow());

        GameHarness.Click(Hud + "RightMenu/SocialBoard/SocialBtn");
        Assert.IsType<UISocial>(CurState.GetPopUpWindow());

        // Not logged in: the waiting window retries the login, then the click goes through.
        CurState.ClosePopUpWindow(true);
        CloudLoginManager.Instance.CurrLoginState = KiiLoginState.NotLogin;
        GameHarness.Click(Hud + "RightMenu/SocialBoard/SocialBtn");
        // The retry leaves the state at OffLine rather than NotLogin; two frames later the waiting
        // window is gone and the social window is up.
        Assert.Equal(KiiLoginState.OffLine, CloudLoginManager.Instance.CurrLoginState);
        GameHarness.Frames(2);
        Assert.False(UIWindowManager.Singleton.IsVisible<UIConnectWaitting>());
        Assert.IsType<UISocial>(CurState.GetPopUpWindow());
    }

    [Fact]
    public void SetShowItemShowsAndHidesThroughTheTweens()
    {
        Start();
        // 1.1 s lets the show tweens started by Start finish.
        Engine.Run(1.1f);
        Assert.True(Shown(Hud + "TopLeft/HeartBoard"));

        HudManager.Instance.HideAllItem();
        // Hiding is delayed: two frames in, the board still shows, and only after 1.1 s is it
        // gone, along with the whole UIHud object.
        GameHarness.Frames(2);
        Assert.True(Shown(Hud + "TopLeft/HeartBoard"));
        Engine.Run(1.1f);
        Assert.False(Shown(Hud + "TopLeft/HeartBoard"));
        Assert.False(Shown(Hud + "MainMenu"));
        Assert.False(Shown(Center + "UIHud"));

        HudManager.Instance.ShowMapItems();
        // Showing takes effect within one frame.
        GameHarness.Frames(1);
        Assert.True(Shown(Hud + "TopLeft/HeartBoard"));
        Assert.True(Shown(Hud + "LeftMenu"));

        // A show before the delayed hide is due cancels it.
        HudManager.Instance.HideAllItem();
        GameHarness.Frames(1);
        HudManager.Instance.ShowMapItems();
        // 1.5 s is past the time the cancelled hide would have fired.
        Engine.Run(1.5f);
        Assert.True(Shown(Hud + "TopLeft/HeartBoard"));

        // Passing true hides at once: the check runs with no frames in between.
        HudManager.Instance.HideAllItem(true);
        Assert.False(Shown(Center + "UIHud"));
    }

    [Fact]
    public void HudButtonStateShowsTheBadgeAndASinglePulse()
    {
        // A stage count of 30 shows the login window, so its Play button is clicked before the HUD
        // is checked.
        Start(GameHarness.Save("{\"StageAvailableCount\":\"30\"}"));
        GameHarness.Click(Center + "UILogin/PlayBtn");
        GameHarness.Frames(1);
        HudManager hud = HudManager.Instance;
        Transform daily = hud.GetHudTransform("DailyRewardBoard");
        Transform mission = hud.GetHudTransform("MissionBoard");
        // The first day's daily reward is due: the menu's refresh marks and pulses it.
        Assert.True(Shown(Hud + "LeftMenu/DailyRewardBoard/Aim"));
        Assert.True(daily.GetComponent<TweenScale>().enabled);
        Engine.Run(1.1f);

        // Zeroed so the pulse requests below start with no running pulse counted.
        hud.AlertCount = 0;
        // Only one board pulses at a time: mission, asked first, gets the pulse; daily, asked
        // second, keeps its TweenScale off.
        hud.SetHudButtonState(mission, 0, true);
        hud.SetHudButtonState(daily, 0, true);
        Assert.True(Shown(Hud + "LeftMenu/MissionBoard/Aim"));
        Assert.True(mission.GetComponent<TweenScale>().enabled);
        Assert.False(daily.GetComponent<TweenScale>().enabled);

        // Turning the alert off both hides the mark and stops the pulse.
        hud.SetHudButtonState(mission, 0, false);
        Assert.False(Shown(Hud + "LeftMenu/MissionBoard/Aim"));
        Assert.False(mission.GetComponent<TweenScale>().enabled);

        Transform challenge = hud.GetHudTransform("ChallengeBoard");
        // The challenge board starts inactive, so it is activated before its badge is read.
        challenge.gameObject.SetActive(true);
        // A nonzero count is written into the badge label; zero hides the badge.
        hud.SetHudButtonState(challenge, 3, false);
        Assert.Equal("3", Label(Hud + "RightMenu/ChallengeBoard/Badge"));
        hud.SetHudButtonState(challenge, 0, false);
        Assert.False(Shown(Hud + "RightMenu/ChallengeBoard/Badge"));
    }

    [Fact]
    public void FlyEffectsAndRewardsFlyToTheHud()
    {
        Start();
        HudManager hud = HudManager.Instance;
        Transform from = hud.GetHudTransform("MyInfoBtn");
        // Each row is effect, amount and expected particle count. The count does not scale with
        // the amount (150 gold gives 15, 1000 gives 20, 100 gives 50, 1 gives none), so a change
        // to the particle rules must update these rows.
        int[,] cases = { { (int)HudFlyEffect.Gold, 150, 15 }, { (int)HudFlyEffect.Gold, 1000, 20 }, { (int)HudFlyEffect.Gold, 100, 50 },
            { (int)HudFlyEffect.Gold, 1, 0 }, { (int)HudFlyEffect.PetPoint, 120, 20 }, { (int)HudFlyEffect.Heart, 3, 3 } };
        for (int i = 0; i < cases.GetLength(0); i++)
        {
            float time = hud.PlayFlyEffect((HudFlyEffect)cases[i, 0], from, cases[i, 1]);
            Assert.Equal(cases[i, 2], Particles());
            // The duration is 1 s for the first particle plus 0.05 s for each further one, or 0
            // when none fly: 15 particles give 1 + 0.05 * 14 = 1.7 s, checked to three decimals.
            Assert.Equal(cases[i, 2] == 0 ? 0f : 1f + 0.05f * (cases[i, 2] - 1), time, 3);
            // Running 0.1 s past the duration clears the particles before the next row counts
            // them.
            Engine.Run(time + 0.1f);
        }
        Assert.Equal(0, Particles());

        // A reward window's items fly into the bag; its callback runs when they land.
        int coins = LocalUser.Current.Coins;
        GameRewards rewards = new GameRewards();
        rewards.Items.Add(new GameRewards.RewardValue { Type = GameRewardType.Gold, Value = 40 });
        rewards.Items.Add(new GameRewards.RewardValue { Type = GameRewardType.Item, ItemId = PurchasedItem.Item_AddOneHeart, Value = 2 });
        bool ended = false;
        hud.PlayFlyRewards(rewards, from, () => ended = true);
        Assert.True(Shown(Hud + "FlyBag"));
        // Coins are credited within 0.7 s, but the callback waits for the items to land, sometime
        // between 0.7 and 1.2 s.
        Engine.Run(0.7f);
        Assert.Equal(coins + 40, LocalUser.Current.Coins);
        Assert.False(ended);
        Engine.Run(0.5f);
        Assert.True(ended);
        Assert.False(Shown(Hud + "FlyBag"));
    }

    [Fact]
    public void InGameNoticesComeOneAtATimeAchievementsFirst()
    {
        Start();
        UIInGameNotice notice = UIWindowManager.Singleton.GetUIWindow<UIInGameNotice>();

        // Ten stages finished: the first achievement and the first mission are both reached.
        LocalUser.Current.FinishedStageCount = 10;
        GameHarness.Frames(1);
        Assert.True(notice.Visible);
        Assert.Equal("Achievement complete: 10 stages finished!", Label(Notice + "NoticeBoard/Text"));
        // After 1.6 s the achievement notice has given way to the mission notice.
        Engine.Run(1.6f);
        Assert.Equal("Mission complete! Collect your reward.", Label(Notice + "NoticeBoard/Text"));
        // Another 3.1 s empties the queue, so the window hides.
        Engine.Run(3.1f);
        Assert.False(notice.Visible);

        // One notice is held: the later replaces it. On the map, the map board.
        InGameNoticeManager.Instance.AddNotice("first");
        // This one asks for 2 s, so 2.1 s later the window is hidden.
        InGameNoticeManager.Instance.AddNotice("second", 2f);
        GameHarness.Frames(1);
        Assert.Equal("second", Label(Notice + "MapNoticeBoard/Text"));
        Assert.False(Shown(Notice + "NoticeBoard"));
        Engine.Run(2.1f);
        Assert.False(notice.Visible);

        // Over a pop-up the plain board. Off the map an achievement waits and a mission goes first;
        // one not collectable is dropped.
        CurState.PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UIBaggage>());
        InGameNoticeManager.Instance.AddNotice("over");
        GameHarness.Frames(1);
        Assert.Equal("over", Label(Notice + "NoticeBoard/Text"));
        Engine.Run(1.6f);
        // Id 9 is still in progress, so it is dropped; Id 2 can be collected, so it waits behind
        // the mission.
        InGameNoticeManager.Instance.AddAchivement(new ArchivementData { Id = 9, Target = 99, state = ArchivementState.Doing });
        InGameNoticeManager.Instance.AddAchivement(new ArchivementData { Id = 2, Target = 20, state = ArchivementState.CanGetReward });
        InGameNoticeManager.Instance.AddMission();
        // The flow leaves the map only for this one Update, so the mission goes first, and is then
        // set back to Map.
        GlobalVars.CurAppFlow = TAppFlow.GameMode_Normal;
        InGameNoticeManager.Instance.Update();
        Assert.Equal("Mission complete! Collect your reward.", Label(Notice + "NoticeBoard/Text"));
        GlobalVars.CurAppFlow = TAppFlow.Map;
        Engine.Run(3.1f);
        Assert.Equal("Achievement complete: 20 stages finished!", Label(Notice + "NoticeBoard/Text"));
    }

    [Fact]
    public void TryDisplayHeadShowsASpriteOrDownloadsTheHead()
    {
        Start(GameHarness.Save("{\"LocalHead\":\"6\"}"));
        UIUserInfo info = UIWindowManager.Singleton.GetUIWindow<UIUserInfo>();
        SocialHeadTexture head = info.GetChildComponent<SocialHeadTexture>("HeadBoard");
        // Returns the placeholder sprite name the call left, because the download path fills Head
        // instead.
        Func<string, string> show = value =>
        {
            head.TryDisplayHead(value);
            return head.BeforeLoadingImg.spriteName;
        };
        // Digits pick a HeadN sprite, 0 gives Head1, an empty value falls back to the saved
        // LocalHead, and other non-URL text is used as the sprite name itself.
        Assert.Equal("Head3", show("3"));
        Assert.Equal("Head1", show("0"));
        Assert.Equal("Head" + LocalUser.Current.LocalHead, show(""));
        Assert.Equal("Crown", show("Crown"));
        // None of these start a download, so the texture and the loading image stay off.
        Assert.False(head.Head.gameObject.activeSelf);
        Assert.False(head.LoadingImg.gameObject.activeSelf);

        // An http head is downloaded (from a local server) and shown as the texture.
        int port = GameHarness.FreePort();
        using (HttpListener server = GameHarness.ServePng(port, 64))
        {
            head.TryDisplayHead("http://127.0.0.1:" + port + "/head.png");
            // Frames are pumped inside the using block so the server is still up until the texture
            // arrives.
            GameHarness.PumpUntil(() => head.Head.mainTexture != null);
        }
        // 64 is the size passed to ServePng.
        Assert.Equal(64, head.Head.mainTexture.width);
        Assert.True(head.Head.gameObject.activeSelf);
        Assert.False(head.BeforeLoadingImg.gameObject.activeSelf);
    }

    [Fact]
    public void HeartsFullNotificationIsScheduledOnQuitAndPopsOnTheMap()
    {
        // These records are static, so they are cleared first and the checks below see only this
        // run.
        LocalNotifications.Scheduled.Clear();
        // An old notification is planted and the launch is marked as coming from it.
        LocalNotifications.Schedule(1, "old", "old", DateTime.UtcNow.AddDays(9));
        LocalNotifications.LaunchedFromId = 1;
        GA_Wrapper.Events.Clear();
        DateTime heartTime;
        // Three hearts with the clock set just now.
        Start(HeartSave(3, 0, out heartTime));

        // At load: the launch from a notification is counted, old notifications dropped.
        Assert.Equal(0, LocalNotifications.LaunchedFromId);
        Assert.Contains(GA_Wrapper.Events, e => e.Contains("PushBackClick:Day"));
        Assert.Empty(LocalNotifications.Scheduled);

        // Quitting is what schedules the hearts-full notification.
        Engine.Quit();
        LocalNotifications.Item item = Assert.Single(LocalNotifications.Scheduled);
        Assert.Equal((int)NotificationManager.NotificationType.HeartsFull, item.Id);
        // Three hearts need two 1800 s intervals to reach five, so it fires 3600 s after the heart
        // time.
        Assert.Equal(heartTime.AddSeconds(2 * 1800), item.FireTimeUtc);

        // Due while the game runs: popped on the map as UINoticeAlert.
        GlobalVars.TimeOffset = TimeSpan.FromSeconds(3601);
        GameHarness.Frames(2);
        Assert.IsType<UINoticeAlert>(CurState.GetPopUpWindow());
        Assert.Equal("Hearts are full!", Label(Center + "UINoticeAlert/Title"));
        Assert.Equal("Your hearts are full. Come back and play!", Label(Center + "UINoticeAlert/Text"));
        GameHarness.Click(Center + "UINoticeAlert/OKBtn");
        Assert.Null(CurState.GetPopUpWindow());
    }
}
