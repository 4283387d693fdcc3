using System;
using System.Collections.Generic;
using BestHTTP;
using KiiCloudStandIn;
using Newtonsoft.Json;
using UnityEngine;

// The login to the cloud server (the Kii stand-in), the player's cloud data, downloaded heads and
// the downloaded config.
public class CloudLoginManager
{
    public class KiiMessage
    {
        public KiiMsgType MsgType;
    }

    public class KiiUser
    {
        // null until logged in.
        public string UserId;
        public List<KiiMessage> Messages = new List<KiiMessage>();

        // Clears the player's data on the cloud; upload puts the local progress back at once.
        public void ClearCustomerData(bool upload)
        {
            if (UserId == null)
            {
                return;
            }
            KiiServer.Clear(UserId);
            if (upload)
            {
                Instance.UploadUserData();
            }
        }

        // Clears the player's cloud data and messages, then calls onDone (also when not logged
        // in: there is nothing on the cloud then). The stand-in's clear cannot fail, so onFail is
        // never called.
        public void Clear(Action onDone, Action onFail)
        {
            ClearCustomerData(false);
            Messages.Clear();
            onDone();
        }
    }

    public static CloudLoginManager Instance;

    public KiiLoginState CurrLoginState = KiiLoginState.NotLogin;
    public KiiUser CurrentUser = new KiiUser();
    // The player's own head, from a download or the Facebook picture.
    public Texture2D MyHeadImg { get; set; }

    // Name → content, from DB "DownloadedConfigContent" (a JSON object).
    private Dictionary<string, string> m_downloadedConfig = new Dictionary<string, string>();

    public CloudLoginManager()
    {
        Instance = this;
    }

    // The device's id for the cloud, kept in DB "DeviceId" from the first run on.
    public static void SetupDeviceId()
    {
        if (!DB.HasKey("DeviceId"))
        {
            DB.SetString("DeviceId", GlobalVars.GetDeviceId());
        }
    }

    // Logs in with the saved social account; without one (or without network) the game plays
    // offline.
    public void AutoLogin()
    {
        if (!SocialLoginManager.Instance.HasLogined() || Application.internetReachability == NetworkReachability.NotReachable)
        {
            OffLineMode();
            return;
        }
        LoginWithSocial(SocialLoginManager.Instance.Adapter.GetSocialLoginID());
    }

    public void RetryAutoLogin()
    {
        AutoLogin();
    }

    public void OffLineMode()
    {
        CurrLoginState = KiiLoginState.OffLine;
    }

    // The cloud login for a social account; false when the server refused it.
    public bool LoginWithSocial(string socialId)
    {
        string userId = KiiServer.Login(socialId, null);
        if (userId == null)
        {
            return false;
        }
        CurrentUser.UserId = userId;
        CurrLoginState = KiiLoginState.LoginSuccess;
        return true;
    }

    // Uploads the local progress when logged in. No caller passes the callbacks.
    public void UploadUserData(Action onDone = null, Action onFail = null)
    {
        if (CurrLoginState != KiiLoginState.LoginSuccess)
        {
            return;
        }
        LocalUser user = LocalUser.Current;
        string json = JsonConvert.SerializeObject(new
        {
            user.StageAvailableCount,
            user.FinishedStageCount,
            user.StageStars,
            user.StageScores,
            user.Coins,
            user.PetPoint,
            user.DisplayName,
            user.LocalHead
        });
        KiiServer.Upload(CurrentUser.UserId, "UserData", json);
    }

    /// <summary>
    /// Downloads a head picture; only a value containing "http" is downloaded. The texture goes to
    /// target (unless it was destroyed meanwhile), and becomes MyHeadImg when it is the player's
    /// own head; the player's own head already had is not downloaded again. A failed download
    /// shows target's built-in head.
    /// </summary>
    public void DownLoadHead(string url, SocialHeadTexture target = null)
    {
        if (string.IsNullOrEmpty(url) || !url.Contains("http"))
        {
            return;
        }
        if (target != null && MyHeadImg != null && url == SocialDatas.Instance.Me.ImgUrl)
        {
            target.EndLoadingHead(MyHeadImg);
            return;
        }
        if (target != null)
        {
            target.StartLoadingHead();
        }
        HTTPManager.SendRequest(url, delegate(HTTPRequest req, HTTPResponse resp)
        {
            if (resp == null || !resp.IsSuccess)
            {
                Debug.LogWarning("Head download failed: " + url);
                if (target != null && !target.hasDestroyed)
                {
                    target.HideImg();
                }
                return;
            }
            Texture2D head = new Texture2D(2, 2);
            head.LoadImage(resp.Data);
            if (url == SocialDatas.Instance.Me.ImgUrl)
            {
                MyHeadImg = head;
            }
            if (target != null && !target.hasDestroyed)
            {
                target.EndLoadingHead(head);
            }
        });
    }

    public void LoadDownloadConfig()
    {
        string content = DB.GetString("DownloadedConfigContent");
        m_downloadedConfig = content == "" ? new Dictionary<string, string>() : JsonConvert.DeserializeObject<Dictionary<string, string>>(content);
    }

    public bool GetConfigString(string key, out string content)
    {
        return m_downloadedConfig.TryGetValue(key, out content);
    }
}
