using System.Collections.Generic;

// Achievements for finished stages. Their states are saved in DB "ArchivementStates"; one that
// is reached becomes CanGetReward and is queued as an in-game notice.
public class ArchivementManager
{
    // Finished-stage counts the achievements ask for, in Id order.
    private static readonly int[] StageTargets = { 10, 20, 50, 100, 200 };

    public static ArchivementManager Instance;
    public static bool isInitFinished;

    private List<ArchivementData> m_archivements = new List<ArchivementData>();

    public List<ArchivementData> Archivements
    {
        get { return m_archivements; }
    }

    private int m_checkedStageCount = -1;

    public ArchivementManager()
    {
        Instance = this;
        int[] states = DB.GetIntArray("ArchivementStates", 0, StageTargets.Length);
        for (int i = 0; i < StageTargets.Length; i++)
        {
            m_archivements.Add(new ArchivementData { Id = i + 1, Target = StageTargets[i], state = (ArchivementState)states[i] });
        }
        isInitFinished = true;
    }

    // A change of the finished-stage count (a stage won, the developer panel) refreshes the
    // achievements and the mission.
    public void Update()
    {
        if (LocalUser.Current.FinishedStageCount != m_checkedStageCount)
        {
            m_checkedStageCount = LocalUser.Current.FinishedStageCount;
            RefreshArchivement();
            MissionManager.Instance.RefreshMission();
        }
    }

    public void RefreshArchivement()
    {
        bool changed = false;
        foreach (ArchivementData data in m_archivements)
        {
            if (data.state == ArchivementState.Doing && LocalUser.Current.FinishedStageCount >= data.Target)
            {
                data.state = ArchivementState.CanGetReward;
                changed = true;
                InGameNoticeManager.Instance.AddAchivement(data);
            }
        }
        if (changed)
        {
            DB.SetIntArray("ArchivementStates", m_archivements.ConvertAll(data => (int)data.state).ToArray());
        }
    }
}
