/*
 * Exercises the world map and the match-3 board. Tests start on a save, click map stages and
 * blockers, and enter a stage through UIStageTarget. They then call the board's Collect directly
 * instead of playing moves, and check GameLogic counters, LocalUser progress and which windows
 * open. The helpers must run in order: StartAtStage38 makes the stages reachable before EnterStage
 * clicks their map points. CellOf reads the live board, so it only works once a stage has loaded.
 * The last two tests check GameArea's drop rule and counter objects on their own.
 */
using UnityEngine;
using Xunit;

/// <summary>The map, entering and leaving a stage, the board's collect rules, hard-stage rewards.</summary>
public class MapTests
{
    const string UI = "NGUIRootUI/CenterAnchor/";

    // Starts on a save with stage 38 open and enters the map from the login window.
    static void StartAtStage38(string extra = "")
    {
        // Stage 38 is open and 37 are finished, so 38 is the newest unfinished stage; extra must
        // begin with a comma to join the JSON.
        GameHarness.StartOnMap("{\"StageAvailableCount\":\"38\",\"FinishedStageCount\":\"37\"" + extra + "}");
    }

    static void EnterStage(int stage)
    {
        GameHarness.Click("Map/MapArea1/Stage" + stage);
        // Both clicks are needed: the map point only opens the target window, and its play button
        // enters the stage.
        GameHarness.Click(UI + "UIStageTarget/PlayBtn");
    }

    // A cell of the colour on the live board.
    static Position CellOf(TBlockColor color)
    {
        int i = 0;
        // Walks the 9-wide grid row by row: index i maps to column i % 9 and row i / 9, so i = 20
        // is (2, 2). The first cell of the colour is returned.
        while (GameLogic.Singleton.m_gameArea.m_blocks[i % 9, i / 9].color != color)
        {
            i++;
        }
        return new Position(i % 9, i / 9);
    }

    static Transform MapArea()
    {
        return GameObject.Find("Map/MapArea1").transform;
    }

    [Fact]
    public void MapShowsStageSpritesBlockersAndTheEggOfANewStage()
    {
        // Stage 20 is both available and finished, and the flag asks for the new-stage egg; each
        // entry in StageStars is one stage's stars, in order.
        GameHarness.StartOnMap("{\"StageAvailableCount\":\"20\",\"FinishedStageCount\":\"20\",\"NeedMoveHeadToNextStage\":1,"
            + "\"StageStars\":\"3,2,1,3,3,3,3,3,3,3,3,3,3,3,3,3,3,2,3\"}");

        Assert.Equal("MapPointStar3", MapArea().Find("Stage1/Point").GetComponent<MeshAtlas>().spriteName);
        // Stage 18 is drawn as a hard stage with its 2 stars; stage 38 is hard and unplayed, so it
        // shows 0.
        Assert.Equal("MapPointStar2_hard", MapArea().Find("Stage18/Point").GetComponent<MeshAtlas>().spriteName);
        Assert.Equal("MapPointStar0_hard", MapArea().Find("Stage38/Point").GetComponent<MeshAtlas>().spriteName);
        // The newly opened stage 20: its point waits for the egg, which shows for 3 s.
        Assert.False(MapArea().Find("Stage20").gameObject.activeSelf);
        Assert.NotNull(GameObject.Find("Map/EggEffect(Clone)"));
        // The point of stage 20 appears at 0.6 s while the egg is still running; by 3.1 s the egg
        // is gone and the flag has been cleared.
        Engine.Run(0.6f);
        Assert.True(MapArea().Find("Stage20").gameObject.activeSelf);
        Assert.NotNull(GameObject.Find("Map/EggEffect(Clone)"));
        Engine.Run(2.5f);
        Assert.Null(GameObject.Find("Map/EggEffect(Clone)"));
        Assert.Equal(0, DB.GetInt("NeedMoveHeadToNextStage"));

        // Blocker1 (stage 20, finished) is available; Blocker2 (stage 40) is not seen yet.
        Assert.True(MapArea().Find("Blocker1/Point").gameObject.activeSelf);
        Assert.False(MapArea().Find("Blocker1Passed").gameObject.activeSelf);
        Assert.False(MapArea().Find("Blocker2/Point").gameObject.activeSelf);
        Assert.False(MapArea().Find("Blocker2Passed").gameObject.activeSelf);
        Assert.False(MapArea().Find("Stage21").gameObject.activeSelf);

        // Opening it opens stage 21 and marks the blocker passed.
        GameHarness.Click("Map/MapArea1/Blocker1/Point");
        // Opening the blocker raises the available count to 21, swaps Blocker1 for Blocker1Passed
        // and starts the flash and the egg together.
        Assert.Equal(21, LocalUser.Current.StageAvailableCount);
        Assert.NotNull(GameObject.Find(UI + "UIFlash"));
        Assert.False(MapArea().Find("Blocker1").gameObject.activeSelf);
        Assert.True(MapArea().Find("Blocker1Passed").gameObject.activeSelf);
        Assert.NotNull(GameObject.Find("Map/EggEffect(Clone)"));
        // The flash fades out, and its end hides the window; stage 21 shows.
        Engine.Run(0.6f);
        Assert.Null(GameObject.Find(UI + "UIFlash"));
        Assert.True(MapArea().Find("Stage21").gameObject.activeSelf);
    }

