using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The map: one area of 40 stages is loaded at a time from the view Map/MapArea<n>. Its stage
/// points (Stage1..Stage40, each with a Point) open the stage window when clicked, and its blockers
/// (Blocker<n> with a Point, Blocker<n>Passed) follow CapsConfig.MapBlockers[area].
/// </summary>
public class MapController
{
    public enum BlockerState
    {
        Invisible,
        Passed,
        Available,
    }

    public enum MoveFlow
    {
        None,
        FlyBird,
    }

    public const int StagesPerArea = 40;
    const float HeadMoveTime = 1f;

    public static MapController Instance { get; set; }

    public float HeadXOffset;
    public float HeadYOffset;
    public float HeadZOffset;
    public MoveFlow HeadMoveFlow = MoveFlow.None;

    protected GameObject m_map3DObj;
    protected GameObject m_curMapAreaObj;
    protected int m_curMapIndex = -1;
    protected List<Transform> m_mapStages = new List<Transform>();

    GameObject m_head;

    public MapController()
    {
        m_map3DObj = new GameObject("Map");
        m_head = new GameObject("Head");
        m_head.transform.parent = m_map3DObj.transform;
        m_map3DObj.SetActive(false);
    }

    /// <summary>
    /// Shows the area of the player's newest stage with the head on it; a stage opened since the
    /// map was last shown (NeedMoveHeadToNextStage) plays its display effect.
    /// </summary>
    public void Show()
    {
        m_map3DObj.SetActive(true);
        int stage = LocalUser.Current.StageAvailableCount;
        ChangeMapArea(GetMapAreaIndex(stage), false);
        if (LocalUser.Current.NeedMoveHeadToNextStage != 0)
        {
            LocalUser.Current.NeedMoveHeadToNextStage = 0;
            DB.SetInt("NeedMoveHeadToNextStage", 0);
            PlayStageDisplayEffect(stage);
            ShowStageEffect(stage);
            MoveToStage(stage, null);
        }
        else
        {
            m_head.transform.position = GetHeadPosition(stage);
        }
    }

    public void Hide()
    {
        m_map3DObj.SetActive(false);
    }

    // Called once a frame while the map is shown.
    public void Update()
    {
        if (m_map3DObj.activeSelf)
        {
            OnUpdate();
        }
    }

    public int GetMapAreaIndex(int stage)
    {
        return (stage - 1) / StagesPerArea;
    }

    public int GetIndexFromStageNum(int stage)
    {
        return (stage - 1) % StagesPerArea;
    }

    /// <summary>
    /// Loads area `index` (0-based) unless it is already shown; force reloads it anyway. Then the
    /// stage points and blockers are refreshed from the save.
    /// </summary>
    public void ChangeMapArea(int index, bool force)
    {
        if (force || m_curMapAreaObj == null || index != m_curMapIndex)
        {
            if (m_curMapAreaObj != null)
            {
                UnityEngine.Object.Destroy(m_curMapAreaObj);
            }
            m_curMapAreaObj = UnityEngine.Object.Instantiate(Resources.Load("Map/MapArea" + (index + 1))) as GameObject;
            m_curMapAreaObj.name = "MapArea" + (index + 1);
            m_curMapAreaObj.transform.parent = m_map3DObj.transform;
            m_curMapIndex = index;
            m_mapStages.Clear();
            for (int i = 0; i < StagesPerArea; i++)
            {
                int stage = index * StagesPerArea + i + 1;
                Transform stageTrans = m_curMapAreaObj.transform.Find("Stage" + (i + 1));
                m_mapStages.Add(stageTrans);
                AddClick(stageTrans, () => OnStageClick(stage));
            }
            List<BlockerData> blockers = CapsConfig.MapBlockers[index];
            for (int i = 0; i < blockers.Count; i++)
            {
                int blockStage = blockers[i].Stage;
                AddClick(m_curMapAreaObj.transform.Find("Blocker" + (i + 1) + "/Point"), () => OnBlockerClick(blockStage));
            }
            OnChangeMapArea(index);
        }
        for (int i = 0; i < StagesPerArea; i++)
        {
            int stage = index * StagesPerArea + i + 1;
            if (stage <= CapsConfig.TotalStageCount)
            {
                RefreshStageSprites(stage, m_mapStages[i]);
            }
            else
            {
                m_mapStages[i].gameObject.SetActive(false);
            }
        }
        RefreshBlockers();
    }

    public void RefreshStage(int stage)
    {
        if (GetMapAreaIndex(stage) == m_curMapIndex)
        {
            RefreshStageSprites(stage, m_mapStages[GetIndexFromStageNum(stage)]);
        }
    }

