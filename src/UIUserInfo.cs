/// <summary>
/// A player's details: name and head. Empty arguments show the local player.
/// </summary>
public class UIUserInfo : UIWindow
{
    private SocialHeadTexture m_head;

    public override void OnCreate()
    {
        base.OnCreate();
        // The view carries no field values, so the head's parts are wired here.
        m_head = GetChildComponent<SocialHeadTexture>("HeadBoard");
        m_head.Head = GetChildComponent<UITexture>("HeadTexture");
        m_head.LoadingImg = GetChildComponent<UISprite>("LoadingImg");
        m_head.BeforeLoadingImg = GetChildComponent<UISprite>("HeadSprite");
        AddCloseButton("CloseBtn");
    }

    public void ShowDetailsByUserId(string userId, string userName, string head)
    {
        BaseApplication.BaseSingleton.mCurGameState.PopUpWindow(this);
        GetChildComponent<UILabel>("NameTxt").text = string.IsNullOrEmpty(userId) ? LocalUser.Current.DisplayName : userName;
        m_head.TryDisplayHead(head);
    }
}
