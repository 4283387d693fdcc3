using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// The stage being played (GameLogic.cs holds its data types): the live board and the trial
/// board, the score, the collect targets, the moves and the flow. Pieces of a line reach the
/// targets through GameBlockArea.Collect.
/// </summary>
public class GameLogic
{
    public static int BlockCountX = 9;
    public static int BlockCountY = 9;
    const int BlockSize = 60;       // a cell's size on the board, in pixels
    const float EffectTime = 1f;
    const int PiecePoint = 10;      // score of a piece collected by a line

    public static GameLogic Singleton;

    public StageData PlayingStageData;
    public GridSprites[,] m_gridBackImage;
    public GameBlockArea m_gameArea;
    public AIBlockArea m_aiArea;
    public int m_progress;              // score
    public int[] m_collectCounts;       // collected per collect target
    public int[] m_aiCollectCounts;     // the same on the trial board
    public int m_jellyHitCount;
    public bool m_paused;
    public GameArea.SpecialCounter[] m_specialCounters;

    TGameFlow m_gameFlow = TGameFlow.EGameState_Playing;
    GameObject m_board;
    GameObject m_numTemplate;
    UILabel m_infoLabel;
    int m_selectedX = -1;
    int m_selectedY;
    List<ShowingNumberEffect> m_showingNumbers = new List<ShowingNumberEffect>();
    List<ShowingNumberEffect> m_freeNumbers = new List<ShowingNumberEffect>();

    /// <summary>
    /// Starts the stage GlobalVars.CurStageNum on the game area object (the StartObjects/GameArea
    /// view, whose NumInstance is the floating score number and InfoLabel the stage's counts).
    /// </summary>
    public GameLogic(GameObject gameAreaObj)
    {
        Singleton = this;
        m_gameArea = new GameBlockArea();
        m_aiArea = new AIBlockArea();
        PlayingStageData = m_gameArea.PlayingStageData;
        PlayingStageData.LoadCurrentStage();
        m_collectCounts = new int[PlayingStageData.CollectCount.Length];
        m_aiCollectCounts = new int[PlayingStageData.CollectCount.Length];
        m_specialCounters = new GameArea.SpecialCounter[PlayingStageData.DropSpecials.Length];
        for (int i = 0; i < m_specialCounters.Length; i++)
        {
            m_specialCounters[i] = new GameArea.SpecialCounter(m_gameArea, PlayingStageData.DropSpecials[i]);
        }
        m_infoLabel = gameAreaObj.transform.Find("InfoLabel").GetComponent<UILabel>();

        m_board = new GameObject("Board");
        m_board.transform.parent = gameAreaObj.transform;
        m_numTemplate = UnityEngine.Object.Instantiate(gameAreaObj.transform.Find("NumInstance").gameObject) as GameObject;
        m_numTemplate.transform.parent = m_board.transform;
        CreateBoard();
    }

    /// <summary>
    /// The stage data has no layout, so every cell gets a random plain piece that makes no line of
    /// three with its left or upper neighbours, the same on the trial board, a flower background
    /// that stays hidden, and a button: a click on it is the player's (OnClickGrid). With no move
    /// the board is shuffled.
    /// </summary>
    void CreateBoard()
    {
        m_gridBackImage = new GridSprites[BlockCountX, BlockCountY];
        for (int x = 0; x < BlockCountX; x++)
        {
            for (int y = 0; y < BlockCountY; y++)
            {
                GridSprites grid = new GridSprites();
                grid.trans = new GameObject("Grid" + x + "_" + y).transform;
                grid.trans.parent = m_board.transform;
                grid.trans.localPosition = new Vector3(x * BlockSize, -y * BlockSize, 0);
                grid.flowerBg = AddSprite(grid.trans, "FlowerBg", "FlowerBg");
                grid.flowerBg.gameObject.SetActive(false);
                m_gridBackImage[x, y] = grid;

                TBlockColor color;
                do
                {
                    color = (TBlockColor)Random.Range(1, 7);
                }
                while ((x >= 2 && m_gameArea.m_blocks[x - 1, y].color == color && m_gameArea.m_blocks[x - 2, y].color == color)
                    || (y >= 2 && m_gameArea.m_blocks[x, y - 1].color == color && m_gameArea.m_blocks[x, y - 2].color == color));
                ((GameBlock)m_gameArea.PlaceBlock(x, y, color)).m_blockSprite = AddSprite(grid.trans, "Block", "");
                SetColor(m_gameArea, x, y, color);
                m_aiArea.PlaceBlock(x, y, color);
                int cellX = x, cellY = y;
                EventDelegate.Add(grid.trans.gameObject.AddComponent<UIButton>().onClick, () => OnClickGrid(cellX, cellY));
            }
        }
        while (!HasMove())
        {
            Shuffle();
        }
    }

