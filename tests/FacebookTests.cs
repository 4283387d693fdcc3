using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using Facebook.Unity;
using GameAnalyticsSDK.Wrapper;
using UnityEngine;
using Xunit;

/// <summary>Facebook login, logout, friends and the token's expiry.</summary>
public class FacebookTests : IDisposable
{
    /// <summary>
    /// Prefix of the login window's controls.
    /// </summary>
    const string Login = "NGUIRootUI/CenterAnchor/UILogin/";

    // The Facebook stand-in's session outlives a test: each test starts and ends signed out, with no account.
    public FacebookTests()
    {
        // xUnit builds a new instance per test and calls Dispose after it; calling Dispose here
        // too signs out a session left by a test of another class.
        Dispose();
        // Cleared so Contains and DoesNotContain see only this test's events.
        GA_Wrapper.Events.Clear();
    }

    public void Dispose()
    {
        GameHarness.SignOutOfFacebook();
    }

    static FBLoginAdapter Adapter()
    {
        // The cast throws if SocialLoginManager uses another adapter, failing the test before any
        // check.
        return (FBLoginAdapter)SocialLoginManager.Instance.Adapter;
    }

    [Fact]
    public void FacebookButtonSignsInSavesTheAccountAndOpensTheMap()
    {
        // Save(json) gives a setup action that writes that save to the path Start hands it.
        GameHarness.Start(GameHarness.Save("{\"StageAvailableCount\":\"7\"}"));
        GameHarness.UseFacebookAccount("Ann", "tok");

        GameHarness.Click(Login + "FacebookBtn");

        Assert.Equal("1001", DB.GetString("FBID"));
        Assert.Equal("tok", DB.GetString("FBToken"));
        Assert.False(Adapter().IsTokenTimeOut());
        Assert.True(Adapter().HasSocialToken());
        // The head picture URL is built from the Facebook id and the token.
        string head = "https://graph.facebook.com/v3.2/1001/picture?access_token=tok";
        Assert.Equal("Ann", LocalUser.Current.DisplayName);
        Assert.Equal("Ann", DB.GetString("DisplayName"));
        Assert.Equal(head, LocalUser.Current.LocalHead);
        Assert.Equal("1001", SocialDatas.Instance.Me.Id);
        Assert.Equal("Ann", SocialDatas.Instance.Me.Name);
        Assert.Equal(head, SocialDatas.Instance.Me.ImgUrl);
        // The account's picture (nothing listens on port 1) cannot be downloaded.
        Assert.Null(CloudLoginManager.Instance.MyHeadImg);
        Assert.Equal(KiiLoginState.LoginSuccess, CloudLoginManager.Instance.CurrLoginState);
        // The cloud account id is kii- followed by the Facebook id.
        Assert.Equal("kii-1001", CloudLoginManager.Instance.CurrentUser.UserId);
        Assert.Equal(SocialLoginState.Success, SocialLoginManager.Instance.CurrentLoginState);
        Assert.True(SocialLoginManager.Instance.HasLogined());
        // Both the SDK step and the game's own authorisation step are reported to analytics.
        Assert.Contains("SocialLogin:SDKAuthorized|", GA_Wrapper.Events);
        Assert.Contains("SocialLogin:Authorized|", GA_Wrapper.Events);
        Assert.False(UIWindowManager.Singleton.IsVisible<UILogin>());
        Assert.Equal(TAppFlow.Map, GlobalVars.CurAppFlow);
        Assert.NotNull(GameObject.Find("Map"));
    }

