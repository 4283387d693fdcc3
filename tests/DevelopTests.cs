using System.IO;
using System.Linq;
using KiiCloudStandIn;
using UnityEngine;
using Xunit;

/// <summary>The developer panel, the version and config values, the crash reporter and attribution bridges.</summary>
public class DevelopTests
{
    const string Ui = "NGUIRootUI/CenterAnchor/";
    /// <summary>
    /// All control paths here are built from these two prefixes, so moving a window in the
    /// hierarchy breaks every click and find at once.
    /// </summary>
    const string Panel = Ui + "UIDevelopControl/";

    // Starts on the save, leaves the login window, and opens settings → develop with the develop setting on.
    static void OpenPanel(string save)
    {
        GameHarness.StartOnMap(save);
        // Set before Reopen, because the settings window offers a usable develop button only while
        // this is on, as the first test shows.
        GameEnviroment.Instance.Develop = true;
        GameHarness.Click(Ui + "UIHud/MainMenu/MainBtn");
        Reopen();
        Assert.True(UIWindowManager.Singleton.IsVisible<UIDevelopControl>());
    }

    // Opens the panel again once the head has landed (settings do not open while it flies).
    static void Reopen()
    {
        // 1.1 seconds is the same wait after which the stage test sees HeadMoveFlow back at None,
        // so settings open only after the flight.
        Engine.Run(1.1f);
        GameHarness.Click(Ui + "UIHud/MainMenu/SettingBtn");
        GameHarness.Click(Ui + "UISetting/DevelopBtn");
    }

    static void Type(string input, string text)
    {
        // Nothing is submitted here: the tests always follow Type with the OK button that reads
        // that field.
        GameObject.Find(Panel + input).GetComponent<UIInput>().value = text;
    }

    /// <summary>
    /// StageTxt1 and StarNum together feed OKBtn4; with StarNum left empty the button changes
    /// nothing, as the empty-field test shows.
    /// </summary>
    static void SetStage(string stage, string stars)
    {
        Type("StageTxt1", stage);
        Type("StarNum", stars);
        GameHarness.Click(Panel + "OKBtn4");
    }

    [Fact]
    public void DevelopButtonShowsOnlyWithTheDevelopSetting()
    {
        // GameEnviroment.Develop is not set here, so the develop button in settings should not be
        // usable.
        GameHarness.StartOnMap("{\"StageAvailableCount\":\"30\"}");
        GameHarness.Click(Ui + "UIHud/MainMenu/MainBtn");
        GameHarness.Click(Ui + "UIHud/MainMenu/SettingBtn");
        Assert.True(UIWindowManager.Singleton.IsVisible<UISetting>());
        // Engine.Click returns whether the click landed instead of failing the test, which lets
        // this step check that the develop button can't be used.
        Assert.False(Engine.Click(Ui + "UISetting/DevelopBtn"));

        // Settings are closed before the setting changes; Reopen waits 1.1 seconds and opens
        // settings afresh.
        GameHarness.Click(Ui + "UISetting/CloseBtn");
        GameEnviroment.Instance.Develop = true;
        Reopen();
        Assert.True(UIWindowManager.Singleton.IsVisible<UIDevelopControl>());

        GameHarness.Click(Panel + "CancelBtn");
        Assert.False(UIWindowManager.Singleton.IsVisible<UIDevelopControl>());
    }

