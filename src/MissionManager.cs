using System;

// Missions, one at a time: mission n asks for MissionStages[n] stages finished after it started.
// DB "CurMission" is the mission, "CurMissionStart" the finished-stage count when it started and
// "CurMissionProgress" (LocalUser.CurMissionProgress) the stages finished since.
public class MissionManager
{
    private static readonly int[] MissionStages = { 3, 5, 10 };
    // Each mission's reward (rewards format: see CapsConfig.TranslateStrToRewards).
    private static readonly string[] MissionRewards = { "Gold:50", "Item_AddOneHeart:2", "Gold:200" };

    public static MissionManager Instance;

    private int m_curMission;

    public MissionManager()
    {
        Instance = this;
        m_curMission = DB.GetInt("CurMission");
        // The first mission starts from the stages finished when the manager first runs.
        if (!DB.HasKey("CurMissionStart"))
        {
            DB.SetInt("CurMissionStart", LocalUser.Current.FinishedStageCount);
        }
    }

    // False once every mission is done.
    public bool MissionAvailable()
    {
        return m_curMission >= 0 && m_curMission < MissionStages.Length;
    }

    public int GetCurMissionProgress()
    {
        return LocalUser.Current.CurMissionProgress;
    }

    public int GetCurMissionTargetProgress()
    {
        return MissionStages[m_curMission];
    }

    public GameRewards GetCurMissionRewards()
    {
        return CapsConfig.TranslateStrToRewards(MissionRewards[m_curMission]);
    }

    // Grants the reached mission's reward (flying from the cell) and starts the next mission.
    public void CollectReward(UnityEngine.Transform cell)
    {
        HudManager.Instance.PlayFlyRewards(GetCurMissionRewards(), cell);
        ChangeMission(m_curMission + 1);
    }

    // Starts mission n with no progress.
    public void ChangeMission(int mission)
    {
        m_curMission = mission;
        DB.SetInt("CurMission", mission);
        DB.SetInt("CurMissionStart", LocalUser.Current.FinishedStageCount);
        LocalUser.Current.CurMissionProgress = 0;
        DB.SetInt("CurMissionProgress", 0);
    }

    // Counts the stages finished since the mission started; reaching the target queues the
    // mission notice once.
    public void RefreshMission()
    {
        if (!MissionAvailable())
        {
            return;
        }
        int target = GetCurMissionTargetProgress();
        int progress = Math.Min(target, Math.Max(0, LocalUser.Current.FinishedStageCount - DB.GetInt("CurMissionStart")));
        if (progress == LocalUser.Current.CurMissionProgress)
        {
            return;
        }
        bool reached = progress >= target && LocalUser.Current.CurMissionProgress < target;
        LocalUser.Current.CurMissionProgress = progress;
        DB.SetInt("CurMissionProgress", progress);
        if (reached)
        {
            InGameNoticeManager.Instance.AddMission();
        }
    }
}