    [Fact]
    public void WithoutAnAccountTheLoginIsCancelledAndTheNetCheckReportsItsError()
    {
        GameHarness.Start(GameHarness.Save("{\"StageAvailableCount\":\"7\"}"));

        GameHarness.Click(Login + "FacebookBtn");

        Assert.Equal(SocialLoginState.Failed, SocialLoginManager.Instance.CurrentLoginState);
        Assert.Contains("SocialLogin:SDKAuthorizedCancel|", GA_Wrapper.Events);
        Assert.Contains("SocialLogin:Net Check Start|", GA_Wrapper.Events);
        // The request goes out for real; this machine has no network, so it fails.
        GameHarness.PumpUntil(() => GA_Wrapper.Events.Contains("SocialLogin:Net Check Error|"));
        // The net check error reaches UnityEngine.Analytics as well as GA_Wrapper.
        Assert.Contains("SocialLogin:Net Check Error|", UnityEngine.Analytics.AnalyticsEvent.Events);
        Assert.False(DB.HasKey("FBID"));
        Assert.True(UIWindowManager.Singleton.IsVisible<UILogin>());
    }

    [Fact]
    public void LoginWithoutATokenFailsAndANullNameBecomesAnonFbPlayer()
    {
        GameHarness.Start(GameHarness.Save("{\"StageAvailableCount\":\"7\"}"));
        // An account with a name but no token.
        GameHarness.UseFacebookAccount("Ann", null);

        GameHarness.Click(Login + "FacebookBtn");

        Assert.Equal(SocialLoginState.Failed, SocialLoginManager.Instance.CurrentLoginState);
        // Without a token the SDK step never reports success and nothing is saved.
        Assert.DoesNotContain("SocialLogin:SDKAuthorized|", GA_Wrapper.Events);
        Assert.False(DB.HasKey("FBID"));
        Assert.True(UIWindowManager.Singleton.IsVisible<UILogin>());

        // The login window is still open after the failure, so the same button is tried again, now
        // with a token and no name.
        GameHarness.UseFacebookAccount(null, "tok");
        GameHarness.Click(Login + "FacebookBtn");

        Assert.Equal(SocialLoginState.Success, SocialLoginManager.Instance.CurrentLoginState);
        Assert.Equal("Anon FB Player", LocalUser.Current.DisplayName);
        Assert.Equal("Anon FB Player", SocialDatas.Instance.Me.Name);
    }

    [Fact]
    public void FriendsReplaceTheListSkipNonObjectsAndDownloadPictures()
    {
        GameHarness.Start(GameHarness.Save("{\"StageAvailableCount\":\"7\"}"));
        // Bob has no picture URL.
        GameHarness.UseFacebookAccount("Ann", "tok").Friends.Add(("1002", "Bob", null));
        GameHarness.Click(Login + "FacebookBtn");
        // Kept to check that the request builds a new list instead of filling this one.
        List<SocialUser> before = SocialDatas.Instance.FriendsInsideGameList;
        List<SocialUser> received = null;

        // The callback runs before RequestFriendsInsideGame returns, since received is read right
        // after.
        FBLoginAdapter.RequestFriendsInsideGame(list => received = list);

        // The new list replaces SocialDatas.FriendsInsideGameList; the old one stays empty.
        Assert.Same(SocialDatas.Instance.FriendsInsideGameList, received);
        Assert.NotSame(before, received);
        Assert.Empty(before);
        SocialUser bob = Assert.Single(received);
        Assert.Equal("Bob", bob.Name);
        Assert.Null(bob.ImgUrl);

        // Graph data the stand-in does not make: entries that are not objects, a friend with no picture.
        int port = GameHarness.FreePort();
        HttpListener server = new HttpListener();
        server.Prefixes.Add("http://127.0.0.1:" + port + "/");
        server.Start();
        try
        {
            // Listening starts before GetFriends runs, so the download that parsing starts is
            // caught.
            var request = server.GetContextAsync();
            string url = "http://127.0.0.1:" + port + "/7.png";
            // GetFriends is private and static and takes the Graph JSON text; renaming it leaves
            // getFriends null and the test fails with an exception.
            MethodInfo getFriends = typeof(FBLoginAdapter).GetMethod("GetFriends", BindingFlags.NonPublic | BindingFlags.Static);
            // The data array holds a number and a string, which are skipped, Cy with a picture at
            // the listener, and Di with none.
            var friends = (List<SocialUser>)getFriends.Invoke(null, new object[]
            {
                "{\"data\":[1,\"x\",{\"id\":\"7\",\"name\":\"Cy\",\"picture\":{\"data\":{\"url\":\"" + url + "\"}}},{\"id\":\"8\",\"name\":\"Di\"}]}"
            });

            Assert.Equal(new[] { "Cy", "Di" }, friends.ConvertAll(f => f.Name));
            Assert.Equal(url, friends[0].ImgUrl);
            Assert.Null(friends[1].ImgUrl);
            // Waits up to 5 seconds for the download request to arrive.
            Assert.True(request.Wait(5000), "the picture was not downloaded");
            Assert.Equal("/7.png", request.Result.Request.Url.AbsolutePath);
            // Answers the request so the download does not hang.
            request.Result.Response.Close();
        }
        finally
        {
            // Closing in finally frees the port even when an assertion fails.
            server.Close();
        }
    }