    [Fact]
    public void SetStageMarksStagesFinishedUploadsAndSurvivesRestart()
    {
        // Seven stages available, so setting stage 10 moves progress forward.
        OpenPanel("{\"StageAvailableCount\":\"7\"}");
        // The cloud store is static and shared, so it is emptied before this test signs in.
        KiiServer.Store.Clear();
        // Signing in as ann gives the cloud record kii-ann, which the assertions below read.
        Assert.True(CloudLoginManager.Instance.LoginWithSocial("ann"));
        // A Custom entry is planted so the test can see that setting a stage clears it.
        KiiServer.Upload("kii-ann", "Custom", "{}");

        // Stage 10 with 2 stars: 9 stages count as finished (stage minus one), stages 1 to 9 get 2
        // stars and stage 10 none, and stage 10 becomes both available and current.
        SetStage("10", "2");

        LocalUser user = LocalUser.Current;
        Assert.Equal(9, user.FinishedStageCount);
        Assert.Equal(10, user.StageAvailableCount);
        Assert.Equal(10, GlobalVars.CurStageNum);
        Assert.Equal(9, user.StageFTUEFinished);
        Assert.Equal(new[] { 2, 2, 2, 2, 2, 2, 2, 2, 2, 0 }, user.StageStars.Take(10));
        // Stages 8 and 9 (indexes 7 and 8) get the score 99999; stage 10 (index 9) keeps 0.
        Assert.Equal(new[] { 99999, 99999, 0 }, user.StageScores.Skip(7).Take(3));
        Assert.False(UIWindowManager.Singleton.IsVisible<UIDevelopControl>());
        // The cloud's custom data is cleared and the new progress uploaded.
        Assert.Equal(new[] { "UserData" }, KiiServer.Store["kii-ann"].Keys);
        Assert.Contains("\"FinishedStageCount\":9", KiiServer.Store["kii-ann"]["UserData"]);
        // The head flies to stage 10, in the first area.
        Assert.Equal(MapController.MoveFlow.FlyBird, MapController.Instance.HeadMoveFlow);
        Assert.NotNull(GameObject.Find("Map/MapArea1"));
        // After 1.1 seconds the head's flight is expected to be over.
        Engine.Run(1.1f);
        Assert.Equal(MapController.MoveFlow.None, MapController.Instance.HeadMoveFlow);

        // Quits and restarts to check the new progress was written to the save and not only held
        // in memory.
        Engine.Quit();
        // Read before Start, whose setup action is handed the path the new run loads; the first
        // run's file is copied there.
        string saved = PlayerPrefs.FilePath;
        GameHarness.Start(path => File.Copy(saved, path));
        user = LocalUser.Current;
        Assert.Equal(9, user.FinishedStageCount);
        Assert.Equal(10, user.StageAvailableCount);
        // Index 8 is stage 9, the last finished one; index 9, stage 10, is unfinished and keeps
        // score 0.
        Assert.Equal(2, user.StageStars[8]);
        Assert.Equal(99999, user.StageScores[8]);
        Assert.Equal(0, user.StageScores[9]);
    }

    [Fact]
    public void SetStageCapsStarsAndStagesAndResetsTheGiftGuideEarly()
    {
        // The gift guide is part-way (stage 2, progress 4, reward taken) so the test can see
        // whether setting a stage resets it.
        OpenPanel("{\"StageAvailableCount\":\"30\",\"GiftGuidStage\":2,\"GiftGuidProgress\":4,\"GetGiftGuidReward\":1}");

        // Stage 14 leaves 13 finished: above 12, the gift guide stays.
        SetStage("14", "5");
        Assert.Equal(13, LocalUser.Current.FinishedStageCount);
        // 5 stars are capped at 3; stage 14 itself, index 13, gets none.
        Assert.Equal(3, LocalUser.Current.StageStars[12]);
        Assert.Equal(0, LocalUser.Current.StageStars[13]);
        Assert.Equal(2, DB.GetInt("GiftGuidStage"));
        Assert.Equal(4, DB.GetInt("GiftGuidProgress"));

        Reopen();
        // Stage 13 leaves 12 finished, which is not above 12, so the guide goes to Closed and its
        // progress and reward flag return to 0.
        SetStage("13", "1");
        Assert.Equal(12, LocalUser.Current.FinishedStageCount);
        Assert.Equal((int)GiftGuideState.Closed, DB.GetInt("GiftGuidStage"));
        Assert.Equal(0, DB.GetInt("GiftGuidProgress"));
        Assert.Equal(0, DB.GetInt("GetGiftGuidReward"));

        // Past the total every stage is finished and the last one stays available.
        Reopen();
        // 500 is past CapsConfig.TotalStageCount, so instead of the stage-minus-one rule giving
        // 499, both counts stop at the total.
        SetStage("500", "3");
        Assert.Equal(CapsConfig.TotalStageCount, LocalUser.Current.FinishedStageCount);
        Assert.Equal(CapsConfig.TotalStageCount, LocalUser.Current.StageAvailableCount);
        Assert.Equal(3, LocalUser.Current.StageStars[CapsConfig.TotalStageCount - 1]);
        // Setting the stage also loads the area of the new stage, here MapArea5.
        Assert.NotNull(GameObject.Find("Map/MapArea5"));
    }

