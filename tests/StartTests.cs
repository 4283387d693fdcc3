/*
 * Starts the game through GameHarness and checks what startup, pause, resume and quit leave
 * behind. GameHarness.Start takes a setup action that gets the save path. The tests write a JSON
 * save there with GameHarness.Save and set GameEnviroment flags before the game initialises.
 * Analytics events and ad calls are read from the HolaAnalysis, NormetiaAnalysis and LandeTroADS
 * lists, which are cleared first so only the step under test is counted.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

/// <summary>The start from CookyAppLaucher, pause and resume, quit.</summary>
public class StartTests
{
    [Fact]
    public void StartReachesLoginStateWithTheSaveLoaded()
    {
        // On the other channel, Init runs on to its first analytics event.
        GameHarness.Start(path =>
        {
            // Save returns an action on the path; calling it here writes the save before the
            // channel is set and the events are cleared, so only events from Init remain.
            GameHarness.Save("{\"StageAvailableCount\":\"7\",\"Coins\":\"250\",\"DisplayName\":\"Ann\",\"LocalHead\":\"9\",\"PetPoint\":\"3\"}")(path);
            GameEnviroment.Instance.EditorChannel = Channel.AppStore;
            HolaAnalysis.Events.Clear();
        });
        Assert.Contains("T01|", HolaAnalysis.Events);

        Assert.Equal(100f, Match3Application.LoadingProgress);
        Assert.False(GameObject.Find("NGUIRootUI").transform.Find("LoadingPanel").gameObject.activeSelf);
        Assert.IsAssignableFrom<LoginState>(Match3Application.Singleton.mCurGameState);
        Assert.Equal(7, LocalUser.Current.StageAvailableCount);
        // The current stage follows StageAvailableCount.
        Assert.Equal(7, GlobalVars.CurStageNum);
        Assert.Equal(250, LocalUser.Current.Coins);
        Assert.Equal("Ann", LocalUser.Current.DisplayName);
        Assert.Equal("6", LocalUser.Current.LocalHead);
        Assert.NotNull(LocalUser.Current.GameStatistics);
        Assert.NotNull(HudManager.Instance);
        // Stage 7 with no social login shows the login window; init is not finished until it is left.
        Assert.True(UIWindowManager.Singleton.IsVisible<UILogin>());
        Assert.False(GlobalVars.InitFinished);
    }

    [Fact]
    public void FastEnterStartSkipsTheCloudAndSocialManagersAndReachesTheMap()
    {
        // Loading finishes (the harness asserts it) with no cloud, social, subscribe or pet manager.
        GameHarness.Start(path =>
        {
            GameHarness.Save("{\"StageAvailableCount\":\"7\",\"Coins\":\"250\"}")(path);
            GameEnviroment.Instance.FastEnter = true;
        });
        // With FastEnter no CloudLoginManager instance is made, yet the login window still shows.
        Assert.Null(CloudLoginManager.Instance);
        Assert.True(UIWindowManager.Singleton.IsVisible<UILogin>());

        GameHarness.Click("NGUIRootUI/CenterAnchor/UILogin/PlayBtn");
        Assert.True(GameHarness.Shown("Map/MapArea1/Stage7"));
        HolaAnalysis.Events.Clear();
        // Pausing on the map logs a T0F event even with those managers skipped.
        Engine.Pause(true);
        Assert.Contains("T0F|[U:0`A:250`C:7`D:0`E:0^]", HolaAnalysis.Events);
    }

    [Fact]
    public void PauseAndResumeRunBothLevels()
    {
        GameHarness.StartOnMap("{\"StageAvailableCount\":\"30\",\"Coins\":\"120\"}");
        Assert.True(GlobalVars.InitFinished);
        // Cleared after startup so the asserts below see only pause and resume.
        HolaAnalysis.Events.Clear();
        LandeTroADS.Calls.Clear();

        Engine.Pause(true);
        Assert.Contains("T0F|[U:0`A:120`C:30`D:0`E:0^]", HolaAnalysis.Events);
        Assert.Contains(NormetiaAnalysis.Events, e => e.StartsWith("T02|"));
        Assert.Null(AudioController.CurrentMusic);
        Assert.Contains("onPause", LandeTroADS.Calls);

        Engine.Pause(false);
        Assert.Equal("MapMusic", AudioController.CurrentMusic);
        Assert.Contains("onResume", LandeTroADS.Calls);
        // Resuming does not show the interstitial; it comes only after 0.6 seconds of run time.
        Assert.DoesNotContain(LandeTroADS.Calls, c => c.StartsWith("ShowInterstitial"));
        Engine.Run(0.6f);
        Assert.Contains(LandeTroADS.Calls, c => c.StartsWith("ShowInterstitial"));
    }

    [Fact]
    public void QuitWithNoHeartsRecordsPayScoreAndSavesStatistics()
    {
        GameHarness.Start(GameHarness.Save("{\"Coins\":\"500\"}"));
        // No hearts is the case under test; PlayCount 4 is set so the saved statistics can be told
        // apart from the loaded ones.
        HeartManager.HeartCount = 0;
        float payScore = LocalUser.Current.PayScore;
        LocalUser.Current.GameStatistics.PlayCount = 4;

        Engine.Quit();

        // Quit changes PayScore and stores GameStatistics as JSON in PlayerPrefs.
        Assert.NotEqual(payScore, LocalUser.Current.PayScore);
        Assert.Equal(1, LocalUser.Current.GameStatistics.DontUseGoldWhenNoHeart);
        Assert.Contains("\"PlayCount\":4", PlayerPrefs.GetString("GameStatistics"));
        Assert.Contains("onDestory", LandeTroADS.Calls);
    }
}
