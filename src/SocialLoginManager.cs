using System;
using UnityEngine;

/// <summary>
/// The social login (Facebook where the environment has a Facebook app id, else none): the SDK's
/// authorization, the player's data, then the cloud login with the social id.
/// </summary>
public class SocialLoginManager
{
    public static SocialLoginManager Instance;

    public SocialLoginAdapter Adapter { get; private set; }
    public SocialLoginState CurrentLoginState { get; private set; }

    private string m_socialId;
    private Action m_onSuccess;

    public static void Init()
    {
        Instance = new SocialLoginManager();
        if (string.IsNullOrEmpty(GameEnviroment.Instance.FacebookId))
        {
            Instance.Adapter = new EmptyAdapter();
        }
        else
        {
            Instance.Adapter = new FBLoginAdapter();
        }
    }

    // Whether a social login was saved (it is retried at start); a Facebook login whose token has timed out is not.
    public bool HasLogined()
    {
        FBLoginAdapter facebook = Adapter as FBLoginAdapter;
        return !string.IsNullOrEmpty(Adapter.GetSocialLoginID()) && (facebook == null || facebook.HasSocialToken());
    }

    // onSuccess runs when this attempt succeeds (no caller passes onFail); loginType goes to the adapter.
    public void Login(Action onSuccess, Action onFail, int loginType)
    {
        m_onSuccess = onSuccess;
        CurrentLoginState = SocialLoginState.None;
        Adapter.Authorize(loginType);
    }

    public void CancelSDKLogin()
    {
        Adapter.CancelAuthorize();
        CurrentLoginState = SocialLoginState.None;
    }

    // The player's name and head from the social account.
    public void FillUserData(string name, string id, string headUrl, object extra)
    {
        m_socialId = id;
        LocalUser.Current.DisplayName = name;
        DB.SetString("DisplayName", name);
        LocalUser.Current.LocalHead = headUrl;
        DB.SetString("LocalHead", headUrl);
        SocialDatas.Instance.Me.Id = id;
        SocialDatas.Instance.Me.Name = name;
        SocialDatas.Instance.Me.ImgUrl = headUrl;
        CloudLoginManager.Instance.DownLoadHead(headUrl);
    }

    // The adapter reports its steps here: LoginingToKii goes on to the cloud login, which ends the
    // attempt in Success (the authorization is saved) or Failed.
    public void ChangeSDKState(SocialLoginState state)
    {
        Debug.Log("Social login state: " + state);
        CurrentLoginState = state;
        if (state == SocialLoginState.LoginingToKii)
        {
            ChangeSDKState(CloudLoginManager.Instance.LoginWithSocial(m_socialId) ? SocialLoginState.Success : SocialLoginState.Failed);
        }
        else if (state == SocialLoginState.Success)
        {
            Adapter.SaveAuthorizeState();
            Action onSuccess = m_onSuccess;
            m_onSuccess = null;
            if (onSuccess != null)
            {
                onSuccess();
            }
        }
        else if (state == SocialLoginState.Failed)
        {
            m_onSuccess = null;
        }
    }

    // The SDK answers through its own callbacks; nothing to poll.
    public void Update()
    {
    }

    public void OnPause()
    {
    }

    // The head may have changed while the game was away.
    public void OnResume()
    {
        if (HasLogined())
        {
            Adapter.RefreshHead();
        }
    }
}