    [Fact]
    public void EnteringAStageSpendsAHeartAndQuittingBeforeAMoveRefundsIt()
    {
        StartAtStage38();
        // Develop makes the stage show UIDevTipInGame, which is checked on entry and after
        // leaving.
        GameEnviroment.Instance.Develop = true;
        GameHarness.Click("Map/MapArea1/Stage3");
        Assert.Equal("3", GameObject.Find(UI + "UIStageTarget/StageLabel").GetComponent<UILabel>().text);
        Assert.Equal("Blue:12 Yellow:12", GameObject.Find(UI + "UIStageTarget/TargetLabel").GetComponent<UILabel>().text);
        GameHarness.Click(UI + "UIStageTarget/PlayBtn");

        Assert.IsAssignableFrom<GameState>(Match3Application.Singleton.mCurGameState);
        // Entering spends one of the five hearts; the map is destroyed and the mode is normal
        // play.
        Assert.Equal(4, HeartManager.HeartCount);
        Assert.Equal(TAppFlow.GameMode_Normal, GlobalVars.CurAppFlow);
        Assert.Equal(3, GameLogic.Singleton.PlayingStageData.StageNum);
        Assert.Null(GameObject.Find("Map"));
        Assert.True(UIWindowManager.Singleton.IsVisible<UIDevTipInGame>());

        GameHarness.Click(UI + "UIHud/MainMenu/MainBtn");
        Engine.Run(1f);
        GameHarness.Click(UI + "UIHud/MainMenu/OutBtn");
        Assert.Equal("Quit this stage?", GameObject.Find(UI + "UIMessageBox/Text").GetComponent<UILabel>().text);
        // The quit prompt pauses the game while it waits for an answer.
        Assert.True(GameLogic.Singleton.m_paused);
        GameHarness.Click(UI + "UIMessageBox/OKBtn");

        Assert.IsAssignableFrom<LoginState>(Match3Application.Singleton.mCurGameState);
        // The heart is refunded because no move was made, and the flow returns to the map.
        Assert.Equal(5, HeartManager.HeartCount);
        Assert.NotNull(GameObject.Find("Map/MapArea1"));
        Assert.False(UIWindowManager.Singleton.IsVisible<UIDevTipInGame>());

        // After a move the heart stays spent.
        EnterStage(3);
        // One used step is enough for a quit to keep the heart spent.
        GameLogic.Singleton.m_gameArea.RuntimeStatistics.useStep = 1;
        GameState.Instance.PopUpQuitGameUI(false);
        Assert.Equal(4, HeartManager.HeartCount);

        // Without hearts the play button opens UINoMoreHearts.
        HeartManager.HeartCount = 0;
        EnterStage(3);
        // With no hearts, the play button opens UINoMoreHearts and the flow stays on the map.
        Assert.True(UIWindowManager.Singleton.IsVisible<UINoMoreHearts>());
        Assert.IsAssignableFrom<LoginState>(Match3Application.Singleton.mCurGameState);
    }