    [Fact]
    public void MapAreaJumpGoesToTheAreasFirstStageWithinTheAreas()
    {
        OpenPanel("{\"StageAvailableCount\":\"7\"}");

        // OKBtn1 reads StageTxt as an area number, not a stage: 2 loads MapArea2 and unloads
        // MapArea1.
        Type("StageTxt", "2");
        GameHarness.Click(Panel + "OKBtn1");
        Assert.NotNull(GameObject.Find("Map/MapArea2"));
        Assert.Null(GameObject.Find("Map/MapArea1"));
        Assert.Equal(MapController.MoveFlow.FlyBird, MapController.Instance.HeadMoveFlow);
        // Unlike OKBtn4, the area jump leaves the panel open, so the next jumps need no Reopen.
        Assert.True(UIWindowManager.Singleton.IsVisible<UIDevelopControl>());

        // 9 is expected to land on area TotalStageCount / 40 and -3 on area 1: the number is kept
        // within the areas.
        Type("StageTxt", "9");
        GameHarness.Click(Panel + "OKBtn1");
        Assert.NotNull(GameObject.Find("Map/MapArea" + CapsConfig.TotalStageCount / 40));

        Type("StageTxt", "-3");
        GameHarness.Click(Panel + "OKBtn1");
        Assert.NotNull(GameObject.Find("Map/MapArea1"));
    }

    [Fact]
    public void GoldAndPetPointsAreAddedAndEmptyFieldsChangeNothing()
    {
        // Coins, pet points and hard score start at known values (250, 3, 15) so any change made
        // by an empty field would show.
        OpenPanel("{\"StageAvailableCount\":\"7\",\"Coins\":\"250\",\"PetPoint\":\"3\",\"HardScore\":15}");
        // Every OK button is clicked with all fields empty; none of them may change a value or
        // start a flight.
        foreach (string button in new[] { "OKBtn1", "OKBtn2", "OKBtn3", "OKBtn4", "OKBtn5", "OKBtn6" })
        {
            GameHarness.Click(Panel + button);
        }
        // A stage with no star count is ignored too: OKBtn4 needs both fields.
        Type("StageTxt1", "10");
        GameHarness.Click(Panel + "OKBtn4");
        Assert.Equal(7, LocalUser.Current.StageAvailableCount);
        Assert.Equal(0, LocalUser.Current.FinishedStageCount);
        Assert.Equal(250, LocalUser.Current.Coins);
        Assert.Equal(3, LocalUser.Current.PetPoint);
        Assert.Equal(15f, LocalUser.Current.HardScore);
        // The ad interval stays at 3, untouched by the empty OKBtn6.
        Assert.Equal(3, GlobalVars.ShowFullScreenADInterval);
        Assert.NotNull(GameObject.Find("Map/MapArea1"));
        Assert.Equal(MapController.MoveFlow.None, MapController.Instance.HeadMoveFlow);

        // Gold and pet points are added, not set: 250 + 100 = 350 coins and 3 + 30 = 33 points,
        // each also written to the DB.
        Type("GoldTxt", "100");
        GameHarness.Click(Panel + "OKBtn2");
        Type("PetPointTxt", "30");
        GameHarness.Click(Panel + "OKBtn3");
        Assert.Equal(350, LocalUser.Current.Coins);
        Assert.Equal(350, DB.GetInt("Coins"));
        Assert.Equal(33, LocalUser.Current.PetPoint);
        Assert.Equal(33, DB.GetInt("PetPoint"));
        // The gold field is cleared after use, so clicking OKBtn2 again adds nothing more.
        Assert.Equal("", GameObject.Find(Panel + "GoldTxt").GetComponent<UIInput>().value);
    }