    UISprite AddSprite(Transform parent, string name, string spriteName)
    {
        GameObject obj = new GameObject(name);
        obj.transform.parent = parent;
        UISprite sprite = obj.AddComponent<UISprite>();
        sprite.spriteName = spriteName;
        return sprite;
    }

    // Ends the stage's objects; called when the Game state exits.
    public void Destroy()
    {
        UnityEngine.Object.Destroy(m_board);
        Singleton = null;
    }

    // Called once a frame: the stage's counts are shown, floating numbers whose fade is over go back to the pool.
    public void Update()
    {
        string info = "Score " + m_progress + "  Steps " + m_gameArea.RuntimeStatistics.useStep + "/" + PlayingStageData.StepLimit;
        for (int i = 0; i < m_collectCounts.Length; i++)
        {
            info += "  " + PlayingStageData.CollectColors[i] + " " + m_collectCounts[i] + "/" + PlayingStageData.CollectCount[i];
        }
        m_infoLabel.text = info;
        for (int i = m_showingNumbers.Count - 1; i >= 0; i--)
        {
            if (m_showingNumbers[i].IsEnd())
            {
                m_showingNumbers[i].SetFree();
                m_freeNumbers.Add(m_showingNumbers[i]);
                m_showingNumbers.RemoveAt(i);
            }
        }
    }

    public TGameFlow GetGameFlow()
    {
        return m_gameFlow;
    }

    // A stage is lost only by using up its steps.
    public TGameFailReason GetFailReason()
    {
        return m_gameFlow == TGameFlow.EGameState_Lose ? TGameFailReason.StepLimit : TGameFailReason.None;
    }

    /// <summary>
    /// A click selects a cell; a click on a neighbour of the selected cell swaps the two pieces. A
    /// swap that makes no line goes back and costs no step. Otherwise it is a step: its lines and
    /// those the fall makes are collected; with no move left the board is shuffled; with the steps
    /// used up and the targets unmet the stage is lost.
    /// </summary>
    void OnClickGrid(int x, int y)
    {
        if (m_gameFlow != TGameFlow.EGameState_Playing || m_paused)
        {
            return;
        }
        if (m_selectedX < 0 || Math.Abs(x - m_selectedX) + Math.Abs(y - m_selectedY) != 1)
        {
            m_selectedX = x;
            m_selectedY = y;
            return;
        }
        Swap(m_gameArea, m_selectedX, m_selectedY, x, y);
        if (FindLines(m_gameArea) == null)
        {
            Swap(m_gameArea, m_selectedX, m_selectedY, x, y);
            m_selectedX = -1;
            return;
        }
        m_selectedX = -1;
        m_gameArea.RuntimeStatistics.useStep++;
        while (m_gameFlow == TGameFlow.EGameState_Playing && CollectLines(m_gameArea))
        {
            Fill();
        }
        if (m_gameFlow != TGameFlow.EGameState_Playing)
        {
            return;
        }
        while (!HasMove())
        {
            Shuffle();
        }
        if (PlayingStageData.StepLimit > 0 && m_gameArea.RuntimeStatistics.useStep >= PlayingStageData.StepLimit)
        {
            m_gameFlow = TGameFlow.EGameState_Lose;
            GameState.Instance.PopUpGameEndUI();
        }
    }