    [Fact]
    public void BoardCollectCountsJellyStoneAndCollectTargetsUntilTheStageIsWon()
    {
        StartAtStage38();
        EnterStage(1); // Purple:10
        GameLogic logic = GameLogic.Singleton;
        Position purple = CellOf(TBlockColor.Purple), green = CellOf(TBlockColor.Green);
        GameBlockArea board = logic.m_gameArea;

        board.Collect(TBlockColor.Jelly, new Position(2, 2));
        // A jelly hit is counted on its own and does not feed the stage's collect target.
        Assert.Equal(1, logic.m_jellyHitCount);
        Assert.Equal(0, logic.m_collectCounts[0]);

        board.Collect(TBlockColor.Stone, new Position(2, 2));
        // A stone adds EatStonePoint to progress and places StoneEffect on the grid cell behind
        // it.
        Assert.Equal(CapsConfig.EatStonePoint, logic.m_progress);
        Assert.NotNull(logic.m_gridBackImage[2, 2].trans.Find("StoneEffect"));

        board.Collect(TBlockColor.Green, green);
        board.Collect(TBlockColor.None, purple);
        // Only the target colour counts: green and None leave the purple count at 0.
        Assert.Equal(0, logic.m_collectCounts[0]);
        board.Collect(TBlockColor.Purple, purple);
        Assert.Equal(1, logic.m_collectCounts[0]);
        Assert.Equal("Item1", logic.m_gridBackImage[purple.x, purple.y].trans.Find("CollectEffect").GetComponent<UISprite>().spriteName);

        // The trial board keeps its own counts apart from the player's, and it counts only purple
        // too.
        logic.m_aiArea.Collect(TBlockColor.Purple, purple);
        logic.m_aiArea.Collect(TBlockColor.Green, green);
        Assert.Equal(1, logic.m_aiCollectCounts[0]);

        for (int i = 0; i < 9; i++)
        {
            board.Collect(TBlockColor.Purple, purple);
        }
        // 1 + 9 = 10 reaches Purple:10, so the stage is won, and index 0 of stars and scores
        // (stage 1) records 3 and 100.
        Assert.Equal(TGameFlow.EGameState_Win, logic.GetGameFlow());
        Assert.Equal(3, LocalUser.Current.StageStars[0]);
        Assert.Equal(100, LocalUser.Current.StageScores[0]);
        Assert.Equal("Stage Clear!", GameObject.Find(UI + "UIRetry/ResultLabel").GetComponent<UILabel>().text);
        // Stage 1 is not a hard stage, so no reward window opens.
        Assert.False(UIWindowManager.Singleton.IsVisible<UIDevilRewards>());

        // The trial board stops counting once the stage is over.
        logic.m_aiArea.Collect(TBlockColor.Purple, purple);
        Assert.Equal(1, logic.m_aiCollectCounts[0]);
    }

    [Fact]
    public void AWonHardStageShowsItsRewardsAndGrantsThem()
    {
        StartAtStage38(",\"Coins\":\"10\"");
        EnterStage(38);
        WinStage38();

        Assert.True(UIWindowManager.Singleton.IsVisible<UIDevilRewards>());
        // Winning stage 38 opens stage 39 and shows two rewards, 100 coins and 2 heart items.
        Assert.Equal(39, LocalUser.Current.StageAvailableCount);
        string rewards = UI + "UIDevilRewards/RewardTrans/";
        Assert.Equal("Gold", GameObject.Find(rewards + "Reward0/Icon").GetComponent<UISprite>().spriteName);
        Assert.Equal("x100", GameObject.Find(rewards + "Reward0/Count").GetComponent<UILabel>().text);
        Assert.Equal("Item_AddOneHeart", GameObject.Find(rewards + "Reward1/Icon").GetComponent<UISprite>().spriteName);
        Assert.Equal("x2", GameObject.Find(rewards + "Reward1/Count").GetComponent<UILabel>().text);

        int items = GameUserItemManager.Instance.GetItemCount(PurchasedItem.Item_AddOneHeart);
        GameHarness.Click(UI + "UIDevilRewards/NextLevelBtn");
        // Items are granted at the click, while the coins first fly in for a second: 10 + 100 =
        // 110.
        Assert.Equal(items + 2, GameUserItemManager.Instance.GetItemCount(PurchasedItem.Item_AddOneHeart));
        Assert.Equal(10, LocalUser.Current.Coins);
        Engine.Run(1f);
        Assert.Equal(110, LocalUser.Current.Coins);
        // With a rewarded ad ready the double offer comes up; closing it leads on to UIRetry.
        Engine.Run(0.5f);
        Assert.NotNull(GameObject.Find(UI + "UIDevilRewards/DoubleBtn"));
        GameHarness.Click(UI + "UIDevilRewards/CloseBtn");
        Assert.Equal("Stage Clear!", GameObject.Find(UI + "UIRetry/ResultLabel").GetComponent<UILabel>().text);

        // Played again: each claim flies its own 100 coins (50 particles) and the item, the ad's double too.
        for (int show = 0; show < 2; show++)
        {
            GameHarness.Click(UI + "UIRetry/RetryBtn");
            GameHarness.Click(UI + "UIStageTarget/PlayBtn");
            WinStage38();
            Engine.Run(4f);
            GameHarness.Click(UI + "UIDevilRewards/NextLevelBtn");
            Assert.Equal(51, GameHarness.Particles());
            Engine.Run(4f);
            GameHarness.Click(UI + "UIDevilRewards/DoubleBtn");
            GameHarness.Click(UI + "UIADVideoTip/OKBtn");
            Assert.Equal(51, GameHarness.Particles());
            Engine.Run(4f);
        }
        // Worked: 110 + 2 replays × (100 claimed + 100 doubled) = 510.
        Assert.Equal(510, LocalUser.Current.Coins);
    }

