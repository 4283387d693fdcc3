using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The friends who play the game: asked from Facebook when the window opens, each shown with its
/// name and head in a copy of the hidden entry "Friend".
/// </summary>
public class UISocial : UIWindow
{
    private Transform m_template;
    private List<GameObject> m_friends = new List<GameObject>();

    public override void OnCreate()
    {
        base.OnCreate();
        AddCloseButton("CloseBtn");
        m_template = GetChildComponent<Transform>("Friends/Friend");
        UIUserInfo.WireHead(m_template.Find("HeadBoard"));
    }

    public void ShowSocialUI()
    {
        BaseApplication.BaseSingleton.mCurGameState.PopUpWindow(this);
        FBLoginAdapter.RequestFriendsInsideGame(ShowFriends);
    }

    private void ShowFriends(List<SocialUser> friends)
    {
        foreach (GameObject friend in m_friends)
        {
            Object.Destroy(friend);
        }
        m_friends.Clear();
        for (int i = 0; i < friends.Count; i++)
        {
            GameObject friend = Instantiate(m_template.gameObject) as GameObject;
            friend.transform.parent = m_template.parent;
            friend.name = "Friend" + (i + 1);
            friend.SetActive(true);
            UIToolkits.FindComponent<UILabel>(friend.transform, "NameTxt").text = friends[i].Name;
            UIToolkits.FindComponent<SocialHeadTexture>(friend.transform).TryDisplayHead(friends[i].ImgUrl);
            m_friends.Add(friend);
        }
    }
}