    [Fact]
    public void TokenExpiryAndCancelAuthorize()
    {
        // The save already holds an id and a token, so the adapter starts with a social token.
        GameHarness.Start(GameHarness.Save("{\"FBID\":\"1001\",\"FBToken\":\"tok\"}"));
        FBLoginAdapter adapter = Adapter();

        // A missing or empty expiry is not a time-out; less than a whole day left is.
        DB.DeleteKey("FBTokenTimeOutDate");
        Assert.False(adapter.IsTokenTimeOut());
        Assert.True(adapter.HasSocialToken());
        DB.SetString("FBTokenTimeOutDate", "");
        Assert.False(adapter.IsTokenTimeOut());
        // The expiry is stored as DateTime ticks in text; 23 hours left counts as a time-out,
        // which also makes HasSocialToken false, while 2 days left does not.
        DB.SetString("FBTokenTimeOutDate", DateTime.Now.AddHours(23).Ticks.ToString());
        Assert.True(adapter.IsTokenTimeOut());
        Assert.False(adapter.HasSocialToken());
        DB.SetString("FBTokenTimeOutDate", DateTime.Now.AddDays(2).Ticks.ToString());
        Assert.False(adapter.IsTokenTimeOut());
        Assert.True(adapter.HasSocialToken());

        // An SDK token is set so CancelAuthorize has a session to end; afterwards the id and token
        // keys are gone and FB reports logged out.
        AccessToken.CurrentAccessToken = new AccessToken("tok", "1001", new DateTime(2030, 1, 1));
        adapter.CancelAuthorize();

        Assert.False(DB.HasKey("FBID"));
        Assert.False(DB.HasKey("FBToken"));
        Assert.False(FB.IsLoggedIn);
        Assert.False(adapter.HasSocialToken());
        Assert.False(SocialLoginManager.Instance.HasLogined());
    }

    [Fact]
    public void StartCancelsTheSdkLoginOfDessertCrushAfterAnUpgradeFromVersion1To80()
    {
        // ClientVersion 50 with the DessertCrush skin: Start drops the saved Facebook id and token
        // and shows the login window.
        GameHarness.Start(DessertCrush("50"));
        Assert.False(DB.HasKey("FBID"));
        Assert.False(DB.HasKey("FBToken"));
        Assert.True(UIWindowManager.Singleton.IsVisible<UILogin>());

        // ClientVersion 81 is outside that range, so the login is kept and the window stays
        // closed.
        GameHarness.Start(DessertCrush("81"));
        Assert.Equal("1001", DB.GetString("FBID"));
        Assert.Equal("tok", DB.GetString("FBToken"));
        Assert.False(UIWindowManager.Singleton.IsVisible<UILogin>());
    }

    static Action<string> DessertCrush(string lastVersion)
    {
        return path =>
        {
            // ClientVersion is written as a JSON number, not a string.
            GameHarness.Save("{\"StageAvailableCount\":\"7\",\"ClientVersion\":" + lastVersion + ",\"FBID\":\"1001\",\"FBToken\":\"tok\"}")(path);
            // The skin is set inside the setup action so it is in place when Start runs its
            // upgrade check.
            GameEnviroment.Instance.CurSkin = SkinName.DessertCrush;
        };
    }
}
