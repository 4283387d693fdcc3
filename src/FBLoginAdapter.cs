/*
 * Runs Facebook login through the Facebook Unity SDK and reports login stages to GameAnalytics and
 * Unity Analytics. Authorize opens the SDK login, and OnFacebookLogin branches on cancel, error or
 * success. On success it keeps the access token in the static Token field and issues two Graph
 * calls. Their callbacks store the user ID, fill user data on SocialLoginManager and set the head
 * image. Token is persisted through DB together with a timeout date, which HasSocialToken and
 * IsTokenTimeOut read back, and a static helper loads in-game friends into SocialDatas.
 */
using System;
using System.Collections.Generic;
using BestHTTP;
using Facebook.MiniJSON;
using Facebook.Unity;
using GameAnalyticsSDK.Wrapper;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using NotDashGame.Extension.Instance;

public class FBLoginAdapter : SocialLoginAdapter
{
    /// <summary>
    /// Base Graph URL, used both as the target of the network probe after a cancelled login and as
    /// the prefix of the picture URL handed to FillUserData.
    /// </summary>
    private static string APIUrl = "https://graph.facebook.com/v3.2/";

    /// <summary>
    /// Static, so every adapter instance shares one token; it is loaded from DB in the constructor,
    /// set on successful login and cleared on cancel.
    /// </summary>
    private static string Token;

    public FBLoginAdapter()
    {
        // Restores the saved token before the SDK is initialised, so HasSocialToken can answer
        // without a new login.
        Token = DB.GetString("FBToken");
        FB.Init(OnInitComplete, OnHideUnity);
    }

    public void SetToken(string token)
    {
    }

    private void OnError()
    {
        SocialLoginManager.Instance.ChangeSDKState(SocialLoginState.Failed);
    }

    public override void Authorize(int loginType = 0)
    {
        List<string> permissions = new List<string>();
        permissions.Add("email");
        // Only the email read permission is requested, and the outcome arrives asynchronously in
        // OnFacebookLogin.
        FB.LogInWithReadPermissions(permissions, OnFacebookLogin);
    }