    [Fact]
    public void OtherFieldsSetHardScoreAdIntervalMissionAndStageMode()
    {
        // Pet points start at 0 so the test can see that the other buttons leave them alone.
        OpenPanel("{\"StageAvailableCount\":\"30\",\"PetPoint\":\"0\"}");
        // Each field pairs with its own button: HardScoreTxt with OKBtn5, AdSpaceTxt with OKBtn6,
        // MissionTxt with OKBtn7.
        Type("HardScoreTxt", "40");
        GameHarness.Click(Panel + "OKBtn5");
        Type("AdSpaceTxt", "6");
        GameHarness.Click(Panel + "OKBtn6");
        Type("MissionTxt", "2");
        GameHarness.Click(Panel + "OKBtn7");
        Assert.Equal(40f, LocalUser.Current.HardScore);
        Assert.Equal(40f, DB.GetFloat("HardScore", 0));
        Assert.Equal(6, GlobalVars.ShowFullScreenADInterval);
        Assert.Equal(0, LocalUser.Current.PetPoint);
        // Mission 2 is stored as CurMission and gives that mission's target progress of 10.
        Assert.Equal(2, DB.GetInt("CurMission"));
        Assert.Equal(10, MissionManager.Instance.GetCurMissionTargetProgress());

        // TestBBtn stores ABTest 1, loads stages in TestB mode (step limit 30 for the current
        // stage) and closes the panel; TestABtn goes back to ABTest 0 and limit 25.
        GameHarness.Click(Panel + "TestBBtn");
        Assert.Equal(1, DB.GetInt("ABTest"));
        Assert.Equal(EditStageLoadMode.TestB, GlobalVars.StageMode);
        Assert.Equal(30, GlobalVars.CurStageData.StepLimit);
        Assert.False(UIWindowManager.Singleton.IsVisible<UIDevelopControl>());

        Reopen();
        GameHarness.Click(Panel + "TestABtn");
        Assert.Equal(0, DB.GetInt("ABTest"));
        Assert.Equal(25, GlobalVars.CurStageData.StepLimit);
    }

    [Fact]
    public void FtueToggleStartsTheMapTutorialOnClose()
    {
        OpenPanel("{\"StageAvailableCount\":\"7\"}");
        // Each toggle flips a global flag and swaps its button's sprite to the on look.
        GameHarness.Click(Panel + "FtueOpen");
        Assert.True(GlobalVars.UseFTUE);
        Assert.Equal("BtnCheck", GameObject.Find(Panel + "FtueOpen").GetComponent<UIButton>().normalSprite);
        GameHarness.Click(Panel + "OpenAutoJumpBtn");
        Assert.True(GlobalVars.AutoJumpStage);
        Assert.Equal("switch-on", GameObject.Find(Panel + "OpenAutoJumpBtn").GetComponent<UIButton>().normalSprite);

        // Closing the panel with FTUE on starts the map tutorial, seen as MapArea1's StageHelp
        // becoming active.
        GameHarness.Click(Panel + "CancelBtn");
        Assert.True(GameObject.Find("Map/MapArea1/StageHelp").activeSelf);
    }