    // On the live board the piece's sprite and collect slot follow its colour (a special shows as its colour's name).
    void SetColor(GameArea area, int x, int y, TBlockColor color)
    {
        area.m_blocks[x, y].color = color;
        GameBlock block = area.m_blocks[x, y] as GameBlock;
        if (block != null)
        {
            block.CollectIndex = Array.IndexOf(PlayingStageData.CollectColors, color);
            block.m_blockSprite.spriteName = color < TBlockColor.NotInUse ? "Item" + (int)color : color.ToString();
        }
    }

    void Swap(GameArea area, int x1, int y1, int x2, int y2)
    {
        TBlockColor color = area.m_blocks[x1, y1].color;
        SetColor(area, x1, y1, area.m_blocks[x2, y2].color);
        SetColor(area, x2, y2, color);
    }

    // Marks each cell of a row or column of three or more of one plain colour; null when there is none.
    bool[,] FindLines(GameArea area)
    {
        bool[,] line = new bool[BlockCountX, BlockCountY];
        bool found = false;
        for (int x = 0; x < BlockCountX; x++)
        {
            for (int y = 0; y < BlockCountY; y++)
            {
                TBlockColor color = area.m_blocks[x, y].color;
                for (int dx = 0; dx < 2 && color != TBlockColor.None && color < TBlockColor.NotInUse; dx++)
                {
                    int dy = 1 - dx;
                    if (x + 2 * dx < BlockCountX && y + 2 * dy < BlockCountY
                        && area.m_blocks[x + dx, y + dy].color == color && area.m_blocks[x + 2 * dx, y + 2 * dy].color == color)
                    {
                        line[x, y] = line[x + dx, y + dy] = line[x + 2 * dx, y + 2 * dy] = true;
                        found = true;
                    }
                }
            }
        }
        return found ? line : null;
    }

    /// <summary>
    /// Collects the pieces of the board's lines, and each special next to one, through the board's
    /// Collect; their colours' counters count them and their cells are left empty. False when there
    /// is no line.
    /// </summary>
    bool CollectLines(GameArea area)
    {
        bool[,] line = FindLines(area);
        if (line == null)
        {
            return false;
        }
        // The score counts before the targets, so a win saves the whole line's score.
        List<Position> taken = new List<Position>();
        for (int x = 0; x < BlockCountX; x++)
        {
            for (int y = 0; y < BlockCountY; y++)
            {
                if (line[x, y] || area.m_blocks[x, y].color > TBlockColor.NotInUse && ((x > 0 && line[x - 1, y])
                    || (x < BlockCountX - 1 && line[x + 1, y]) || (y > 0 && line[x, y - 1]) || (y < BlockCountY - 1 && line[x, y + 1])))
                {
                    taken.Add(new Position(x, y));
                    if (area == m_gameArea)
                    {
                        AddProgress(PiecePoint, x, y);
                    }
                }
            }
        }
        foreach (Position pos in taken)
        {
            TBlockColor color = area.m_blocks[pos.x, pos.y].color;
            area.Collect(color, pos);
            area.GetGameCounter(color).currentCount--;
            area.GetGameCounter(color).totalDestoryCount++;
            foreach (GameArea.SpecialCounter counter in m_specialCounters)
            {
                if (area == m_gameArea && GameUitil.GetBlockColor(counter.special) == color)
                {
                    counter.currentCount--;
                }
            }
            SetColor(area, pos.x, pos.y, TBlockColor.None);
        }
        return true;
    }

