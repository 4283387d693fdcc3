using System;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static GameHarness;

/// <summary>The windows the HUD opens (hearts, bag, mission, achievements, help), the subscribe board, free-heart play.</summary>
public class HudWindowTests
{
    const string C = "NGUIRootUI/CenterAnchor/";
    const string Hud = C + "UIHud/";
    const string AddHeart = Hud + "TopLeft/HeartBoard/AddHeartBtn";
    const string NoHearts = C + "UINoMoreHearts/";

    /// <summary>
    /// Read again on each use, since the current state changes when a stage starts.
    /// </summary>
    static UIWindow PopUp => Match3Application.Singleton.mCurGameState.GetPopUpWindow();

    // Starts on the save and goes on to the map (past the login window beyond stage 1).
    static void Map(string save)
    {
        // Reset first so that a success queued by an earlier test cannot carry into this one.
        UnityPurchasing.StandIn.Reset();
        GameHarness.Start(GameHarness.Save(save));
        if (Shown(C + "UILogin"))
            GameHarness.Click(C + "UILogin/PlayBtn");
        GameHarness.Frames(2);
    }

    [Fact]
    public void AddHeartBuysAHeartWithCoinsOrOpensTheStore()
    {
        // Two hearts and 30 coins: the price reads 20, and a buy leaves 30 - 20 = 10 coins and
        // three hearts.
        Map("{\"HeartCount\":2,\"Coins\":\"30\"}");
        GameHarness.Click(AddHeart);
        Assert.IsType<UINoMoreHearts>(PopUp);
        // With no heart items saved, the use-item button stays hidden.
        Assert.False(Shown(NoHearts + "UseItemBtn"));
        Assert.Equal("20", Label(NoHearts + "BuyBtn/PriceLabel"));
        GameHarness.Click(NoHearts + "BuyBtn");
        Assert.Equal(3, DB.GetInt("HeartCount"));
        Assert.Equal(10, DB.GetInt("Coins"));
        // Opened from the HUD it only closes.
        Assert.Null(PopUp);
        Assert.Equal("3", Label(Hud + "TopLeft/HeartBoard/HeartCount"));

        // Too few coins: the store opens and nothing is spent.
        GameHarness.Click(AddHeart);
        // 10 coins are below the price of 20.
        GameHarness.Click(NoHearts + "BuyBtn");
        Assert.IsType<UIStore>(PopUp);
        Assert.Equal(3, DB.GetInt("HeartCount"));
        Assert.Equal(10, DB.GetInt("Coins"));
    }

    [Fact]
    public void PlayWithoutHeartsUsesAHeartItemAndStartsTheStage()
    {
        // No hearts, but one single-heart item and one full-hearts item; a stage count of 3 opens
        // stage 2.
        Map("{\"HeartCount\":0,\"StageAvailableCount\":\"3\",\"ItemItem_AddOneHeart\":1,\"ItemItem_Hearts\":1}");
        GameHarness.Click("Map/MapArea1/Stage2");
        GameHarness.Click(C + "UIStageTarget/PlayBtn");
        // With a heart item saved, the use-item button replaces the buy button.
        Assert.False(Shown(NoHearts + "BuyBtn"));
        Assert.Equal("Extra Heart x1", Label(NoHearts + "UseItemBtn/Label"));
        GameHarness.Click(NoHearts + "UseItemBtn");
        GameHarness.Frames(2);
        Assert.Equal(0, DB.GetInt("ItemItem_AddOneHeart"));
        // The heart got is spent on stage 2.
        Assert.Same(GameState.Instance, Match3Application.Singleton.mCurGameState);
        Assert.Equal(2, GlobalVars.CurStageNum);
        Assert.Equal(0, HeartManager.HeartCount);

        // Back on the map (the heart is given back) full hearts fill up.
        GameState.Instance.BackToMap();
        GameHarness.Frames(2);
        GameHarness.Click(AddHeart);
        // The single-heart item is used up, so the button now offers the full-hearts item.
        Assert.Equal("Full Hearts x1", Label(NoHearts + "UseItemBtn/Label"));
        GameHarness.Click(NoHearts + "UseItemBtn");
        Assert.Null(PopUp);
        Assert.Equal(0, DB.GetInt("ItemItem_Hearts"));
        Assert.Equal(5, DB.GetInt("HeartCount"));
        Assert.Equal("MAX", Label(Hud + "TopLeft/HeartBoard/HeartMax"));
    }

    [Fact]
    public void FreeHeartPeriodPlaysWithZeroHeartsAndTheLabelShowsTheTimeLeft()
    {
        // A restart mid-period: the saved count is 0.
        Map("{\"HeartCount\":0,\"StageAvailableCount\":\"3\",\"FreeHeartEndTime\":\"" + DateTime.UtcNow.AddMinutes(90) + "\"}");
        // Ninety minutes, less the moments spent starting, reads as 01:29 and some seconds.
        Assert.StartsWith("01:29:", Label(Hud + "TopLeft/HeartBoard/HeartCount"));
        GameHarness.Click("Map/MapArea1/Stage1");
        GameHarness.Click(C + "UIStageTarget/PlayBtn");
        GameHarness.Frames(2);
        Assert.Same(GameState.Instance, Match3Application.Singleton.mCurGameState);
        // The stage starts with zero hearts, and the saved count stays at 0.
        Assert.Equal(0, DB.GetInt("HeartCount"));
    }