    [Fact]
    public void ClearDataAsksThenWipesTheSaveAndQuits()
    {
        OpenPanel("{\"StageAvailableCount\":\"7\",\"Coins\":\"250\"}");
        // The cloud store is emptied and a UserData record uploaded, so its removal can be
        // checked.
        KiiServer.Store.Clear();
        CloudLoginManager.Instance.LoginWithSocial("ann");
        KiiServer.Upload("kii-ann", "UserData", "{}");

        // ClearDataBtn asks first through UIMessageBox; cancelling closes the panel as well but
        // keeps the save and the cloud record.
        GameHarness.Click(Panel + "ClearDataBtn");
        Assert.Equal("clear your server progress?", GameObject.Find(Ui + "UIMessageBox/Text").GetComponent<UILabel>().text);
        GameHarness.Click(Ui + "UIMessageBox/CancelBtn");
        Assert.False(UIWindowManager.Singleton.IsVisible<UIDevelopControl>());
        Assert.True(DB.HasKey("Coins"));
        Assert.True(KiiServer.Store.ContainsKey("kii-ann"));

        Reopen();
        GameHarness.Click(Panel + "ClearDataBtn");
        // Confirming removes the cloud record and every local key, then asks the engine to quit.
        GameHarness.Click(Ui + "UIMessageBox/OKBtn");
        Assert.True(Engine.QuitRequested);
        Assert.False(KiiServer.Store.ContainsKey("kii-ann"));
        Assert.False(DB.HasKey("Coins"));
        Assert.False(DB.HasKey("StageAvailableCount"));
    }

    [Fact]
    public void VersionCodeFollowsTheSkinAndForCandyWorldTheChannel()
    {
        GameHarness.Start();
        GameEnviroment env = GameEnviroment.Instance;
        // With no skin or channel change, the default build gives 833935 and its GA form 8.3.3935.
        Assert.Equal(833935, env.clientVersionNumber);
        Assert.Equal("8.3.3935", env.GAVersion);

        env.CurSkin = SkinName.DessertCrush;
        // InitVersionCode must be called after each change of skin or channel: the values are
        // computed then, not when read.
        CustomConfig.InitVersionCode();
        Assert.Equal(822, env.clientVersionNumber);
        Assert.Equal("8.2.2", env.VersionString);

        // For CandyWorld the channel matters as well: the default gives 8400000, AppStore gives
        // 1003115.
        env.CurSkin = SkinName.CandyWorld;
        CustomConfig.InitVersionCode();
        Assert.Equal(8400000, env.clientVersionNumber);
        Assert.Equal("8.40.0000", env.GAVersion);
        env.EditorChannel = Channel.AppStore;
        CustomConfig.InitVersionCode();
        Assert.Equal(1003115, env.clientVersionNumber);
        Assert.Equal("1003115", env.VersionString);
        Assert.Equal("1.0.3115", env.GAVersion);

        // A skin not listed keeps the values it has.
        env.CurSkin = (SkinName)99;
        CustomConfig.InitVersionCode();
        Assert.Equal(1003115, env.clientVersionNumber);
        Assert.Equal("1.0.3115", env.GAVersion);
    }

