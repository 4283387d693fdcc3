/// <summary>
/// The achievements: one row per achievement of ArchivementManager, saying whether it is done.
/// </summary>
public class UIArchivement : UIWindow
{
    public override void OnCreate()
    {
        base.OnCreate();
        AddCloseButton("CloseBtn");
    }

    public override void OnShow()
    {
        base.OnShow();
        for (int i = 0; i < ArchivementManager.Instance.Archivements.Count; i++)
        {
            ArchivementData data = ArchivementManager.Instance.Archivements[i];
            GetChildComponent<UILabel>("Row" + i).text = string.Format(Localization.Get(data.state == ArchivementState.Doing ? "ArchivementRow" : "ArchivementRowDone"), data.Target);
        }
    }
}