    [Fact]
    public void BagAchievementsAndHelpShowTheSave()
    {
        // 25 finished stages pass the 20-stage achievement but not the 50-stage one.
        Map("{\"FinishedStageCount\":\"25\",\"ItemItem_AddOneHeart\":2,\"ItemItem_Challenge\":1}");
        GameHarness.Click(Hud + "MainMenu/MainBtn");
        GameHarness.Click(Hud + "MainMenu/BagBtn");
        Assert.Equal("Item_AddOneHeart", GameObject.Find(C + "UIBaggage/Item0/Icon").GetComponent<UISprite>().spriteName);
        Assert.Equal("x2", Label(C + "UIBaggage/Item0/Count"));
        Assert.Equal("Item_Challenge", GameObject.Find(C + "UIBaggage/Item1/Icon").GetComponent<UISprite>().spriteName);
        // Only two item kinds are saved, so the third slot is hidden.
        Assert.False(Shown(C + "UIBaggage/Item2"));

        GameHarness.Click(Hud + "MainMenu/ArchivementBoard/ArchivementBtn");
        Assert.Equal("Finish 20 stages: done", Label(C + "UIArchivement/Row1"));
        Assert.Equal("Finish 50 stages", Label(C + "UIArchivement/Row2"));

        GameHarness.Click(Hud + "MainMenu/HelpBtn");
        Assert.StartsWith("Swap two", Label(C + "UIHowToPlay/Text"));
    }

    [Fact]
    public void MissionRewardIsCollectedAndTheNextMissionStarts()
    {
        // 29 finished stages with CurMissionStart at 26 give 29 - 26 = 3, which reads 3/3 on the
        // first mission.
        Map("{\"Coins\":\"0\",\"StageAvailableCount\":\"30\",\"FinishedStageCount\":\"29\",\"CurMissionStart\":26}");
        GameHarness.Click(Hud + "LeftMenu/MissionBoard/MissionBtn");
        Assert.Equal("3/3", Label(C + "UIMission/Mission/ProgressLabel"));
        Assert.Equal("x50", Label(C + "UIMission/Mission/Reward/Count"));
        GameHarness.Click(C + "UIMission/Mission/CollectBtn");
        Engine.Run(1);
        Assert.Equal(50, DB.GetInt("Coins"));
        // Collecting pays 50 and moves CurMission to 1; the next mission counts from now, so it
        // reads 0/5.
        Assert.Equal(1, DB.GetInt("CurMission"));
        Assert.Equal("0/5", Label(C + "UIMission/Mission/ProgressLabel"));
        Assert.False(Shown(C + "UIMission/Mission/CollectBtn"));

        // The last mission reached and collected: all done.
        MissionManager.Instance.ChangeMission(2);
        LocalUser.Current.FinishedStageCount += 10;
        GameHarness.Frames(1);
        GameHarness.Click(Hud + "LeftMenu/MissionBoard/MissionBtn");
        GameHarness.Click(C + "UIMission/Mission/CollectBtn");
        Engine.Run(1);
        // Its reward of 200 takes coins from 50 to 250.
        Assert.Equal(250, DB.GetInt("Coins"));
        Assert.False(Shown(C + "UIMission/Mission"));
        Assert.Equal("All missions done!", Label(C + "UIMission/DoneLabel"));
    }

    [Fact]
    public void SubscribeBoardBuysTheVipAndShowsTheTimeLeft()
    {
        Map("{}");
        // On the map without the map button.
        Assert.False(Shown(Hud + "MapBtn"));
        GameHarness.Click(Hud + "LeftMenu/SubscribeBoard/SubscribeBtn");
        Engine.Run(1);
        Assert.Equal("The purchase failed.", Label(C + "UIMessageBox/Text"));
        GameHarness.Click(C + "UIMessageBox/OKBtn");

        // A seven-day expiry reads as 6d 23h 59m because a few moments pass before the label is
        // drawn.
        UnityPurchasing.StandIn.SucceedNextPurchase(DateTime.UtcNow.AddDays(7));
        GameHarness.Click(Hud + "LeftMenu/SubscribeBoard/SubscribeBtn");
        Engine.Run(1);
        Assert.Equal("VIP: 6d 23h 59m left", Label(Hud + "LeftMenu/SubscribeBoard/LeftTime"));
        Assert.False(Shown(Hud + "LeftMenu/SubscribeBoard/SubscribeBtn"));

        // With the offer off the board goes when the menu shows again.
        GameEnviroment.Instance.OpenSubscribe = false;
        // 60 frames let the reshown menu finish coming in before the map items are shown again.
        HudManager.Instance.JustShowMainMenu();
        GameHarness.Frames(60);
        HudManager.Instance.ShowMapItems();
        GameHarness.Frames(1);
        Assert.True(Shown(Hud + "LeftMenu"));
        Assert.False(Shown(Hud + "LeftMenu/SubscribeBoard"));
    }
}