    /// <summary>
    /// The pieces above empty cells of the live board fall; new pieces of the six plain colours fill
    /// from the top, or a special when its drop rule (SpecialCounter.CheckDrop) lets it.
    /// </summary>
    void Fill()
    {
        for (int x = 0; x < BlockCountX; x++)
        {
            int to = BlockCountY - 1;
            for (int y = BlockCountY - 1; y >= 0; y--)
            {
                TBlockColor color = m_gameArea.m_blocks[x, y].color;
                if (color != TBlockColor.None)
                {
                    SetColor(m_gameArea, x, y, TBlockColor.None);
                    SetColor(m_gameArea, x, to--, color);
                }
            }
            for (; to >= 0; to--)
            {
                TBlockColor color = (TBlockColor)Random.Range(1, 7);
                for (int i = 0; i < m_specialCounters.Length; i++)
                {
                    if (m_specialCounters[i].CheckDrop(m_gameArea.RuntimeStatistics.useStep, PlayingStageData.DropSpaces[i], PlayingStageData.DropConfigs[i]))
                    {
                        color = GameUitil.GetBlockColor(m_specialCounters[i].special);
                    }
                }
                SetColor(m_gameArea, x, to, color);
                m_gameArea.GetGameCounter(color).currentCount++;
            }
        }
    }

    // Tries each swap of neighbours on the trial board, a copy of the live board: one whose lines it collects is a move left.
    bool HasMove()
    {
        for (int x = 0; x < BlockCountX; x++)
        {
            for (int y = 0; y < BlockCountY; y++)
            {
                SetColor(m_aiArea, x, y, m_gameArea.m_blocks[x, y].color);
            }
        }
        for (int x = 0; x < BlockCountX; x++)
        {
            for (int y = 0; y < BlockCountY; y++)
            {
                // d 0: with the cell below, 1: with the cell to the right.
                for (int d = 0; d < 2; d++)
                {
                    if (x + d < BlockCountX && y + 1 - d < BlockCountY)
                    {
                        Swap(m_aiArea, x, y, x + d, y + 1 - d);
                        if (CollectLines(m_aiArea))
                        {
                            return true;
                        }
                        Swap(m_aiArea, x, y, x + d, y + 1 - d);
                    }
                }
            }
        }
        return false;
    }

    // Deals the live board's pieces anew until no line stands.
    void Shuffle()
    {
        do
        {
            for (int i = BlockCountX * BlockCountY - 1; i > 0; i--)
            {
                int j = Random.Range(0, i + 1);
                Swap(m_gameArea, i % BlockCountX, i / BlockCountX, j % BlockCountX, j / BlockCountX);
            }
        } while (FindLines(m_gameArea) != null);
    }

    // The flow stays Playing while paused, so the HUD's menu can resume it.
    public void PauseGame()
    {
        m_paused = true;
    }

    // unblur: also clears the game area's blur (the HUD's menu clears it itself).
    public void ResumeGame(bool unblur = false)
    {
        m_paused = false;
        if (unblur)
        {
            CameraEffectManager.Singleton.BlurGameArea(false, false, false);
        }
    }

    public void PlayMusic()
    {
        AudioController.PlayMusic("GameMusic");
    }

    // The points float up from the cell (pooled number effects).
    public void AddProgress(int points, int x, int y)
    {
        m_progress += points;
        ShowingNumberEffect number;
        if (m_freeNumbers.Count > 0)
        {
            number = m_freeNumbers[m_freeNumbers.Count - 1];
            m_freeNumbers.RemoveAt(m_freeNumbers.Count - 1);
        }
        else
        {
            number = new ShowingNumberEffect();
            number.Init(m_numTemplate);
        }
        number.SetNumber(points, x * BlockSize, y * BlockSize, TBlockColor.None);
        m_showingNumbers.Add(number);
    }

