/*
 * Drives the game through GameHarness to check what Facebook sign-in changes: the social window's
 * friend list and its pictures, the player's own head in the user-info window, and how a saved
 * token is handled at start. Each test starts the game from a JSON save and registers an account
 * with GameHarness.UseFacebookAccount before clicking the login window's Facebook button. Pictures
 * come from a local HttpListener on a free port. The harness's Facebook session is shared between
 * tests, so Dispose clears it.
 */
using System;
using System.Net;
using Facebook.Unity;
using UnityEngine;
using Xunit;
using static GameHarness;

/// <summary>Facebook after sign-in: the social button and the friends, the player's picture, the token's expiry.</summary>
public class SocialTests : IDisposable
{
    /// <summary>
    /// Path prefixes for GameObject.Find; Hud and Head are built on Center, so moving the anchor
    /// changes all three.
    /// </summary>
    const string Center = "NGUIRootUI/CenterAnchor/";
    const string Hud = Center + "UIHud/";
    const string Head = Center + "UIUserInfo/HeadBoard/";

    // The Facebook stand-in's session outlives a test: each test ends signed out, with no account.
    public void Dispose()
    {
        // xUnit builds a new instance for each test and disposes it afterwards, so this runs after
        // every test, whether it passed or failed.
        GameHarness.SignOutOfFacebook();
    }

    [Fact]
    public void SocialButtonAfterTheSignInListsTheFriends()
    {
        GameHarness.Start(GameHarness.Save("{\"StageAvailableCount\":\"7\"}"));
        int port = GameHarness.FreePort();
        // Bob's picture URL points at the port served below; Cy has no URL, so he is the case for
        // the built-in head.
        GameHarness.UseFacebookAccount("Ann", "tok").Friends.AddRange(new[] { ("1002", "Bob", "http://127.0.0.1:" + port + "/bob.png"), ("1003", "Cy", null) });
        GameHarness.Click(Center + "UILogin/FacebookBtn");
        // Sixty frames let the sign-in finish before the social button is pressed.
        GameHarness.Frames(60);

        string friend = Center + "UISocial/Friends/Friend1/HeadBoard/";
        // The served PNG is 40 pixels wide, the width checked below; the server is disposed at the
        // end of the block, so the picture must arrive while PumpUntil waits.
        using (HttpListener server = GameHarness.ServePng(port, 40, 500))
        {
            GameHarness.Click(Hud + "RightMenu/SocialBoard/SocialBtn");
            // While the picture downloads, the loading image stands in for it.
            Assert.True(Shown(friend + "LoadingImg"));
            Assert.False(Shown(friend + "HeadTexture"));
            GameHarness.PumpUntil(() => Shown(friend + "HeadTexture"));
        }

        Assert.IsType<UISocial>(Match3Application.Singleton.mCurGameState.GetPopUpWindow());
        Assert.Equal("Bob", GameObject.Find(Center + "UISocial/Friends/Friend1/NameTxt").GetComponent<UILabel>().text);
        Assert.Equal(40, GameObject.Find(friend + "HeadTexture").GetComponent<UITexture>().mainTexture.width);
        Assert.False(Shown(friend + "LoadingImg"));
        Assert.Equal("Cy", GameObject.Find(Center + "UISocial/Friends/Friend2/NameTxt").GetComponent<UILabel>().text);
        Assert.Equal("Head1", GameObject.Find(Center + "UISocial/Friends/Friend2/HeadBoard/HeadSprite").GetComponent<UISprite>().spriteName);
        Assert.False(Shown(Center + "UISocial/Friends/Friend2/HeadBoard/HeadTexture"));
        // Two friends fill only Friend1 and Friend2; the third slot stays hidden.
        Assert.False(Shown(Center + "UISocial/Friends/Friend3"));
    }

    [Fact]
    public void MyInfoShowsTheFacebookPictureOrTheBuiltInHeadWhenItCannotBeHad()
    {
        int port = GameHarness.FreePort();
        GameHarness.Start(GameHarness.Save("{\"StageAvailableCount\":\"7\"}"));
        GameHarness.UseFacebookAccount("Ann", "tok", "http://127.0.0.1:" + port + "/ann.png");
        // The server runs only through the sign-in click, so the picture is fetched then; the
        // user-info window opened afterwards still shows it with no server running.
        using (HttpListener server = GameHarness.ServePng(port, 48))
        {
            GameHarness.Click(Center + "UILogin/FacebookBtn");
        }

        GameHarness.Click(Hud + "TopLeft/MyInfoBtn");

        Assert.Equal("Ann", GameObject.Find(Center + "UIUserInfo/NameTxt").GetComponent<UILabel>().text);
        Assert.Equal(48, GameObject.Find(Head + "HeadTexture").GetComponent<UITexture>().mainTexture.width);
        Assert.False(Shown(Head + "HeadSprite"));
        Assert.False(Shown(Head + "LoadingImg"));

        // A picture URL saved from an earlier sign-in that cannot be downloaded: the built-in head.
        GameHarness.StartOnMap("{\"StageAvailableCount\":\"7\",\"LocalHead\":\"http://127.0.0.1:1/old.png\"}");
        GameHarness.Click(Hud + "TopLeft/MyInfoBtn");
        // Nothing is served on port 1, so the download fails; waiting for the loading image to go
        // away waits for that failure.
        GameHarness.PumpUntil(() => !Shown(Head + "LoadingImg"));

        Assert.False(Shown(Head + "HeadTexture"));
        Assert.False(Shown(Head + "LoadingImg"));
        Assert.Equal("Head1", GameObject.Find(Head + "HeadSprite").GetComponent<UISprite>().spriteName);
    }

    [Fact]
    public void StartWithATimedOutTokenShowsTheLoginWindowAndFacebookSignsInAnew()
    {
        GameHarness.UseFacebookAccount("Ann", "tok", null);
        // Ticks of a time 12 hours from now, saved as a string under FBTokenTimeOutDate together
        // with an old token and an FBID.
        string timeOut = DateTime.Now.AddHours(12).Ticks.ToString();
        string save = "{\"StageAvailableCount\":\"7\",\"FBID\":\"1001\",\"FBToken\":\"old\",\"FBTokenTimeOutDate\":\"" + timeOut + "\"}";
        // Play instead of signing in again plays offline.
        GameHarness.StartOnMap(save);
        Assert.Equal(KiiLoginState.OffLine, CloudLoginManager.Instance.CurrLoginState);
        Assert.False(Shown(Hud + "RightMenu/SocialBoard"));

        // Start stops at the login window instead of passing it, and the saved token does not sign
        // the player in.
        GameHarness.Start(GameHarness.Save(save));
        Assert.False(SocialLoginManager.Instance.HasLogined());
        Assert.True(UIWindowManager.Singleton.IsVisible<UILogin>());
        Assert.False(FB.IsLoggedIn);

        GameHarness.Click(Center + "UILogin/FacebookBtn");

        Assert.Equal(TAppFlow.Map, GlobalVars.CurAppFlow);
        // Signing in replaces the saved "old" token with the account's "tok".
        Assert.Equal("tok", DB.GetString("FBToken"));
        Assert.True(SocialLoginManager.Instance.HasLogined());
    }
}
