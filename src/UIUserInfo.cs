using UnityEngine;

/// <summary>
/// A player's details: name and head. Empty arguments show the local player.
/// </summary>
public class UIUserInfo : UIWindow
{
    private SocialHeadTexture m_head;

    public override void OnCreate()
    {
        base.OnCreate();
        m_head = WireHead(GetChildComponent<Transform>("HeadBoard"));
        AddCloseButton("CloseBtn");
    }

    // The view carries no field values, so a head's parts (and its built-in head) are wired here; UISocial's too.
    public static SocialHeadTexture WireHead(Transform board)
    {
        SocialHeadTexture head = board.GetComponent<SocialHeadTexture>();
        head.Head = UIToolkits.FindComponent<UITexture>(board, "HeadTexture");
        head.LoadingImg = UIToolkits.FindComponent<UISprite>(board, "LoadingImg");
        head.BeforeLoadingImg = UIToolkits.FindComponent<UISprite>(board, "HeadSprite");
        head.BeforeLoadingImg.spriteName = "Head1";
        return head;
    }

    public void ShowDetailsByUserId(string userId, string userName, string head)
    {
        BaseApplication.BaseSingleton.mCurGameState.PopUpWindow(this);
        bool me = string.IsNullOrEmpty(userId);
        GetChildComponent<UILabel>("NameTxt").text = me ? LocalUser.Current.DisplayName : userName;
        m_head.TryDisplayHead(me ? LocalUser.Current.LocalHead : head);
    }
}