    public virtual void RefreshStageSprites(int stageNum, Transform stageTrans)
    {
        stageTrans.gameObject.SetActive(stageNum <= LocalUser.Current.StageAvailableCount);
    }

    /// <summary>
    /// A newly opened stage's point stays hidden until it is refreshed (the edition does that when
    /// its egg breaks).
    /// </summary>
    protected virtual void PlayStageDisplayEffect(int stage)
    {
        m_mapStages[GetIndexFromStageNum(stage)].gameObject.SetActive(false);
    }

    public virtual void ShowStageEffect(int num)
    {
    }

    public virtual void OnChangeMapArea(int index)
    {
    }

    protected virtual void OnUpdate()
    {
    }

    /// <summary>
    /// The blocker after a stage: unseen until that stage is finished, then available to open until
    /// the next stage opens, then passed.
    /// </summary>
    public BlockerState GetBlockerState(int blockStage)
    {
        if (LocalUser.Current.StageAvailableCount > blockStage)
        {
            return BlockerState.Passed;
        }
        if (LocalUser.Current.FinishedStageCount >= blockStage)
        {
            return BlockerState.Available;
        }
        return BlockerState.Invisible;
    }

    protected virtual void RefreshCurrentBlocker(Transform blockTrans, int blockStage, BlockerState state)
    {
    }

    /// <summary>
    /// Opens the available blocker: the stage after it opens and is shown as a new stage.
    /// </summary>
    public virtual void OpenBlock()
    {
        LocalUser.Current.StageAvailableCount++;
        LocalUser.Current.NeedMoveHeadToNextStage = 1;
        DB.SetInt("StageAvailableCount", LocalUser.Current.StageAvailableCount);
        Show();
    }

    // The help marker points at the player's newest stage when it is in this area.
    public void SetStageHelp(bool show)
    {
        Transform help = m_curMapAreaObj.transform.Find("StageHelp");
        int stage = LocalUser.Current.StageAvailableCount;
        help.gameObject.SetActive(show && GetMapAreaIndex(stage) == m_curMapIndex);
        if (help.gameObject.activeSelf)
        {
            help.position = m_mapStages[GetIndexFromStageNum(stage)].position;
        }
    }

    // The map tutorial points the player at the stage to play.
    public void StartMapFtue()
    {
        SetStageHelp(true);
    }

    /// <summary>
    /// The head flies to the stage (its area is loaded first); callback runs when it lands.
    /// </summary>
    public void MoveToStage(int stage, Action callback)
    {
        if (GetMapAreaIndex(stage) != m_curMapIndex)
        {
            ChangeMapArea(GetMapAreaIndex(stage), false);
        }
        HeadMoveFlow = MoveFlow.FlyBird;
        Vector3 target = GetHeadPosition(stage);
        Timer.AddDelayFunc(HeadMoveTime, () =>
        {
            m_head.transform.position = target;
            HeadMoveFlow = MoveFlow.None;
            if (callback != null)
            {
                callback();
            }
        });
    }

    public bool IsMoving()
    {
        return HeadMoveFlow != MoveFlow.None;
    }

    Vector3 GetHeadPosition(int stage)
    {
        Vector3 pos = m_mapStages[GetIndexFromStageNum(stage)].position;
        return new Vector3(pos.x + HeadXOffset, pos.y + HeadYOffset, pos.z + HeadZOffset);
    }

    void RefreshBlockers()
    {
        List<BlockerData> blockers = CapsConfig.MapBlockers[m_curMapIndex];
        for (int i = 0; i < blockers.Count; i++)
        {
            Transform blocker = m_curMapAreaObj.transform.Find("Blocker" + (i + 1));
            RefreshCurrentBlocker(blocker, blockers[i].Stage, GetBlockerState(blockers[i].Stage));
        }
    }

    void AddClick(Transform trans, EventDelegate.Callback callback)
    {
        EventDelegate.Set(trans.gameObject.AddComponent<UIButton>().onClick, callback);
    }

    // Opened stages open the stage window; locked ones do nothing.
    void OnStageClick(int stage)
    {
        if (IsMoving() || stage > LocalUser.Current.StageAvailableCount)
        {
            return;
        }
        GlobalVars.CurStageNum = stage;
        BaseApplication.BaseSingleton.mCurGameState.PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UIStageTarget>());
    }

    void OnBlockerClick(int blockStage)
    {
        if (GetBlockerState(blockStage) == BlockerState.Available)
        {
            OpenBlock();
        }
    }
}
