using UnityEngine;

/// <summary>
/// A short notice over the game: an achievement done, a mission ready, a text notice (on its map
/// board when on the map) or the collect board. InGameNoticeManager hides it after its time.
/// </summary>
public class UIInGameNotice : UIWindow
{
    public void PopArchivement(ArchivementData data)
    {
        Pop("NoticeBoard", string.Format(Localization.Get("NoticeArchivement"), data.Target));
    }

    public void PopMission()
    {
        Pop("NoticeBoard", Localization.Get("NoticeMission"));
    }

    public void PopNotice(string text)
    {
        Pop("NoticeBoard", text);
    }

    public void PopNoticeInMap(string text)
    {
        Pop("MapNoticeBoard", text);
    }

    public void PopCollectBoard()
    {
        Pop("NoticeBoard", Localization.Get("NoticeCollect"));
    }

    void Pop(string board, string text)
    {
        ShowWindow();
        Transform shown = GetChildComponent<Transform>(board);
        GetChildComponent<Transform>("NoticeBoard").gameObject.SetActive(board == "NoticeBoard");
        GetChildComponent<Transform>("MapNoticeBoard").gameObject.SetActive(board == "MapNoticeBoard");
        UIToolkits.FindComponent<UILabel>(shown, "Text").text = text;
    }
}