    /// <summary>
    /// A short-lived effect object named `effect` on the cell, showing the sprite `name`, drawn at
    /// `depth`.
    /// </summary>
    public UISprite AddGridParticleEffect(string effect, string name, Position pos, int depth)
    {
        UISprite sprite = AddSprite(m_gridBackImage[pos.x, pos.y].trans, effect, name);
        sprite.depth = depth;
        Timer.AddDelayFunc(EffectTime, () => UnityEngine.Object.Destroy(sprite.gameObject));
        return sprite;
    }

    // range: the blast's size in cells; bigBomb: a combined bomb's blast.
    public void BombExplodeEffect(Position pos, int range, int depth, bool bigBomb)
    {
        UISprite sprite = AddGridParticleEffect(bigBomb ? "BigBombEffect" : "BombEffect", "Bomb", pos, depth);
        sprite.transform.localScale = new Vector3(range, range, 1);
    }

    public void HitJelly(Position pos)
    {
        m_jellyHitCount++;
        CountCollect(TBlockColor.Jelly);
    }

    // A special collected by its own effect; it counts when the stage collects that colour.
    public void TriggerCollect(TBlockColor color, string effectName, Position pos)
    {
        AddGridParticleEffect(effectName, color.ToString(), pos, 0);
        CountCollect(color);
    }

    // A piece of collect target collectIndex was collected: it flies off as spriteName.
    public void AddCollect(int x, int y, int collectIndex, string spriteName, Position pos)
    {
        AddGridParticleEffect("CollectEffect", spriteName, pos, 0);
        m_collectCounts[collectIndex]++;
        CheckWin();
    }

    // The trial board only counts, for judging moves.
    public void AICollect(TBlockColor color)
    {
        int index = Array.IndexOf(PlayingStageData.CollectColors, color);
        if (index >= 0)
        {
            m_aiCollectCounts[index]++;
        }
    }

    void CountCollect(TBlockColor color)
    {
        int index = Array.IndexOf(PlayingStageData.CollectColors, color);
        if (index >= 0)
        {
            m_collectCounts[index]++;
            CheckWin();
        }
    }

    void CheckWin()
    {
        if (m_gameFlow != TGameFlow.EGameState_Playing)
        {
            return;
        }
        for (int i = 0; i < m_collectCounts.Length; i++)
        {
            if (m_collectCounts[i] < PlayingStageData.CollectCount[i])
            {
                return;
            }
        }
        Win();
    }

    /// <summary>
    /// Saves the won stage: stars (3, one fewer per third of the step limit used, at least 1) and
    /// score if better; the next stage opens unless a map blocker stands after this one.
    /// </summary>
    void Win()
    {
        m_gameFlow = TGameFlow.EGameState_Win;
        int stage = GlobalVars.CurStageNum;
        LocalUser user = LocalUser.Current;
        int stars = 3;
        if (PlayingStageData.StepLimit > 0)
        {
            stars = Math.Max(1, 3 - 3 * m_gameArea.RuntimeStatistics.useStep / PlayingStageData.StepLimit);
        }
        user.StageStars[stage - 1] = Math.Max(user.StageStars[stage - 1], stars);
        user.StageScores[stage - 1] = Math.Max(user.StageScores[stage - 1], m_progress);
        user.FinishedStageCount = Math.Max(user.FinishedStageCount, stage);
        if (stage == user.StageAvailableCount && stage < CapsConfig.TotalStageCount
            && !CapsConfig.MapBlockers[(stage - 1) / MapController.StagesPerArea].Exists(p => p.Stage == stage))
        {
            user.StageAvailableCount = stage + 1;
            user.NeedMoveHeadToNextStage = 1;
        }
        DB.SetIntArray("StageStars", user.StageStars);
        DB.SetIntArray("StageScores", user.StageScores);
        DB.SetInt("FinishedStageCount", user.FinishedStageCount);
        DB.SetInt("StageAvailableCount", user.StageAvailableCount);
        DB.SetInt("NeedMoveHeadToNextStage", user.NeedMoveHeadToNextStage);
        GameState.Instance.PopUpGameEndUI();
    }
}
