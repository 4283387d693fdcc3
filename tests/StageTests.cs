using UnityEngine;
using Xunit;

/// <summary>
/// Issue 12: moves on a stage's board. The board starts as colour 1 + (x + y - y / 3) % 6, so swapping
/// (x,1) with (x+1,1) makes a line of colour 1 + (x + 2) % 6 down column x, rows 1 to 3, and swapping
/// (x,4) with (x+1,4) one of colour 1 + (x + 4) % 6 down rows 4 to 6.
/// </summary>
public class StageTests
{
    const string UI = "NGUIRootUI/CenterAnchor/";
    const string Board = UI + "GameArea/Board/";

    static GameLogic Enter(int stage, bool develop = false)
    {
        GameHarness.StartOnMap("{\"StageAvailableCount\":\"5\",\"FinishedStageCount\":\"4\"}");
        // Read when the stage starts (the in-game dev tip).
        GameEnviroment.Instance.Develop = develop;
        GameHarness.Click("Map/MapArea1/Stage" + stage);
        GameHarness.Click(UI + "UIStageTarget/PlayBtn");
        Random.InitState(1);
        return GameLogic.Singleton;
    }

    static void Swap(int x1, int y1, int x2, int y2)
    {
        GameHarness.Click(Board + "Grid" + x1 + "_" + y1);
        GameHarness.Click(Board + "Grid" + x2 + "_" + y2);
    }

    static string Sprite(int x, int y)
    {
        return GameObject.Find(Board + "Grid" + x + "_" + y + "/Block").GetComponent<UISprite>().spriteName;
    }

    [Fact]
    public void AMoveCollectsItsLineAndASwapWithoutALineGoesBack()
    {
        GameLogic logic = Enter(1, true); // Purple:10
        Swap(0, 0, 1, 0);
        Assert.Equal("Item1", Sprite(0, 0));
        Assert.Equal("Item2", Sprite(1, 0));
        Assert.Equal(0, logic.m_gameArea.RuntimeStatistics.useStep);

        Swap(4, 1, 5, 1); // purple down column 4
        Assert.Equal(1, logic.m_gameArea.RuntimeStatistics.useStep);
        Assert.True(logic.m_collectCounts[0] >= 3);
        GameArea.GameCounter counter = logic.m_gameArea.GetGameCounter(TBlockColor.Purple);
        Assert.Equal(logic.m_collectCounts[0], counter.totalDestoryCount);
        Assert.Equal(counter.totalDestoryCount, counter.destoryCount);
        Assert.True(logic.m_progress >= 30);
        Assert.Equal("Item6", Sprite(5, 1));
        Assert.Equal("Item5", Sprite(4, 3)); // the red from the top fell
        Assert.Equal("Score " + logic.m_progress + "  Steps 1/20  Purple " + logic.m_collectCounts[0] + "/10",
            GameObject.Find(UI + "GameArea/InfoLabel").GetComponent<UILabel>().text);
        Assert.Equal(counter.totalDestoryCount.ToString(),
            GameObject.Find("NGUIRootGameArea/Camera/UIDevTipInGame/Collect1/Label").GetComponent<UILabel>().text);
        int onBoard = 0;
        foreach (LogicBlock block in logic.m_gameArea.m_blocks)
        {
            onBoard += block.color == TBlockColor.Purple ? 1 : 0;
        }
        Assert.Equal(onBoard, counter.currentCount);
    }

    [Fact]
    public void ReachingTheTargetsWinsAndUsingUpTheStepsLoses()
    {
        GameLogic logic = Enter(1);
        logic.m_collectCounts[0] = 7;
        Swap(4, 1, 5, 1);
        Assert.Equal(TGameFlow.EGameState_Win, logic.GetGameFlow());
        Assert.Equal(3, LocalUser.Current.StageStars[0]);
        Assert.Equal(3, DB.GetIntArray("StageStars", 0, 1)[0]);
        Assert.Equal(logic.m_progress, LocalUser.Current.StageScores[0]);
        Assert.Equal("Stage Clear!", GameObject.Find(UI + "UIRetry/ResultLabel").GetComponent<UILabel>().text);
        Swap(2, 4, 3, 4); // no move once won
        Assert.Equal(1, logic.m_gameArea.RuntimeStatistics.useStep);

        logic = Enter(2); // Purple:10,Green:10 in 20 steps
        logic.m_gameArea.RuntimeStatistics.useStep = 19;
        Swap(4, 1, 5, 1);
        Assert.Equal(TGameFailReason.StepLimit, logic.GetFailReason());
        Assert.Equal(0, LocalUser.Current.StageStars[1]);
        Assert.Equal("Stage Failed", GameObject.Find(UI + "UIRetry/ResultLabel").GetComponent<UILabel>().text);
        GameHarness.Click(UI + "UIRetry/RetryBtn");
        GameHarness.Click(UI + "UIStageTarget/PlayBtn");
        Assert.NotSame(logic, GameLogic.Singleton);
        Assert.Equal(TGameFlow.EGameState_Playing, GameLogic.Singleton.GetGameFlow());
    }

    [Fact]
    public void ABeeIsHeldBackUntilMoreThanFiveRedAreDestroyed()
    {
        GameLogic logic = Enter(4); // Red:12,Bee:2; a Bee every 2 steps once more than 5 red are destroyed
        GameArea.SpecialCounter bee = logic.m_specialCounters[0];
        Swap(4, 1, 5, 1); // purple: step 1, not due
        Assert.Equal(1, bee.spaceCount);
        Swap(0, 4, 1, 4); // red down column 0: due, 3 red are not enough
        Assert.Equal(2, bee.spaceCount);
        Assert.False(bee.genLastTime);
        Assert.Equal(3, logic.m_gameArea.GetGameCounter(TBlockColor.Red).destoryCount);
        Swap(6, 4, 7, 4); // red down column 6: 6 red
        Assert.Equal(1, bee.dropDownCount);
        Assert.Equal(3, bee.lastDropStep);
        Assert.Equal(0, logic.m_gameArea.GetGameCounter(TBlockColor.Red).destoryCount);
        int bees = 0;
        for (int x = 0; x < GameLogic.BlockCountX; x++)
        {
            for (int y = 0; y < GameLogic.BlockCountY; y++)
            {
                bees += Sprite(x, y) == "Bee" ? 1 : 0;
            }
        }
        Assert.Equal(1, bees);
        Assert.Equal(1, bee.currentCount);
    }
}