    static void WinStage38() // Red:15,Cyan:15
    {
        Position red = CellOf(TBlockColor.Red), cyan = CellOf(TBlockColor.Cyan);
        // Each pass collects one of each target colour, so 15 passes meet Red:15 and Cyan:15
        // together.
        for (int i = 0; i < 15; i++)
        {
            GameLogic.Singleton.m_gameArea.Collect(TBlockColor.Red, red);
            GameLogic.Singleton.m_gameArea.Collect(TBlockColor.Cyan, cyan);
        }
    }

    [Fact]
    public void SpecialDropFollowsTheEditorsColourRules()
    {
        StartAtStage38();
        EnterStage(1);
        GameArea board = GameLogic.Singleton.m_gameArea;
        // The counter is built for bees on the live board so that CheckDrop reads this board's
        // colour counters.
        var counter = new GameArea.SpecialCounter(board, TSpecialBlock.Bee);
        var config = new SpecialEditorDropConfig();
        // Red needs more than 2 destroyed; green needs fewer than 14 left.
        config.relation[TBlockColor.Red] = new SpecialEditorDropConfig.RelationConfig { destoryCount = 2 };
        config.relation[TBlockColor.Green] = new SpecialEditorDropConfig.RelationConfig { leftCount = 14 };

        // Not due yet, genLastTime when held back and the drop's resets: StageTests.ABeeIsHeldBackUntilMoreThanFiveRedAreDestroyed.
        // Here the rules' edges: exactly the rule's count destroyed, and a leftCount rule holding back a met destroy rule.
        board.GetGameCounter(TBlockColor.Red).totalDestoryCount = 2;
        Assert.False(counter.CheckDrop(3, 3, config)); // 2 destroyed is not more than 2
        board.GetGameCounter(TBlockColor.Red).totalDestoryCount = 3;
        board.GetGameCounter(TBlockColor.Green).currentCount = 14;
        Assert.False(counter.CheckDrop(3, 3, config)); // 14 green left, fewer than 14 needed
        Assert.Equal(3, board.GetGameCounter(TBlockColor.Red).destoryCount); // kept while another rule blocks
        board.GetGameCounter(TBlockColor.Green).currentCount = 13;
        Assert.True(counter.CheckDrop(3, 3, config));
        // Without a config a drop is due every `space` steps from the last one (step 3).
        Assert.False(counter.CheckDrop(5, 3, null));
        // With no config, a drop is due every space steps after the last one: 3 + 3 = 6, so step 5
        // is early.
        Assert.True(counter.CheckDrop(6, 3, null));

        counter.Reset();
        // Reset zeroes the drop count, the last drop step and the current count, and clears
        // genLastTime.
        Assert.Equal(0, counter.dropDownCount + counter.lastDropStep + counter.currentCount);
        Assert.False(counter.genLastTime);
    }

    [Fact]
    public void GameCounterTotalsAndPositionCodes()
    {
        var counter = new GameArea.GameCounter();
        counter.totalDestoryCount = 5;
        counter.destoryCount = 1;
        counter.totalDestoryCount = 7;
        // Raising the total from 5 to 7 adds the difference of 2 to destoryCount: 1 + 2 = 3.
        // Lowering the total to 4 leaves it at 3.
        Assert.Equal(3, counter.destoryCount);
        counter.totalDestoryCount = 4;
        Assert.Equal(3, counter.destoryCount);
        counter.Reset();
        Assert.Equal(0, counter.destoryCount + counter.totalDestoryCount + counter.currentCount);

        // A position codes as x + 10 × y, so (3, 7) gives 3 + 70 = 73, and FromInt(8) gives column
        // 8, row 0.
        Assert.Equal(73, new Position(3, 7).ToInt());
        Assert.Equal(73, Position.ToInt(3, 7));
        Position p = Position.CreatePosition(73);
        Assert.True(p.Equals(new Position(3, 7)));
        p.FromInt(8);
        Assert.True(p.Equals(new Position(8, 0)));
    }
}
