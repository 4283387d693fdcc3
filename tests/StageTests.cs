/*
 * Plays stages by clicking the board's Grid objects and checks the step and collect counters,
 * winning and losing, and the rule for dropping a Bee. Enter reaches the map with stages 1 to 5
 * open, picks a stage and seeds Unity's random generator before Play, so the deal repeats. The
 * seed-1 rows in the summary are what Swap(8, 0, 8, 1) relies on. Colours copies the live colours
 * into a 9 by 9 array and HasLine scans such a copy. MoveOf tries swaps on the copy and clicks
 * only the one that makes a line.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Moves on a stage's board, dealt at random from seed 1. Its first row is
/// Green Yellow Red Green Cyan Red Blue Green Purple and its second Purple Purple Red Red Purple
/// Red Purple Purple Green, so swapping (8,0) with (8,1) makes a purple line along row 1, x 6 to 8.
/// </summary>
public class StageTests
{
    const string UI = "NGUIRootUI/CenterAnchor/";
    const string Board = UI + "GameArea/Board/";

    /// <summary>
    /// The seed is set after the stage is chosen and before Play is clicked, so it fixes the deal
    /// made on Play.
    /// </summary>
    static GameLogic Enter(int stage, bool develop = false, int seed = 1)
    {
        GameHarness.StartOnMap("{\"StageAvailableCount\":\"5\",\"FinishedStageCount\":\"4\"}");
        // Read when the stage starts (the in-game dev tip).
        GameEnviroment.Instance.Develop = develop;
        GameHarness.Click("Map/MapArea1/Stage" + stage);
        Random.InitState(seed);
        GameHarness.Click(UI + "UIStageTarget/PlayBtn");
        return GameLogic.Singleton;
    }

    /// <summary>
    /// Two clicks, one per cell, make a swap; nothing here checks that the cells are neighbours.
    /// </summary>
    static void Swap(int x1, int y1, int x2, int y2)
    {
        GameHarness.Click(Board + "Grid" + x1 + "_" + y1);
        GameHarness.Click(Board + "Grid" + x2 + "_" + y2);
    }

    /// <summary>
    /// A snapshot: later moves change the live board, not this array, so snapshots taken around
    /// another Enter can be compared.
    /// </summary>
    static TBlockColor[,] Colours(GameLogic logic)
    {
        TBlockColor[,] colours = new TBlockColor[9, 9];
        for (int x = 0; x < 9; x++)
        {
            for (int y = 0; y < 9; y++)
            {
                colours[x, y] = logic.m_gameArea.m_blocks[x, y].color;
            }
        }
        return colours;
    }

    /// <summary>
    /// Looks only for three in a row, across from each cell where x &lt; 7 or down where y &lt; 7,
    /// so lines of four or five are found too; the size is fixed at 9.
    /// </summary>
    static bool HasLine(TBlockColor[,] b, TBlockColor color)
    {
        for (int x = 0; x < 9; x++)
        {
            for (int y = 0; y < 9; y++)
            {
                if ((x < 7 && b[x, y] == color && b[x + 1, y] == color && b[x + 2, y] == color)
                    || (y < 7 && b[x, y] == color && b[x, y + 1] == color && b[x, y + 2] == color))
                {
                    return true;
                }
            }
        }
        return false;
    }

    // Swaps the first pair of neighbours on the live board that makes a line of the colour.
    static void MoveOf(GameLogic logic, TBlockColor color)
    {
        TBlockColor[,] b = Colours(logic);
        // Each cell gets two tries: even i pairs (x, y) with (x, y + 1), odd i with (x + 1, y).
        // For i = 3, x = 1 and y = 0, giving (1,0)-(2,0); i = 18 starts row 1 with (0,1)-(0,2).
        // Pairs past the edge are skipped.
        for (int i = 0; i < 2 * b.Length; i++)
        {
            int x = i / 2 % 9, y = i / 18, x2 = x + i % 2, y2 = y + 1 - i % 2;
            if (x2 < 9 && y2 < 9)
            {
                (b[x, y], b[x2, y2]) = (b[x2, y2], b[x, y]);
                // Only a swap that makes a line is clicked; otherwise the copy is swapped back, so
                // the next try sees the real board.
                if (HasLine(b, color))
                {
                    Swap(x, y, x2, y2);
                    return;
                }
                (b[x, y], b[x2, y2]) = (b[x2, y2], b[x, y]);
            }
        }
        // Reached only when no single swap on the board makes a line of that colour.
        Assert.Fail("no move of " + color);
    }

    static string Sprite(int x, int y)
    {
        return GameObject.Find(Board + "Grid" + x + "_" + y + "/Block").GetComponent<UISprite>().spriteName;
    }

    [Fact]
    public void AMoveCollectsItsLineAndASwapWithoutALineGoesBack()
    {
        GameLogic logic = Enter(1, true); // Purple:10
        // The dealt board has no line of any colour from Purple to Cyan, so nothing falls before
        // the first move.
        for (TBlockColor color = TBlockColor.Purple; color <= TBlockColor.Cyan; color++)
        {
            Assert.False(HasLine(Colours(logic), color));
        }
        // Green at (0,0) and yellow at (1,0) make no line, so the swap is undone, both keep their
        // sprites and no step is used.
        Swap(0, 0, 1, 0);
        Assert.Equal("Item2", Sprite(0, 0));
        Assert.Equal("Item4", Sprite(1, 0));
        Assert.Equal(0, logic.m_gameArea.RuntimeStatistics.useStep);

        // The purple from (8,0) joins the purples at (6,1) and (7,1).
        Swap(8, 0, 8, 1);
        Assert.Equal(1, logic.m_gameArea.RuntimeStatistics.useStep);
        Assert.True(logic.m_collectCounts[0] >= 3);
        GameArea.GameCounter counter = logic.m_gameArea.GetGameCounter(TBlockColor.Purple);
        // With no reset yet, the destroy count since the last reset equals the total.
        Assert.Equal(logic.m_collectCounts[0], counter.totalDestoryCount);
        Assert.Equal(counter.totalDestoryCount, counter.destoryCount);
        Assert.True(logic.m_progress >= 30);
        Assert.Equal("Item3", Sprite(6, 1)); // the blue from the top fell
        Assert.Equal("Item2", Sprite(8, 1)); // and the swapped green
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
        // Each Enter restarts the game. The seed-2 argument is evaluated first, and Colours
        // copies, so the first board survives the second deal.
        Assert.NotEqual(Colours(Enter(1, seed: 2)), Colours(Enter(1)));
    }

    [Fact]
    public void ReachingTheTargetsWinsAndUsingUpTheStepsLoses()
    {
        GameLogic logic = Enter(1);
        // Seven purples are already counted, so the three from this move reach the target of 10.
        logic.m_collectCounts[0] = 7;
        Swap(8, 0, 8, 1);
        Assert.Equal(TGameFlow.EGameState_Win, logic.GetGameFlow());
        Assert.Equal(3, LocalUser.Current.StageStars[0]);
        Assert.Equal(3, DB.GetIntArray("StageStars", 0, 1)[0]);
        Assert.Equal(logic.m_progress, LocalUser.Current.StageScores[0]);
        Assert.Equal("Stage Clear!", GameObject.Find(UI + "UIRetry/ResultLabel").GetComponent<UILabel>().text);
        Swap(2, 4, 3, 4); // no move once won
        Assert.Equal(1, logic.m_gameArea.RuntimeStatistics.useStep);

        logic = Enter(2); // Purple:10,Green:10 in 20 steps
        // The next swap is step 20 of 20, so it uses up the steps before the targets are reached.
        logic.m_gameArea.RuntimeStatistics.useStep = 19;
        Swap(8, 0, 8, 1);
        Assert.Equal(TGameFailReason.StepLimit, logic.GetFailReason());
        Assert.Equal(0, LocalUser.Current.StageStars[1]);
        Assert.Equal("Stage Failed", GameObject.Find(UI + "UIRetry/ResultLabel").GetComponent<UILabel>().text);
        GameHarness.Click(UI + "UIRetry/RetryBtn");
        GameHarness.Click(UI + "UIStageTarget/PlayBtn");
        // Retry builds a new GameLogic rather than reusing the old one.
        Assert.NotSame(logic, GameLogic.Singleton);
        Assert.Equal(TGameFlow.EGameState_Playing, GameLogic.Singleton.GetGameFlow());
    }

    [Fact]
    public void ABeeIsHeldBackUntilMoreThanFiveRedAreDestroyed()
    {
        GameLogic logic = Enter(4); // Red:12,Bee:2; a Bee every 2 steps once more than 5 red are destroyed
        GameArea.SpecialCounter bee = logic.m_specialCounters[0];
        Swap(8, 0, 8, 1); // purple: step 1, not due
        Assert.Equal(1, bee.spaceCount);
        MoveOf(logic, TBlockColor.Red); // due, 3 red are not enough
        Assert.Equal(2, bee.spaceCount);
        // genLastTime stays false: the spacing was reached, but the red count held the Bee back.
        Assert.False(bee.genLastTime);
        Assert.Equal(3, logic.m_gameArea.GetGameCounter(TBlockColor.Red).destoryCount);
        MoveOf(logic, TBlockColor.Red); // 6 red
        Assert.Equal(1, bee.dropDownCount);
        Assert.Equal(3, bee.lastDropStep);
        // The red destroy count goes back to 0 once the Bee drops, and the drop is logged at step
        // 3; each red move here destroys exactly three.
        Assert.Equal(0, logic.m_gameArea.GetGameCounter(TBlockColor.Red).destoryCount);
        // Exactly one Bee sprite is on the board, matching the special counter's current count.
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
