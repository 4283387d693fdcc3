using System;
using System.Net;
using System.Net.Sockets;
using Facebook.Unity;
using UnityEngine;
using Xunit;

/// <summary>Issue 14: Facebook after sign-in: the social button and the friends, the player's picture, the token's expiry.</summary>
public class SocialTests : IDisposable
{
    const string Center = "NGUIRootUI/CenterAnchor/";
    const string Hud = Center + "UIHud/";
    const string Head = Center + "UIUserInfo/HeadBoard/";

    // The Facebook stand-in's session outlives a test: each test ends signed out, with no account.
    public void Dispose()
    {
        FB.Account = null;
        AccessToken.CurrentAccessToken = null;
    }

    static FB.StandInAccount Ann(string pictureUrl)
    {
        FB.Account = new FB.StandInAccount { Id = "1001", Name = "Ann", Token = "tok", PictureUrl = pictureUrl };
        return FB.Account;
    }

    static bool Shown(string path) => GameObject.Find(path) != null;

    [Fact]
    public void SocialButtonAfterTheSignInListsTheFriends()
    {
        GameHarness.Start(GameHarness.Save("{\"StageAvailableCount\":\"7\"}"));
        Ann("http://127.0.0.1:1/p.png").Friends.AddRange(new[] { ("1002", "Bob"), ("1003", "Cy") });
        GameHarness.Click(Center + "UILogin/FacebookBtn");
        GameHarness.Frames(60);

        GameHarness.Click(Hud + "RightMenu/SocialBoard/SocialBtn");

        Assert.IsType<UISocial>(Match3Application.Singleton.mCurGameState.GetPopUpWindow());
        Assert.Equal("Bob", GameObject.Find(Center + "UISocial/Friends/Friend1/NameTxt").GetComponent<UILabel>().text);
        Assert.Equal("Cy", GameObject.Find(Center + "UISocial/Friends/Friend2/NameTxt").GetComponent<UILabel>().text);
        Assert.False(Shown(Center + "UISocial/Friends/Friend3"));
    }

    [Fact]
    public void MyInfoShowsTheFacebookPictureOrTheBuiltInHeadWhenItCannotBeHad()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        byte[] png = { 0x89, (byte)'P', (byte)'N', (byte)'G', 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 48, 0, 0, 0, 0 };
        GameHarness.Start(GameHarness.Save("{\"StageAvailableCount\":\"7\"}"));
        Ann("http://127.0.0.1:" + port + "/ann.png");
        using (HttpListener server = new HttpListener())
        {
            server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.Start();
            server.GetContextAsync().ContinueWith(t => t.Result.Response.Close(png, false));
            GameHarness.Click(Center + "UILogin/FacebookBtn");
        }

        GameHarness.Click(Hud + "TopLeft/MyInfoBtn");

        Assert.Equal("Ann", GameObject.Find(Center + "UIUserInfo/NameTxt").GetComponent<UILabel>().text);
        Assert.Equal(48, GameObject.Find(Head + "HeadTexture").GetComponent<UITexture>().mainTexture.width);
        Assert.False(Shown(Head + "HeadSprite"));
        Assert.False(Shown(Head + "LoadingImg"));

        // A picture URL saved from an earlier sign-in that cannot be downloaded: the built-in head.
        GameHarness.Start(GameHarness.Save("{\"StageAvailableCount\":\"7\",\"LocalHead\":\"http://127.0.0.1:1/old.png\"}"));
        GameHarness.Click(Center + "UILogin/PlayBtn");
        GameHarness.Click(Hud + "TopLeft/MyInfoBtn");
        for (int i = 0; i < 500 && Shown(Head + "HeadTexture"); i++)
        {
            System.Threading.Thread.Sleep(10);
            GameHarness.Frames(1);
        }

        Assert.False(Shown(Head + "HeadTexture"));
        Assert.False(Shown(Head + "LoadingImg"));
        Assert.Equal("Head1", GameObject.Find(Head + "HeadSprite").GetComponent<UISprite>().spriteName);
    }

    [Fact]
    public void StartWithATimedOutTokenShowsTheLoginWindowAndFacebookSignsInAnew()
    {
        Ann(null);
        string timeOut = DateTime.Now.AddHours(12).Ticks.ToString();
        GameHarness.Start(GameHarness.Save("{\"StageAvailableCount\":\"7\",\"FBID\":\"1001\",\"FBToken\":\"old\",\"FBTokenTimeOutDate\":\"" + timeOut + "\"}"));

        Assert.False(SocialLoginManager.Instance.HasLogined());
        Assert.True(UIWindowManager.Singleton.IsVisible<UILogin>());
        Assert.False(FB.IsLoggedIn);

        GameHarness.Click(Center + "UILogin/FacebookBtn");

        Assert.Equal(TAppFlow.Map, GlobalVars.CurAppFlow);
        Assert.Equal("tok", DB.GetString("FBToken"));
        Assert.True(SocialLoginManager.Instance.HasLogined());
    }
}
