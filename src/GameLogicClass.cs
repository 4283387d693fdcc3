using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The stage being played (GameLogic.cs holds its data types): the live board and the trial
/// board, the score, the collect targets and the flow. Moves and matching are not part of it;
/// pieces reach it through GameBlockArea.Collect.
/// </summary>
public class GameLogic
{
    public static int BlockCountX = 9;
    public static int BlockCountY = 9;
    const int BlockSize = 60;       // a cell's size on the board, in pixels
    const float EffectTime = 1f;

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

    TGameFlow m_gameFlow = TGameFlow.EGameState_Playing;
    GameObject m_board;
    GameObject m_numTemplate;
    List<ShowingNumberEffect> m_showingNumbers = new List<ShowingNumberEffect>();
    List<ShowingNumberEffect> m_freeNumbers = new List<ShowingNumberEffect>();

    /// <summary>
    /// Starts the stage GlobalVars.CurStageNum on the game area object (the StartObjects/GameArea
    /// view, whose NumInstance is the floating score number).
    /// </summary>
    public GameLogic(GameObject gameAreaObj)
    {
        Singleton = this;
        m_gameArea = new GameBlockArea();
        m_aiArea = new AIBlockArea();
        PlayingStageData = m_gameArea.PlayingStageData;
        m_collectCounts = new int[PlayingStageData.CollectCount.Length];
        m_aiCollectCounts = new int[PlayingStageData.CollectCount.Length];

        m_board = new GameObject("Board");
        m_board.transform.parent = gameAreaObj.transform;
        m_numTemplate = UnityEngine.Object.Instantiate(gameAreaObj.transform.Find("NumInstance").gameObject) as GameObject;
        m_numTemplate.transform.parent = m_board.transform;
        CreateBoard();
    }

    /// <summary>
    /// The stage data has no layout, so every cell gets a plain piece in a pattern with no line of
    /// three (colour 1 + (x + 2y) % 6), and a flower background that stays hidden.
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

                TBlockColor color = (TBlockColor)(1 + (x + 2 * y) % 6);
                GameBlock block = (GameBlock)m_gameArea.PlaceBlock(x, y, color);
                block.CollectIndex = Array.IndexOf(PlayingStageData.CollectColors, color);
                block.m_blockSprite = AddSprite(grid.trans, "Block", "Item" + (int)color);
            }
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

    // Called once a frame: floating numbers whose fade is over go back to the pool.
    public void Update()
    {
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

    // Without move code the steps never run out, so no stage fails.
    public TGameFailReason GetFailReason()
    {
        return TGameFailReason.None;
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