    [Fact]
    public void ConfigResourcesReachCustomConfigAndMissingKeysKeepOrZero()
    {
        // Start loads the bundled config resources; these are the values they hold.
        GameHarness.Start();
        Assert.Equal(3, CustomConfig.GuideRewards.Count);
        Assert.Equal(GameRewardType.Gold, CustomConfig.GuideRewards[0].Items[0].Type);
        Assert.Equal(50, CustomConfig.GuideRewards[0].Items[0].Value);
        Assert.Equal(PurchasedItem.Item_AddOneHeart, CustomConfig.GuideRewards[1].Items[0].ItemId);
        Assert.Equal(25, CustomConfig.OpenLuckyDrawStage);
        Assert.Equal(12, CustomConfig.OpenGiftStage);
        Assert.Equal(5, CustomConfig.OpenFailWatchVideoStage);
        Assert.Equal(new[] { 100, 550, 1200, 2500, 6500 }, CustomConfig.CoinBase);
        Assert.Equal(new[] { 0, 50, 200, 500, 1500 }, CustomConfig.CoinExtra);
        Assert.Equal(new[] { 40f, 80f, 120f, 160f, 200f }, CapsConfig.MapAreaEndPoszArray);

        // Empty entries are dropped, rewards are appended, a missing stage key gives 0.
        CustomConfig.Init(new ConfigOperator("GuideRewards=PetPoint:7||Gold:1|\nOpenLuckyDrawStage=8"));
        Assert.Equal(5, CustomConfig.GuideRewards.Count);
        Assert.Equal(7, CustomConfig.GuideRewards[3].Items[0].Value);
        Assert.Equal(8, CustomConfig.OpenLuckyDrawStage);
        // OpenGiftStage is absent from the text, so it drops from 12 to 0 rather than keeping its
        // value.
        Assert.Equal(0, CustomConfig.OpenGiftStage);
        // An empty config appends nothing and does not clear the list either.
        CustomConfig.Init(new ConfigOperator(""));
        Assert.Equal(5, CustomConfig.GuideRewards.Count);

        // A missing build key keeps the array it replaces.
        CustomConfig.InitBuildConfig(new ConfigOperator("CoinBase=1,2"));
        Assert.Equal(new[] { 1, 2 }, CustomConfig.CoinBase);
        Assert.Equal(new[] { 0, 50, 200, 500, 1500 }, CustomConfig.CoinExtra);
        Assert.Equal(5, CapsConfig.MapAreaEndPoszArray.Length);
        // MapAreaEndPosZ is the key for CapsConfig.MapAreaEndPoszArray; its values are
        // comma-separated floats.
        CustomConfig.InitBuildConfig(new ConfigOperator("CoinExtra=3\nMapAreaEndPosZ=10,20"));
        Assert.Equal(new[] { 1, 2 }, CustomConfig.CoinBase);
        Assert.Equal(new[] { 3 }, CustomConfig.CoinExtra);
        Assert.Equal(new[] { 10f, 20f }, CapsConfig.MapAreaEndPoszArray);
        // Decimals read the same whatever the device's language.
        GameHarness.InCulture("de-DE", () => CustomConfig.InitBuildConfig(new ConfigOperator("MapAreaEndPosZ=12.5,20")));
        // In de-DE the comma is the decimal mark, and here also the list separator, so only an
        // invariant parse yields 12.5 and 20.
        Assert.Equal(new[] { 12.5f, 20f }, CapsConfig.MapAreaEndPoszArray);
    }

    [Fact]
    public void CrashReporterIsConfiguredBeforeItsInit()
    {
        // Events is a static list, so it is cleared before Start records the calls.
        BuglyAgent.Events.Clear();
        GameHarness.Start();
        // The order is the point: every Config call comes before InitWithAppId, and the exception
        // handler is enabled last; 833935 matches the default clientVersionNumber.
        Assert.Equal(new[]
        {
            "ConfigDebugMode|True",
            "ConfigDefault|GooglePlay,833935,,0",
            "ConfigAutoReportLogLevel|LogError",
            "ConfigAutoQuitApplication|False",
            "InitWithAppId|",
            "EnableExceptionHandler|",
        }, BuglyAgent.Events);
    }

    [Fact]
    public void AttributionBridgeCallsJavaOnlyOnAndroidAndOnce()
    {
        // Calls is static and records every Java call as text.
        AndroidJavaObject.Calls.Clear();
        XhanceSdk sdk = new XhanceSdk();
        // Off Android neither init nor the purchase report reaches Java.
        sdk.init("app", "token", "url", "1.0");
        sdk.googlePayWithProductPrice("0.99", "USD", "coins", "inapp");
        Assert.Empty(AndroidJavaObject.Calls);

        // Application.platform is static; the finally block sets it back to LinuxPlayer even if an
        // assertion fails, so later tests do not run as Android.
        Application.platform = RuntimePlatform.Android;
        try
        {
            sdk.init("app", "token", "url", "1.0");
            Assert.Contains("com.adsforce.sdk.AdsforceSdk.initSdk(getApplication, app, token, url, 1.0)", AndroidJavaObject.Calls);
            // A second init adds no calls: the SDK is started only once.
            int count = AndroidJavaObject.Calls.Count;
            sdk.init("app", "token", "url", "1.0");
            Assert.Equal(count, AndroidJavaObject.Calls.Count);
        }
        finally
        {
            Application.platform = RuntimePlatform.LinuxPlayer;
        }
    }
}