    public override void CancelAuthorize()
    {
        // Logs out and clears the stored ID and token; any exception is logged and swallowed, so
        // callers never see it.
        try
        {
            Debug.Log("-------------------Cancel Login FB-----------------------");
            FB.LogOut();
            DB.DeleteKey("FBID");
            DB.DeleteKey("FBToken");
            Token = string.Empty;
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }

    public override bool IsAuthorizedValid()
    {
        return FB.IsLoggedIn;
    }

    public override void RefreshHead()
    {
        if (!IsAuthorizedValid())
            return;
    }

    public override void SaveAuthorizeState()
    {
        // Persists the current token and an expiry 45 days from now as DateTime ticks, which
        // IsTokenTimeOut later compares against.
        DB.SetString("FBToken", Token);
        DB.SetString("FBTokenTimeOutDate", DateTime.Now.AddDays(45).Ticks.ToString());
    }

    public override string GetSocialLoginID()
    {
        // FBID is written by GetMyInfoCallback, so this is empty until a login has reached that
        // callback, and again after CancelAuthorize.
        return DB.GetString("FBID", string.Empty);
    }

    private void OnFacebookLogin(ILoginResult result)
    {
        // A cancelled login marks the SDK state Failed, then probes the Graph endpoint to measure
        // whether the network is reachable.
        if (result.Cancelled)
        {
            GA_Wrapper.AddDesignEvent("SocialLogin:SDKAuthorizedCancel", null);
            AnalyticsEvent.Custom("SocialLogin:SDKAuthorizedCancel");
            OnError();
            GA_Wrapper.AddDesignEvent("SocialLogin:Net Check Start", null);
            AnalyticsEvent.Custom("SocialLogin:Net Check Start");
            var startTime = DateTime.Now;
            HTTPManager.SendRequest(APIUrl,
                delegate(HTTPRequest req, HTTPResponse resp)
                {
                    // A 400 response carrying an error field counts as the endpoint being reached,
                    // and the elapsed milliseconds are reported. A null response or any other
                    // status is reported as a net check error. A 400 without an error field
                    // reports nothing.
                    if (resp != null && resp.StatusCode == 400)
                    {
                        var json = JObject.Parse(resp.DataAsText);
                        if (json.Has("error"))
                        {
                            GA_Wrapper.AddDesignEvent("SocialLogin:Net Check End",
                                (int) (DateTime.Now - startTime).TotalMilliseconds, null);
                            AnalyticsEvent.Custom("SocialLogin:Net Check End",
                                new Dictionary<string, object>
                                {
                                    {
                                        "time",
                                        (int) (DateTime.Now - startTime).TotalMilliseconds
                                    }
                                });
                        }
                    }
                    else
                    {
                        GA_Wrapper.AddDesignEvent("SocialLogin:Net Check Error", null);
                        AnalyticsEvent.Custom("SocialLogin:Net Check Error");
                    }
                });
        }
        else
        {
            if (string.IsNullOrEmpty(result.Error))
            {
                // A login without an error can still leave no current token, and that case is
                // treated as a failure.
                if (AccessToken.CurrentAccessToken == null)
                {
                    Debug.Log("CurrentAccessToken is null");
                    OnError();
                    return;
                }
                GA_Wrapper.AddDesignEvent("SocialLogin:SDKAuthorized", null);
                AnalyticsEvent.Custom("SocialLogin:SDKAuthorized");
                Token = AccessToken.CurrentAccessToken.TokenString;
                Debug.Log("[facebook] appid:" + FB.AppId);
                // The two Graph requests run independently, so the profile photo may arrive before
                // or after the name and ID.
                FB.API(
                    "me?fields=id,name", HttpMethod.GET, delegate(IGraphResult p)
                    {
                        if (string.IsNullOrEmpty(p.Error))
                            GetMyInfoCallback(p.RawResult);
                        else
                            Debug.LogError(p.Error);
                    });
                FB.API("/me/picture", HttpMethod.GET, ProfilePhotoCallback);
            }
            else
            {
                GA_Wrapper.AddDesignEvent("SocialLogin:SDKAuthorizedError", null);
                AnalyticsEvent.Custom("SocialLogin:SDKAuthorizedError");
                Debug.LogError(result.Error);
                OnError();
            }
        }
    }

    /// <summary>
    /// On success the shared FriendsInsideGameList is replaced before the optional callback
    /// receives that same list; on a Graph error only a log entry is written and the callback is
    /// not invoked.
    /// </summary>
    public static void RequestFriendsInsideGame(Action<List<SocialUser>> callback = null)
    {
        FB.API("me/friends", HttpMethod.GET,
            delegate(IGraphResult p)
            {
                if (string.IsNullOrEmpty(p.Error))
                {
                    Debug.Log(p.RawResult);
                    SocialDatas.Instance.FriendsInsideGameList = GetFriends(p.RawResult);
                    if (callback != null)
                        callback(SocialDatas.Instance.FriendsInsideGameList);
                }
                else
                {
                    Debug.LogError(p.Error);
                }
            });
    }

    private void ProfilePhotoCallback(IGraphResult result)
    {
        // Leaves MyHeadImg untouched when the request failed or returned no texture.
        if (string.IsNullOrEmpty(result.Error) && result.Texture != null)
            CloudLoginManager.Instance.MyHeadImg = result.Texture;
    }

    private void GetMyInfoCallback(string jsondata)
    {
        if (string.IsNullOrEmpty(jsondata)) return;
        // Any JSON value that is not an object ends in OnError, which moves the SDK state to
        // Failed.
        var dict = Json.Deserialize(jsondata);
        if (dict == null) return;
        var json = dict as Dictionary<string, object>;
        if (json != null)
        {
            if (GameEnviroment.Instance.EnableGA)
            {
                GA_Wrapper.AddDesignEvent("SocialLogin:Authorized", null);
                AnalyticsEvent.Custom("SocialLogin:Authorized");
            }

            // Stores the SDK user ID that GetSocialLoginID later returns.
            DB.SetString("FBID", AccessToken.CurrentAccessToken.UserId);
            NormetiaAnalysis.Instance.facebookLogin(AccessToken.CurrentAccessToken.UserId,
                GameEnviroment.Instance.FacebookId, Token);
            var name = string.Empty;
            if (json["name"] == null)
            {
                name = "Anon FB Player";
            }
            else
            {
                name = json["name"].ToString();
            }

            // The picture URL is the base URL, the user ID, "/picture?access_token=" and the
            // token; after the user data is filled, the state advances to LoginingToKii.
            SocialLoginManager.Instance.FillUserData(name, AccessToken.CurrentAccessToken.UserId,
                APIUrl + AccessToken.CurrentAccessToken.UserId + "/picture?access_token=" +
                AccessToken.CurrentAccessToken.TokenString, null);
            SocialLoginManager.Instance.ChangeSDKState(SocialLoginState.LoginingToKii);
        }
        else
        {
            OnError();
        }
    }


    public bool HasSocialToken()
    {
        // True only when a token is present and the saved expiry is not within a day; a missing
        // expiry does not block it.
        if (IsTokenTimeOut())
        {
            return false;
        }
        return !string.IsNullOrEmpty(Token);
    }

    public bool IsTokenTimeOut()
    {
        var timeOutDate = 0L;
        // A missing or empty stored expiry is treated as not timed out.
        if (DB.HasKey("FBTokenTimeOutDate"))
        {
            var _timeOutDate = DB.GetString("FBTokenTimeOutDate");
            if (string.IsNullOrEmpty(_timeOutDate)) return false;
            timeOutDate = Convert.ToInt64(DB.GetString("FBTokenTimeOutDate"));
        }
        else
        {
            return false;
        }
        var nextDate = new DateTime(timeOutDate);
        // TimeSpan.Days truncates toward zero, so the token counts as timed out once less than one
        // full day remains or the date has passed. For example, 44.5 days after saving, 0.5 days
        // remain, Days is 0 and the result is true.
        if ((nextDate - DateTime.Now).Days < 1)
        {
            return true;
        }
        return false;
    }

    private void OnInitComplete()
    {
        Debug.Log("[facebook]  Inited");
        if (!string.IsNullOrEmpty(Token))
        {
        }
    }

    private void OnHideUnity(bool isUnityShown)
    {
        Debug.Log("[facebook]  changto another activity");
    }

    private static List<SocialUser> GetFriends(string dataTxt)
    {
        var friendlist = new List<SocialUser>();

        // Expects an object whose data array holds entries with id, name and optionally
        // picture.data.url; any other shape yields an empty list, and entries that are not
        // dictionaries are skipped.
        var json = Json.Deserialize(dataTxt) as Dictionary<string, object>;
        if (json != null && json.ContainsKey("data"))
        {
            var datalist = json["data"] as List<object>;
            if (datalist != null)
            {
                foreach (var data in datalist)
                {
                    var dic = data as Dictionary<string, object>;
                    if (dic != null)
                    {
                        var user = new SocialUser
                        {
                            Id = dic["id"].ToString(),
                            Name = dic["name"].ToString()
                        };
                        friendlist.Add(user);
                        if (dic.ContainsKey("picture"))
                        {
                            user.ImgUrl = (((dic["picture"] as Dictionary<string, object>)["data"])
                                as Dictionary<string, object>)["url"].ToString();
                            // Each friend with a picture URL starts a head download as soon as it
                            // is parsed.
                            CloudLoginManager.Instance.DownLoadHead(user.ImgUrl);
                        }
                    }
                }
            }
        }

        return friendlist;
    }
}
