/*
 * Runs the game's start-up and application lifecycle. The constructor registers one static
 * instance. Init wires cameras and the loading panel, builds core managers and starts the
 * LoadingRes coroutine. LoadingRes moves the loading bar through SetLoadingProgress while it seeds
 * and reads persisted DB values (LoadLocalData, CheckFirstRun, RefreshLoginCount) and creates
 * manager singletons, many of them only when FastEnter is off. It then waits for asynchronous
 * initialisers, switches to the Login state, and either enters the game or shows the login window.
 * DoFixedUpdate ticks the managers only after m_bLoadingFinished is set, and the pause and quit
 * handlers do nothing until GlobalVars.InitFinished is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;
using System.Linq;
using Facebook.Unity;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene-level application object, built on BaseApplication's state machine. Subclasses can extend
/// loading through the virtual hooks LoadLocalData, OnLoadingSteps, OnProgressed,
/// CheckLoadingFinished and InitAdsAdapter.
/// </summary>
public class Match3Application : BaseApplication
{
    /// <summary>
    /// Game area instance cached by LoadGameArea. Once this is set, later calls return it instead
    /// of instantiating another copy.
    /// </summary>
    private GameObject m_gameArea;
    /// <summary>
    /// Init reassigns this and m_loadingBar by looking up scene objects by name, which replaces any
    /// value assigned in the inspector.
    /// </summary>
    public GameObject m_loadingHead;
    public UISprite m_loadingBar;
    public GameObject m_firstTimeLabel;
    public GameObject ClipRoot;
    /// <summary>
    /// Set only as the last statement of LoadingRes. DoFixedUpdate returns early while it is false,
    /// because most of the managers it ticks are created inside that coroutine.
    /// </summary>
    protected bool m_bLoadingFinished;
    /// <summary>
    /// Captured in Init from the bar's width and the head's starting local x.
    /// </summary>
    protected int loadingBarLength;
    protected float loadingStartX;
    /// <summary>
    /// Checkpoint counter advanced through LoadLocalData (1 to 12). If that method throws,
    /// LoadingRes puts the current value into an analytics event. For example, an exception while
    /// reading the StageStars array is reported as step 4, because the counter only becomes 5 after
    /// the star arrays are read.
    /// </summary>
    private int loadLocalDataStep;
    protected static int loadingTick;
    /// <summary>
    /// Real time of the last analytics submission. DoFixedUpdate submits again only once more than
    /// five seconds have passed since this value.
    /// </summary>
    private float m_lastSumbitTime = Time.realtimeSinceStartup;

    /// <summary>
    /// Assigned by the constructor. A second construction throws before it can overwrite this, so
    /// at most one instance is ever registered.
    /// </summary>
    public static Match3Application Singleton { get; private set; }

    /// <summary>
    /// Last value passed to SetLoadingProgress, on a 0 to 100 scale. For example, it is 26 once
    /// CapsConfig has loaded its items.
    /// </summary>
    public static float LoadingProgress { get; set; }

    public bool LoadingFinished
    {
        get { return m_bLoadingFinished; }
        private set { }
    }

    /// <summary>
    /// Registers this object as Singleton, then calls the inherited CalcWH. If an instance is
    /// already registered, it throws a plain Exception instead.
    /// </summary>
    public Match3Application()
    {

        if (Singleton == null)
        {
            Singleton = this;
        }
        else
        {
            throw new System.Exception();
        }

        CalcWH();

    }

    /// <summary>
    /// Maps the integer id passed to the state machine onto a state object. Only Login and Game are
    /// handled, and any other value returns null.
    /// </summary>
    protected override State DoCreateState(int statEnum)
    {
        switch ((StateEnum)statEnum)
        {
            case StateEnum.Login:
                return new LoginStateDefaultImpl();
            case StateEnum.Game:
                return new GameStateDefaultImpl();
        }

        return null;
    }

    /// <summary>
    /// Logs the exception's message and stack trace as an error under a fixed prefix. Subclasses
    /// can override it to handle exceptions differently.
    /// </summary>
    protected virtual void ExceptionProcessor(Exception e)
    {
        UnityEngine.Debug.LogError("[Application Update] " + e.Message + " " + e.StackTrace);
    }

    /// <summary>
    /// Order matters here. The loading head and bar must be found before
    /// StartCoroutine(LoadingRes): the coroutine runs synchronously up to its first yield, so its
    /// SetLoadingProgress(0) call reads m_loadingBar during StartCoroutine itself.
    /// </summary>
    public override void Init()
    {
        base.Init();
        GlobalVars.cameraGame = GameObject.Find("NGUIRootGameArea/Camera");
        GlobalVars.cameraUI = GameObject.Find("NGUIRootUI/CameraUI");

        GameObject loadingPanel = GameObject.Find("LoadingPanel");
        // Scales the loading panel by screen height against a 1136 reference. A height of 568
        // gives 0.5, and a height of 1704 gives 1.5.
        float scale = BaseSingleton.Height / 1136f;
        loadingPanel.transform.localScale = new Vector3(scale, scale, 1);

        // Keeps the player updating while the app is unfocused.
        Application.runInBackground = true;
        // The created objects are not stored here. CountDownManager, for example, is reached
        // through its static Instance right after construction, which is why Load can be called on
        // the next line.
        new UIWindowManager();
        new TextTable();

        new UIDrawer();



        new CountDownManager();
        CountDownManager.Instance.Load();

        m_loadingHead = GameObject.Find("LoadingHead");
        m_loadingBar = GameObject.Find("LoadingBar").GetComponent<UISprite>();
        loadingBarLength = m_loadingBar.width;
        loadingStartX = m_loadingHead.transform.localPosition.x;

        // The channel name is resolved once and cached on GameEnviroment before anything else
        // reads it.
        GameEnviroment.Instance.ChannelName = GameEnviroment.Instance.GetChannelName();
        UnityEngine.Debug.Log("ChannelName = " + GameEnviroment.Instance.ChannelName);
        UnityEngine.Debug.Log("Sys Mem = " + SystemInfo.systemMemorySize);
        // Inherited start-time field, recorded in real time.
        m_startAppTime = Time.realtimeSinceStartup;
        // Registers these keys with DB before LoadingRes reads any of them, such as Coins and
        // PetPoint in LoadLocalData.
        DB.InitEncryptionField(new string[] { "Coins", "StageAvailableCount", "FinishedStageCount", "PetPoint", "CurMission", "CurMissionProgress", "ServerTimeToLocalInterval" });

        // Only the part of LoadingRes before its first yield runs now. The rest continues on later
        // frames, after Init has returned.
        StartCoroutine(LoadingRes("a", "b"));

        // The clip root copies the game area UIRoot's manual, maximum and minimum heights, so both
        // roots scale content in the same way.
        ClipRoot = Instantiate(Resources.Load("StartObjects/NGUIClip")) as GameObject;
        GameObject gameAreaRoot = GameObject.Find("NGUIRootGameArea");
        var gameAreaUIRoot = gameAreaRoot.GetComponent<UIRoot>();

        var clipUIRoot = ClipRoot.GetComponent<UIRoot>();
        clipUIRoot.manualHeight = gameAreaUIRoot.manualHeight;
        clipUIRoot.maximumHeight = gameAreaUIRoot.maximumHeight;
        clipUIRoot.minimumHeight = gameAreaUIRoot.minimumHeight;

        // Created before LoadingRes reaches CheckFirstRun, which writes
        // AudioController.Instance.musicEnabled.
        Instantiate(Resources.Load("StartObjects/AudioController"));


    }

    /// <summary>
    /// Empty in this class so that a subclass can override it.
    /// </summary>
    public virtual void OnInit()
    {

    }

    /// <summary>
    /// Adds the color mask and HUD under the UI center anchor only when no object with that name
    /// exists yet. Each instance is renamed to exactly the name that is searched for, because
    /// Instantiate would otherwise add a "(Clone)" suffix and later calls would create duplicates.
    /// </summary>
    public virtual void EnterLoading()
    {
        GameObject parent = GameObject.Find("NGUIRootUI/CenterAnchor");

        if (GameObject.Find("ColorMaskSprite") == null)
        {
            GameObject ColorMaskObject = Resources.Load("StartObjects/ColorMaskSprite") as GameObject;
            GameObject ColorMask = Instantiate(ColorMaskObject);
            ColorMask.transform.parent = parent.transform;
            ColorMask.transform.localPosition = new Vector3(0, 0, 0);
            ColorMask.transform.localScale = new Vector3(1, 1, 1);
            ColorMask.name = "ColorMaskSprite";
            // Requires CameraEffectManager.Singleton to exist already. LoadingRes creates it with
            // new CameraEffectManager().
            CameraEffectManager.Singleton.SetColorMask(ColorMask.GetComponent<UISprite>());
        }

        if (GameObject.Find("UIHud") == null)
        {
            GameObject HudObject = Resources.Load("UIPerfab/UIHud") as GameObject;
            GameObject Hud = Instantiate(HudObject);
            Hud.transform.parent = parent.transform;
            Hud.transform.localPosition = new Vector3(0, 0, 0);
            Hud.transform.localScale = new Vector3(1, 1, 1);
            Hud.name = "UIHud";
        }
    }

    /// <summary>
    /// Runs after the base fixed step. Managers that are only created when FastEnter is off are
    /// null-checked, while GameUserItemManager and InGameNoticeManager are called directly because
    /// LoadingRes always creates them.
    /// </summary>
    protected override void DoFixedUpdate()
    {
        base.DoFixedUpdate();
        if (!m_bLoadingFinished)
        {
            return;
        }

        GameUserItemManager.Instance.Update();
        PaymentManager.GetInstance().Update();

        if (CloudStore.Instance != null)
        {
            CloudStore.Instance.Update();
        }

        if (ArchivementManager.Instance != null)
        {
            ArchivementManager.Instance.Update();
        }

        InGameNoticeManager.Instance.Update();

        if (RankManager.Singleton != null)
        {
            RankManager.Singleton.Update();
        }

        WindowHelper.Update();
        if (SocialLoginManager.Instance != null)
        {
            SocialLoginManager.Instance.Update();
        }

        if (HudManager.Instance != null)
        {
            HudManager.Instance.Update();
        }

        // The gift bag manager is ticked only while it reports itself Active.
        if (GiftBagManager.Instance != null && GiftBagManager.Instance.Active)
        {
            GiftBagManager.Instance.Update();
        }

        if (CountDownManager.Instance != null)
        {
            CountDownManager.Instance.Update();
        }


        // Throttles analytics to at most one submission per five seconds of real time, which
        // Time.timeScale does not affect. If the last submission was at 12.0 s, a step at 16.9 s
        // skips, and a step at 17.1 s submits and moves the mark to 17.1.
        if (GameUserItemManager.Instance != null && PaymentManager.GetInstance() != null && Time.realtimeSinceStartup - m_lastSumbitTime > 5f)
        {
            m_lastSumbitTime = Time.realtimeSinceStartup;
            GameUserItemManager.Instance.SubmitDataToAnalytics();
            PaymentManager.GetInstance().SubmitDataToAnalytics();
            HeartManager.SubmitDataToAnalytics();
            if (PetManager.Singleton != null)
            {
                PetManager.Singleton.SubmitDataToAnalytics();
            }
        }
    }

    //If the app is about to quit.
    public override void OnApplicationQuit()
    {
        // Does nothing beyond the base call until start-up has finished, because the user, item
        // managers and statistics may not be ready before then.
        base.OnApplicationQuit();

        if (!GlobalVars.InitFinished)
        {
            return;
        }

        // Quitting with zero hearts adjusts the pay score and counts one missed chance. If the
        // player owns either heart item, the item counter is used. Otherwise, if coins are
        // strictly greater than the single-heart item's price, the gold counter is used. With a
        // price of 100, 100 coins counts neither and 101 counts the gold case.
        if (HeartManager.HeartCount == 0)
        {
            LocalUser.Current.ChangePayScore(PayScores.NoHeartQuit, 0);

            if (GameUserItemManager.Instance.GetItemCount(PurchasedItem.Item_AddOneHeart) > 0 || GameUserItemManager.Instance.GetItemCount(PurchasedItem.Item_Hearts) > 0)
            {
                LocalUser.Current.GameStatistics.DontUseHeartItemWhenNoHeart++;
            }
            else if (LocalUser.Current.Coins > GameUserItemManager.Instance.GetItem(PurchasedItem.Item_AddOneHeart).ItemData.Price)
            {
                LocalUser.Current.GameStatistics.DontUseGoldWhenNoHeart++;
            }
        }

        // Local push notifications are scheduled only when UsePush is 1. LoadLocalData seeds that
        // key to 1 on first run.
        if (GlobalVars.UsePush == 1 && NotificationManager.Singleton != null)
        {
            NotificationManager.Singleton.PushNotification();
        }

        if (LocalUser.Current != null && LocalUser.Current.GameStatistics != null)
        {
            LocalUser.Current.GameStatistics.Save();
        }

        // Ad-specific cleanup runs only when GlobalVars.Ads is the adapter type that
        // InitAdsAdapter creates.
        if (GlobalVars.Ads is LandeTroAdapter)
        {
            MBSingleton<LandeTroADS>.Instance.onDestory();
        }
    }

    /// <summary>
    /// 当程序暂停或者有电话打入时被调用(程序被挂起或者最小化而不是退出
    /// 程序在被完全关闭后会直接调用程序的OnDestroy()而不执行OnApplicationPause()函数)
    /// </summary>
    /// <param name="bPause"></param>
    public override void OnApplicationPause(bool bPause)
    {
        // Ignored until start-up has finished.
        base.OnApplicationPause(bPause);

        if (!GlobalVars.InitFinished)
        {
            return;
        }

        UnityEngine.Debug.Log("App Paused = " + bPause);
        if (bPause)
        {
            // When pausing, records the current single-play time under key T02, saves statistics,
            // pauses audio and notifies social login. Resuming undoes these steps in reverse
            // order: social login first, then audio, then the ad adapter.
            NormetiaAnalysis.Instance.trackString("T02",Singleton.GetSinglePlayTime().ToString());
            if (GlobalVars.Ads is LandeTroAdapter)
            {
                MBSingleton<LandeTroADS>.Instance.onPause();
            }
            LocalUser.Current.GameStatistics.Save();
            AudioController.PauseAll(1.0f);
            if (SocialLoginManager.Instance != null)
            {
                SocialLoginManager.Instance.OnPause();
            }
        }
        else
        {
            if (SocialLoginManager.Instance != null)
            {
                SocialLoginManager.Instance.OnResume();
            }
            AudioController.UnpauseAll(1.0f);
            if (GlobalVars.Ads is LandeTroAdapter)
            {
                MBSingleton<LandeTroADS>.Instance.onResume();
            }
        }
    }

    /// <summary>
    /// Ignores the "None" item name with an error log. Any other name only increments the
    /// persistent UsedItemCount total, which starts from 0 when the key is missing, so three calls
    /// on a fresh install leave it at 3.
    /// </summary>
    public void SubmitUseItemData(string itemName)
    {
        if (itemName == "None")
        {
            UnityEngine.Debug.LogError("Item None");
            return;
        }

        int itemUseCount = DB.GetInt("UsedItemCount", 0);
        itemUseCount++;
        DB.SetInt("UsedItemCount", itemUseCount);
    }

    /// <summary>
    /// Called from LoadingRes inside a try block, after CapsConfig exists. It has three phases:
    /// seed defaults for missing keys, copy stored values into LocalUser.Current and static fields
    /// with clamping, and derive a few values from them. loadLocalDataStep marks each phase so that
    /// a failure can be located.
    /// </summary>
    public virtual void LoadLocalData()
    {
        try
        {
            // ServerFlag construction runs in its own try block, so a failure here is logged with
            // prefix 1 and loading continues.
            new ServerFlag();
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError("1:" + e.ToString());
        }
        // A null user is only logged. The member accesses below would then throw, and LoadingRes
        // reports whatever loadLocalDataStep holds at that point.
        if (LocalUser.Current == null)
        {
            UnityEngine.Debug.LogError("2:LocalUser.Current is null");
        }
        // A stored token shorter than 60 characters on a LandeTro server is moved to "savedtoken"
        // and cleared. This forces a fresh login token.
        if (DB.HasKey("kiitoken"))
        {
            if (CloudInitializing.Instance != null && DB.GetString("kiitoken").Length < 60)
            {
                if (CloudInitializing.Instance.ServerType == CloudServerType.LandeTro)
                {
                    DB.SetString("savedtoken", DB.GetString("kiitoken"));
                    DB.DeleteKey("kiitoken");
                    CloudInitializing.Instance.Token = null;
                }
            }
        }
        // Each default is written only when its key is absent, so stored values are never
        // replaced. Most defaults are 0. UsePush, LocalHead and ChallengeTakePetCount default to
        // 1, SentimentChance to 3, and DisplayName to "User".
        loadLocalDataStep = 1;
        if (!DB.HasKey("HasBuyStartPack"))
        {
            DB.SetInt("HasBuyStartPack", 0);
        }
        if (!DB.HasKey("HasBuySalePackage"))
        {
            DB.SetInt("HasBuySalePackage", 0);
        }
        if (!DB.HasKey("LastShowSalePackageDay"))
        {
            DB.SetInt("LastShowSalePackageDay", 0);
        }
        if (!DB.HasKey("LastConfigDownloadDay"))
        {
            DB.SetInt("LastConfigDownloadDay", 0);
        }
        if (!DB.HasKey("UsePush"))
        {
            DB.SetInt("UsePush", 1);
        }
        if (!DB.HasKey("HasGiveFacebookGold"))
        {
            DB.SetInt("HasGiveFacebookGold", 0);
        }
        if (!DB.HasKey("StageAvailableCount"))
        {
            // Seeds the key from the in-memory value, which is read straight back into
            // LocalUser.Current further down.
            DB.SetInt("StageAvailableCount", LocalUser.Current.StageAvailableCount);
        }
        if (!DB.HasKey("HasPay5MoreStepWithMoney"))
        {
            DB.SetInt("HasPay5MoreStepWithMoney", 0);
        }
        if (!DB.HasKey("ChallengeDay"))
        {
            DB.SetInt("ChallengeDay", 0);
        }
        if (!DB.HasKey("Reputation"))
        {
            DB.SetInt("Reputation", 0);
        }
        if (!DB.HasKey("PetPoint"))
        {
            DB.SetInt("PetPoint", 0);
        }
        if (!DB.HasKey("Sentiment"))
        {
            DB.SetInt("Sentiment", 0);
        }
        if (!DB.HasKey("DisplayName"))
        {
            DB.SetString("DisplayName", "User");
        }
        if (!DB.HasKey("LocalHead"))
        {
            DB.SetInt("LocalHead", 1);
        }
        if (!DB.HasKey("ChallengeTakePetCount"))
        {
            DB.SetInt("ChallengeTakePetCount", 1);
        }
        if (!DB.HasKey("NeedSaveUserInfo"))
        {
            DB.SetInt("NeedSaveUserInfo", 0);
        }
        if (!DB.HasKey("GameStatistics"))
        {
            DB.SetString("GameStatistics", string.Empty);
        }
        if (!DB.HasKey("SentimentChance"))
        {
            DB.SetInt("SentimentChance", 3);
        }
        if (!DB.HasKey("RollbackVersion"))
        {
            // Defaults to the running client version. LoadingRes overwrites it with the previous
            // ClientVersion whenever the version changes.
            DB.SetInt("RollbackVersion", GameEnviroment.Instance.clientVersionNumber);
        }
        if (!DB.HasKey("GuideRewardLevel"))
        {
            DB.SetInt("GuideRewardLevel", 0);
        }

        // Stage total stored by the previous launch, or 160 if it was never stored. The current
        // total is written back near the end of this method, after the VersionUp comparison has
        // used the old value.
        int localtotalstagecount = DB.GetInt("LocalTotalStageCount", 160);

        loadLocalDataStep = 2;
        LocalUser.Current.StageAvailableCount = DB.GetInt("StageAvailableCount");
        LocalUser.Current.FinishedStageCount = DB.GetInt("FinishedStageCount");
        GlobalVars.TotalFailedCount = DB.GetInt("TotalFailedCount");
        loadLocalDataStep = 3;

        // Clamps the unlocked stage into the range 1 to TotalStageCount. A stored 0 becomes 1, and
        // a stored 450 with a total of 400 becomes 400.
        if (LocalUser.Current.StageAvailableCount == 0)
        {
            LocalUser.Current.StageAvailableCount = 1;
        }
        if (LocalUser.Current.StageAvailableCount > CapsConfig.TotalStageCount)
        {
            LocalUser.Current.StageAvailableCount = CapsConfig.TotalStageCount;
        }

        loadLocalDataStep = 4;
        GlobalVars.LocalTotalStageCount = localtotalstagecount;
        // Flags a version upgrade when the player had finished every stage the previous launch
        // knew and the config now has more. For example, 160 finished, an old total of 160 and a
        // new total of 200 set VersionUp.
        if (LocalUser.Current.FinishedStageCount == localtotalstagecount && CapsConfig.TotalStageCount > localtotalstagecount)
        {
            GlobalVars.VersionUp = true;
        }

        // The current stage starts at the highest unlocked stage.
        LocalUser.Current.CurStageNum = LocalUser.Current.StageAvailableCount;

        PaymentManager.PurchaseInTotal = DB.GetFloat("PurchaseInTotal");
        PaymentManager.PurchaseCount = DB.GetInt("PurchaseCount");
        // Each array is read with a fill value of 0 and a length taken from the current config.
        // SumStars is called only after both star arrays have been loaded.
        LocalUser.Current.StageStars = DB.GetIntArray("StageStars", 0, CapsConfig.TotalStageCount);
        LocalUser.Current.RiddleStars = DB.GetIntArray("RiddleStars", 0, RiddleManager.MAX_LEVEL * 3);
        LocalUser.Current.RiddleScores = DB.GetIntArray("RiddleScores", 0, RiddleManager.MAX_LEVEL * 3);
        loadLocalDataStep = 5;
        LocalUser.Current.SumStars();
        LocalUser.Current.StageScores = DB.GetIntArray("StageScores", 0, CapsConfig.TotalStageCount);
        LocalUser.Current.HasBuyGiftBags = DB.GetIntArray("HasBuyGiftBags", 0, 100);
        LocalUser.Current.HasBuyNewGiftBags = DB.GetIntArray("HasBuyNewGiftBags", 0, 100);

        loadLocalDataStep = 6;
        LocalUser.Current.NeedMoveHeadToNextStage = DB.GetInt("NeedMoveHeadToNextStage");
        LocalUser.Current.CurMissionProgress = DB.GetInt("CurMissionProgress");
        LocalUser.Current.StageFTUEFinished = DB.GetInt("StageFTUEFinished");
        LocalUser.Current.Reputation = DB.GetInt("Reputation");
        LocalUser.Current.Sentiment = DB.GetInt("Sentiment");

        LocalUser.Current.PetPoint = DB.GetInt("PetPoint");
        LocalUser.Current.DisplayName = DB.GetString("DisplayName");
        LocalUser.Current.LocalHead = DB.GetString("LocalHead", "1");
        // These tick values are stored under keys ending in "L" and default to 0.
        LocalUser.Current.LastWatchChallengeVideoTick = DB.GetLong("LastWatchChallengeVideoTickL", 0);
        LocalUser.Current.LastWatchGiftTick = DB.GetLong("LastWatchGiftTickL", 0);
        LocalUser.Current.LastWatchFreeCoinsVideoTick = DB.GetLong("LastWatchFreeCoinsVideoTickL", 0);
        LocalUser.Current.LastWatchHeartVideoTick = DB.GetLong("LastWatchHeartVideoTickL", 0);
        LocalUser.Current.RemoveADS = DB.GetInt("RemoveAD", 0);

        // A head value without "http" is treated as a numeric id and capped at 6, so "9" becomes
        // "6" and "4" stays "4". If the conversion throws, the error is logged with prefix 3 and
        // the stored string is kept.
        try
        {
            if (!LocalUser.Current.LocalHead.Contains("http"))
            {
                LocalUser.Current.LocalHead = Math.Min(6, LocalUser.Current.LocalHead.ToInt()).ToString();
            }
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError("3:" + e.ToString());
        }
        loadLocalDataStep = 7;
        LocalUser.Current.ChallengeTakePetCount = DB.GetInt("ChallengeTakePetCount");

        LocalUser.Current.SentimentChance = DB.GetInt("SentimentChance");
        LocalUser.Current.Coins = DB.GetInt("Coins");
        LocalUser.Current.FreeItems = DB.GetString("FreeItems");
        LocalUser.Current.VipStartDay = DB.GetInt("VipStartDay");
        LocalUser.Current.VipRewardedDay = DB.GetInt("VipRewardedDay");
        LocalUser.Current.VipGetRewardDay = DB.GetInt("VipGetRewardDay");
        LocalUser.Current.DailyGetRewardDay = DB.GetInt("DailyGetRewardDay");
        LocalUser.Current.DailyRewardedDay = DB.GetInt("DailyRewardedDay");

        loadLocalDataStep = 8;
        // HardScore here and PayScore below default to 15 when their keys are absent.
        LocalUser.Current.HardScore = DB.GetFloat("HardScore", 15);

        // The IAP test counters are loaded only when that A/B test is on. Otherwise the LocalUser
        // fields keep their current values.
        if (GameEnviroment.Instance.ABTestIncreaseIAP)
        {
            LocalUser.Current.IAPTest_UseCoinsIn1_15 = DB.GetInt("IAPTest_UseCoinsIn1_15", 0);
            LocalUser.Current.IAPTest_UseCoinsIn16_30 = DB.GetInt("IAPTest_UseCoinsIn16_30", 0);
            LocalUser.Current.IAPTest_UseCoinsIn31_40 = DB.GetInt("IAPTest_UseCoinsIn31_40", 0);
            LocalUser.Current.IAPTest_FailedCount1_15 = DB.GetInt("IAPTest_FailedCount1_15", 0);
            LocalUser.Current.IAPTest_FailedCount16_30 = DB.GetInt("IAPTest_FailedCount16_30", 0);
            LocalUser.Current.IAPTest_StepChange = DB.GetInt("IAPTest_StepChange", 0);
            LocalUser.Current.IAPTest_HideAd = (DB.GetInt("IAPTest_HideAd", 0) == 1);
        }

        LocalUser.Current.TotalStep = DB.GetInt("TotalStep", 0);
        LocalUser.Current.HardScoresCountArray = DB.GetIntArray("HardScoresCountArray", 0, 25);
        LocalUser.Current.PayScore = DB.GetFloat("PayScore", 15);
        LocalUser.Current.PayScoresCountArray = DB.GetIntArray("PayScoresCountArray", 0, 25);
        LocalUser.Current.HasPassedChallenge = DB.GetIntArray("HasPassedChallenge", 0, 5);

        loadLocalDataStep = 9;
        // With challenges disabled, the flag is forced to 0 whatever is stored. With them enabled,
        // a closed flag opens and is persisted once the unlocked stage reaches
        // CapsConfig.Instance.OpenChallengeStageNum; with a threshold of 30, stage 30 opens it.
        if (!GameEnviroment.Instance.UseChallenge)
        {
            ChallengeManager.HasOpenChallenge = 0;
        }
        else
        {
            ChallengeManager.HasOpenChallenge = DB.GetInt("HasOpenChallenge");
            if (ChallengeManager.HasOpenChallenge == 0 && LocalUser.Current.StageAvailableCount >= CapsConfig.Instance.OpenChallengeStageNum)
            {
                ChallengeManager.HasOpenChallenge = 1;
                DB.SetInt("HasOpenChallenge", 1);
            }
        }

        loadLocalDataStep = 10;
        // MoreEffect has not been written yet on a first launch, so this reads 0. CheckFirstRun
        // runs after this method and sets UseShaderEffects directly in that case.
        GameEnviroment.Instance.UseShaderEffects = DB.GetInt("MoreEffect") > 0;
        ChallengeManager.CanGetChallengeRewardLevelToday = DB.GetIntArray("CanGetChallengeRewardLevelToday", 0, 5);

        GlobalVars.CurStageNum = LocalUser.Current.StageAvailableCount;
        loadLocalDataStep = 11;
        // When FinishedStageCount was never stored, it is rebuilt as one past the last stage with
        // a positive score. Scores [120, 0, 300, 0] give index 2, so the count is 3, and all zeros
        // give -1 + 1 = 0. The incremented save counter is written to DB and read back into
        // GlobalVars a few lines later.
        if (!DB.HasKey("FinishedStageCount"))
        {
            LocalUser.Current.FinishedStageCount = Array.FindLastIndex(LocalUser.Current.StageScores, score => score > 0) + 1;
            DB.SetInt("FinishedStageCount", LocalUser.Current.FinishedStageCount);
            GlobalVars.NeedSaveUserInfo++;
            DB.SetInt("NeedSaveUserInfo", GlobalVars.NeedSaveUserInfo);
        }

        loadLocalDataStep = 12;
        GlobalVars.NeedPlayArearTip = DB.GetInt("NeedPlayArearTip");
        GlobalVars.UsePush = DB.GetInt("UsePush");
        GlobalVars.NeedSaveUserInfo = DB.GetInt("NeedSaveUserInfo");
        GlobalVars.HasComment = DB.GetInt("HasComment");
        GlobalVars.ABTest = DB.GetInt("ABTest");
        GlobalVars.UserCode = DB.GetInt("UserCode");
        LocalUser.Current.LastLoginDay = DB.GetInt("LastLoginDay", 0);
        LocalUser.Current.LastLoginToServerDay = DB.GetInt("LastLoginToServerDay", 0);
        // The challenge day markers default to -1, so they match no day of the year until set.
        LocalUser.Current.LastOpenChallengeUIDay = DB.GetInt("LastOpenChallengeUIDay", -1);
        LocalUser.Current.LastClickChallengeStartDay = DB.GetInt("LastClickChallengeStartDay", -1);

        GlobalVars.JoinChallengeDays = DB.GetInt("JoinChallengeDays");
        GlobalVars.JoinChallengeTimes = DB.GetInt("JoinChallengeTimes");
        // Stores this build's stage total, which the next launch uses for its VersionUp
        // comparison.
        DB.SetInt("LocalTotalStageCount", CapsConfig.TotalStageCount);
        GlobalVars.RefreshADInterval();

        // MaxHeartCount defaults to 5 and is persisted on first run. ReadHeart is called after it
        // so that the maximum is already set.
        if (DB.HasKey("MaxHeartCount"))
        {
            HeartManager.MaxHeartCount = DB.GetInt("MaxHeartCount");
        }
        else
        {
            HeartManager.MaxHeartCount = 5;
            DB.SetInt("MaxHeartCount", 5);
        }
        HeartManager.ReadHeart();
    }

    /// <summary>
    /// Empty in this class. LoadingRes calls it with 1, 2, 4, 3, 5 and 6, in that order, so the
    /// argument marks a stage rather than a sequence position.
    /// </summary>
    public virtual void OnLoadingSteps(int step)
    {
    }

    /// <summary>
    /// Each yield return 0 waits one frame, so the bar can redraw between stages. Progress goes 0,
    /// 1, 5, 7, 15, 26, 30, 48, 64, 80, 82, 84, 90, 98 and 100, with 20, 40, 60 and 72 added only
    /// when FastEnter is off.
    /// </summary>
    private IEnumerator LoadingRes(string id, string url)
    {
        SetLoadingProgress(0.0f);
        yield return 0;
        // DB is read here on the main thread, and only the captured string is handed to the
        // background work. The wait loop near the end keeps yielding while
        // LocalUser.Current.GameStatistics is null, which keeps loading from finishing before that
        // property is set.
        var statistics = DB.GetString("GameStatistics");

        BaseApplication.BaseSingleton.RunAsync(() =>
        {
            LocalUser.Current.InitStatisticsData(statistics);
        }, () =>
        {

        });

        BestHTTP.HTTPUpdateDelegator.CheckInstance();
        BestHTTP.HTTPManager.KeepAliveDefaultValue = true;
        SetLoadingProgress(1.0f);

        yield return 0;
        InitAnalytics();
        SetLoadingProgress(5.0f);
        yield return 0;

        // systemMemorySize is in megabytes. Below 600, the app switches to low-memory mode and
        // EffectLevel 0: 512 gets both, and 1024 gets EffectLevel 1.
        if (SystemInfo.systemMemorySize < 600)
        {
            GlobalVars.LowMemMode = true;
            if (GameEnviroment.Instance.EnableGA)
            {
                GameAnalyticsSDK.Wrapper.GA_Wrapper.AddDesignEvent("Application:MemoryLow", null);
            }
        }
        Debug.Log("SystemInfo.systemMemorySize = " + SystemInfo.systemMemorySize);
        if (SystemInfo.systemMemorySize < 600)
        {
            GameEnviroment.Instance.EffectLevel = 0;
            UnityEngine.Debug.Log("GameEnviroment.Instance.EffectLevel = 0");
        }
        else
        {
            GameEnviroment.Instance.EffectLevel = 1;
            UnityEngine.Debug.Log("GameEnviroment.Instance.EffectLevel = 1");
        }


        if (!GameEnviroment.Instance.FastEnter)
        {
            Initor.InitPayment();
            PaymentManager.GetInstance().Init();
        }

        SetLoadingProgress(7.0f);
        yield return 0;

        SetLoadingProgress(15);
        yield return 0;

        if (!GameEnviroment.Instance.FastEnter)
        {
            new CloudStore();
            new CloudLoginManager();
            new CloudSyncManager();
            new GiftBagManager();
            SetLoadingProgress(20);
            yield return 0;
        }

        UnityEngine.Debug.Log("Cur client version = " + GameEnviroment.Instance.clientVersionNumber + " Last client version = " + DB.GetInt("LastClientVersion"));
        // Runs when the build differs from the stored ClientVersion. The old version becomes
        // LastClientVersion, or the current one if 0 was stored. RollbackVersion takes the old
        // stored value, and the downloaded config keys are removed. For example, a stored 105 and
        // a current 106 give LastClientVersion 105, RollbackVersion 105 and ClientVersion 106.
        if (GameEnviroment.Instance.clientVersionNumber != DB.GetInt("ClientVersion"))
        {
            GlobalVars.LastClientVersionNumber = DB.GetInt("ClientVersion");
            if (GlobalVars.LastClientVersionNumber == 0)
            {
                GlobalVars.LastClientVersionNumber = GameEnviroment.Instance.clientVersionNumber;
            }
            DB.SetInt("LastClientVersion", GlobalVars.LastClientVersionNumber);
            DB.SetInt("RollbackVersion", DB.GetInt("ClientVersion"));
            DB.SetInt("ClientVersion", GameEnviroment.Instance.clientVersionNumber);
            DB.DeleteKey("DownloadedConfigVersion");
            DB.DeleteKey("DownloadedConfigContent");
            DB.DeleteKey("DownloadedNetResource");
        }
        else
        {
            GlobalVars.LastClientVersionNumber = DB.GetInt("LastClientVersion");
        }

        // The downloaded config is loaded before CapsConfig is constructed. LoadLocalData then
        // depends on CapsConfig for stage totals and thresholds.
        if (!GameEnviroment.Instance.FastEnter)
        {
            CloudLoginManager.Instance.LoadDownloadConfig();
        }

        new CapsConfig();
        CapsConfig.Instance.LoadOldGiftBag(null);
        CapsConfig.Instance.LoadItems();

        SetLoadingProgress(26);
        yield return 0;

        // A failure in LoadLocalData does not stop loading. The analytics event carries the step
        // it had reached.
        try
        {
            LoadLocalData();
        }
        catch (System.Exception ex)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.AddDesignEvent("Init crash at LoadLocalData " + loadLocalDataStep, null);
            UnityEngine.Debug.LogError(ex.ToString());
        }
        OnLoadingSteps(1);
        NotificationManager.NotificationType pushType = NotificationManager.Singleton.GetPushType();
        // When the app was opened from a push notification, two design events record the days
        // since the last login, wrapped into the range 0 to 364. With day of year 5 and a last
        // login on day 360, (5 - 360 + 365) % 365 gives 10, logged as "Day010". LastLoginDay is
        // still the previous value here because RefreshLoginCount runs later.
        if (pushType != NotificationManager.NotificationType.Unknown)
        {
            UnityEngine.Debug.Log("notice success!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
            if (GameEnviroment.Instance.EnableGA)
            {
                string flag = string.Format("PushBackClick:Day{0:D3}_" + pushType.ToInt(), (GlobalVars.ServerTime.DayOfYear - LocalUser.Current.LastLoginDay + 365) % 365);
                GameAnalyticsSDK.Wrapper.GA_Wrapper.AddDesignEvent(flag, null);
                flag = string.Format("PushBackClick:Day{0:D3}", (GlobalVars.ServerTime.DayOfYear - LocalUser.Current.LastLoginDay + 365) % 365);
                GameAnalyticsSDK.Wrapper.GA_Wrapper.AddDesignEvent(flag, null);
            }
            NotificationManager.Singleton.RemovePushBackFlag();
        }

        // Runs after LoadLocalData, so its first-run shader choice replaces the MoreEffect value
        // read there.
        CheckFirstRun();

        // Read after CheckFirstRun, which writes PlayTime as 0 on a first launch.
        m_playTime = DB.GetFloat("PlayTime");

        if (!GameEnviroment.Instance.FastEnter)
        {
            RefreshLoginCount();
            SocialLoginManager.Init();
            CloudSyncManager.Instance.InitCustomerSyncMethod();
        }

        SetLoadingProgress(30);
        yield return 0;

        if (!GameEnviroment.Instance.FastEnter)
        {
            TryToLogin();
            SetLoadingProgress(40);
            yield return 0;
        }

        OnLoadingSteps(2);

        GlobalVars.InvokeStarterStep(StarterStep.GameInited);

        // The adapter must exist before the next lines read GlobalVars.Ads. Its remove-ads flag is
        // true only when RemoveAD is stored as 1.
        InitAdsAdapter();

        UnityEngine.Debug.Log("------------------" + GlobalVars.Ads.ToString() + "-------------------");

        GlobalVars.Ads.HasBuyRemoveAds = (DB.GetInt("RemoveAD") == 1);

        SetLoadingProgress(48);
        yield return 0;

        OnLoadingSteps(4);

        // These feature managers exist only when FastEnter is off, which is why DoFixedUpdate
        // null-checks some of them.
        if (!GameEnviroment.Instance.FastEnter)
        {
            new RiddleManager();
            new ActivityManager();

            new LevelCommentManager();

            new ArchivementManager();
            new TreeManager();
            new TimeStageManager();
            new PiggyManager();
            new SubscribeManager();
            new FestivalManager();
            new ItemTimeLimitManager();
            new CollectionManager();
            new ChasingManager();

            SetLoadingProgress(60);
            yield return 0;
        }
        // These managers are created on both paths, so later code can reach them whether or not
        // FastEnter is set.
        new InGameNoticeManager();
        new CameraEffectManager();
        new FilterWord();

        new GameUserItemManager();
        SetLoadingProgress(64);
        yield return 0;

        if (!GameEnviroment.Instance.FastEnter)
        {
            new PetManager();
            Initor.InitPetScoreColor();
            new RankManager();
            SetLoadingProgress(72);
            yield return 0;
        }

        new MissionManager();
        OnLoadingSteps(3);
        SetLoadingProgress(80);
        yield return 0;


        NotificationManager.Singleton.RemoveAllLocalNotifications();
        SetLoadingProgress(82);
        yield return 0;

        // When shader effects are on, one sphere effect and one shock-wave effect are added during
        // loading, as the log line says, to cache them.
        if (GameEnviroment.Instance.UseShaderEffects)
        {
            Debug.Log("Cache shader effects...");
            CameraEffectManager.Singleton.AddShpereEffect(10000, 10000);
            CameraEffectManager.Singleton.AddShockWavesEffect(10000, 10000);
        }

        OnLoadingSteps(5);
        SetLoadingProgress(84);
        yield return 0;

        CapsConfig.Instance.LoadBlockerDatas();

        SetLoadingProgress(90);
        yield return 0;


        // Yields to the end of each frame until CheckLoadingFinished returns true and
        // GameStatistics is set. When FastEnter is off, it also waits for CloudStore,
        // ArchivementManager and FilterWord to report their init finished. The local progress
        // counter rises by 2 at most every 0.05 s and stops at 96: 92, 94, 96.
        int progress = 90;
        float lastCheckProgressTime = Time.realtimeSinceStartup;
        while (!CheckLoadingFinished() || LocalUser.Current.GameStatistics == null ||
            (!GameEnviroment.Instance.FastEnter
                &&
                (!CloudStore.isInitFinished
                || !ArchivementManager.isInitFinished
                || !FilterWord.isInitFinished)))
        {
            if (FtueManager.Instance != null)
            {
                if (FtueManager.IsNeedReload())
                {
                    FtueManager.Instance.InitFtue();
                }
            }
            if (LocalUser.Current.GameStatistics == null)
            {
                UnityEngine.Debug.Log("LocalUser.Current.GameStatistics == null");
            }
            UnityEngine.Debug.Log("************** wait async loading ServerManager.isInitFinished = " + CloudStore.isInitFinished + " ArchivementManager.isInitFinished = " + ArchivementManager.isInitFinished + " FilterWord.isInitFinished = " + FilterWord.isInitFinished);
            if (Time.realtimeSinceStartup - lastCheckProgressTime > 0.05f)
            {
                if (progress < 96)
                {
                    progress += 2;
                }
                lastCheckProgressTime = Time.realtimeSinceStartup;
            }
            yield return new WaitForEndOfFrame();
        }

        OnLoadingSteps(6);

        // Runs only after the wait, when statistics and achievements are both ready.
        if (!GameEnviroment.Instance.FastEnter)
        {
            LocalUser.Current.GameStatistics.Init();
            ArchivementManager.Instance.RefreshArchivement();
        }

        SetLoadingProgress(98);
        yield return 0;

        // The switch to the Login state goes through DoCreateState, which builds
        // LoginStateDefaultImpl.
        ChangeState((int)StateEnum.Login);


        SetLoadingProgress(100);
        yield return 0;

        GlobalVars.CurAppFlow = TAppFlow.LoginScreen;

        // Skips the login window for a player still on stage 1, a player already signed in
        // socially, the low effect level, or when the login UI is disabled. On this path
        // InitFinished is set before EnterGame, so the pause and quit handlers become active.
        if (LocalUser.Current.StageAvailableCount == 1 || (SocialLoginManager.Instance != null && SocialLoginManager.Instance.HasLogined())
            || GameEnviroment.Instance.EffectLevel == 0
            || !GameEnviroment.Instance.useLoginUI)
        {
            GlobalVars.InitFinished = true;
            UILogin.EnterGame(null);
        }
        else
        {
            var loginUI = UIWindowManager.Singleton.GetUIWindow<UILogin>();
            loginUI.ShowWindow();
            if (GlobalVars.UseMusic)
            {
                AudioController.PlayMusic("MapMusic");
            }
        }
        // Loading has ended: the login window or the map takes the loading panel's place.
        GameObject.Find("LoadingPanel").SetActive(false);

        if (PetManager.Singleton != null)
        {
            PetManager.Singleton.InitStage2();
        }

        // The loading flag is set last, so DoFixedUpdate starts ticking managers only after every
        // step above has completed.
        LoadServerLocalization();
        ResetCustomDimensions();
        m_bLoadingFinished = true;
    }

    /// <summary>
    /// Sets three analytics dimensions: A/B group, coin bucket and stage bucket. Coins: 0 gives
    /// Coins0, 120 gives Coins90-150, 950 gives Coins901-1000, and 5000 or a negative count falls
    /// through to the final branch. Stages use bands of 20 and then 40, so 85 gives Stage81-120,
    /// and 0 or anything above 1320 sets no stage dimension.
    /// </summary>
    public static void ResetCustomDimensions()
    {
        if (GlobalVars.ABTest == 0)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension01("UserA");
        }
        else
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension01("UserB");
        }

        //Coins
        if (LocalUser.Current.Coins == 0)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension02("Coins0");
        }
        else if (LocalUser.Current.Coins > 0 && LocalUser.Current.Coins <= 90)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension02("Coins1-89");
        }
        else if (LocalUser.Current.Coins > 90 && LocalUser.Current.Coins <= 150)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension02("Coins90-150");
        }
        else if (LocalUser.Current.Coins > 150 && LocalUser.Current.Coins <= 200)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension02("Coins151-200");
        }
        else if (LocalUser.Current.Coins > 200 && LocalUser.Current.Coins <= 250)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension02("Coins201-250");
        }
        else if (LocalUser.Current.Coins > 250 && LocalUser.Current.Coins <= 300)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension02("Coins251-300");
        }
        else if (LocalUser.Current.Coins > 300 && LocalUser.Current.Coins <= 350)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension02("Coins301-350");
        }
        else if (LocalUser.Current.Coins > 350 && LocalUser.Current.Coins <= 400)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension02("Coins351-400");
        }
        else if (LocalUser.Current.Coins > 400 && LocalUser.Current.Coins <= 450)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension02("Coins401-450");
        }
        else if (LocalUser.Current.Coins > 450 && LocalUser.Current.Coins <= 500)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension02("Coins451-500");
        }
        else if (LocalUser.Current.Coins > 500 && LocalUser.Current.Coins <= 550)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension02("Coins501-550");
        }
        else if (LocalUser.Current.Coins > 550 && LocalUser.Current.Coins <= 600)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension02("Coins551-600");
        }
        else if (LocalUser.Current.Coins > 600 && LocalUser.Current.Coins <= 650)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension02("Coins601-650");
        }
        else if (LocalUser.Current.Coins > 650 && LocalUser.Current.Coins <= 700)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension02("Coins651-700");
        }
        else if (LocalUser.Current.Coins > 700 && LocalUser.Current.Coins <= 750)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension02("Coins701-750");
        }
        else if (LocalUser.Current.Coins > 750 && LocalUser.Current.Coins <= 800)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension02("Coins751-800");
        }
        else if (LocalUser.Current.Coins > 800 && LocalUser.Current.Coins <= 850)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension02("Coins801-850");
        }
        else if (LocalUser.Current.Coins > 850 && LocalUser.Current.Coins <= 900)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension02("Coins851-900");
        }
        else if (LocalUser.Current.Coins > 900 && LocalUser.Current.Coins <= 1000)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension02("Coins901-1000");
        }
        else if (LocalUser.Current.Coins > 1000 && LocalUser.Current.Coins <= 1500)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension02("Coins1001-1500");
        }
        else if (LocalUser.Current.Coins > 1500 && LocalUser.Current.Coins <= 2000)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension02("Coins1501-2000");
        }
        else if (LocalUser.Current.Coins > 2000 && LocalUser.Current.Coins <= 2500)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension02("Coins2001-2500");
        }
        else if (LocalUser.Current.Coins > 2500 && LocalUser.Current.Coins <= 3000)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension02("Coins2501-3000");
        }
        else
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension02("Coins3001-99999");
        }

        //Stage
        if (LocalUser.Current.StageAvailableCount > 0 && LocalUser.Current.StageAvailableCount <= 20)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension03("Stage1-20");
        }
        else if (LocalUser.Current.StageAvailableCount > 20 && LocalUser.Current.StageAvailableCount <= 40)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension03("Stage21-40");
        }
        else if (LocalUser.Current.StageAvailableCount > 40 && LocalUser.Current.StageAvailableCount <= 80)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension03("Stage41-80");
        }
        else if (LocalUser.Current.StageAvailableCount > 80 && LocalUser.Current.StageAvailableCount <= 120)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension03("Stage81-120");
        }
        else if (LocalUser.Current.StageAvailableCount > 120 && LocalUser.Current.StageAvailableCount <= 160)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension03("Stage121-160");
        }
        else if (LocalUser.Current.StageAvailableCount > 160 && LocalUser.Current.StageAvailableCount <= 200)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension03("Stage161-200");
        }
        else if (LocalUser.Current.StageAvailableCount > 200 && LocalUser.Current.StageAvailableCount <= 240)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension03("Stage201-240");
        }
        else if (LocalUser.Current.StageAvailableCount > 240 && LocalUser.Current.StageAvailableCount <= 280)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension03("Stage241-280");
        }
        else if (LocalUser.Current.StageAvailableCount > 280 && LocalUser.Current.StageAvailableCount <= 320)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension03("Stage281-320");
        }
        else if (LocalUser.Current.StageAvailableCount > 320 && LocalUser.Current.StageAvailableCount <= 360)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension03("Stage321-360");
        }
        else if (LocalUser.Current.StageAvailableCount > 360 && LocalUser.Current.StageAvailableCount <= 400)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension03("Stage361-400");
        }
        else if (LocalUser.Current.StageAvailableCount > 400 && LocalUser.Current.StageAvailableCount <= 440)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension03("Stage401-440");
        }
        else if (LocalUser.Current.StageAvailableCount > 440 && LocalUser.Current.StageAvailableCount <= 480)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension03("Stage441-480");
        }
        else if (LocalUser.Current.StageAvailableCount > 480 && LocalUser.Current.StageAvailableCount <= 520)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension03("Stage481-520");
        }
        else if (LocalUser.Current.StageAvailableCount > 520 && LocalUser.Current.StageAvailableCount <= 560)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension03("Stage521-560");
        }
        else if (LocalUser.Current.StageAvailableCount > 560 && LocalUser.Current.StageAvailableCount <= 600)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension03("Stage561-600");
        }
        else if (LocalUser.Current.StageAvailableCount > 600 && LocalUser.Current.StageAvailableCount <= 640)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension03("Stage601-640");
        }
        else if (LocalUser.Current.StageAvailableCount > 640 && LocalUser.Current.StageAvailableCount <= 680)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension03("Stage641-680");
        }
        else if (LocalUser.Current.StageAvailableCount > 680 && LocalUser.Current.StageAvailableCount <= 720)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension03("Stage681-720");
        }
        else if (LocalUser.Current.StageAvailableCount > 720 && LocalUser.Current.StageAvailableCount <= 760)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension03("Stage721-760");
        }
        else if (LocalUser.Current.StageAvailableCount > 760 && LocalUser.Current.StageAvailableCount <= 800)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension03("Stage761-800");
        }
        else if (LocalUser.Current.StageAvailableCount > 800 && LocalUser.Current.StageAvailableCount <= 840)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension03("Stage801-840");
        }
        else if (LocalUser.Current.StageAvailableCount > 840 && LocalUser.Current.StageAvailableCount <= 880)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension03("Stage841-880");
        }
        else if (LocalUser.Current.StageAvailableCount > 880 && LocalUser.Current.StageAvailableCount <= 920)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension03("Stage881-920");
        }
        else if (LocalUser.Current.StageAvailableCount > 920 && LocalUser.Current.StageAvailableCount <= 960)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension03("Stage921-960");
        }
        else if (LocalUser.Current.StageAvailableCount > 960 && LocalUser.Current.StageAvailableCount <= 1000)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension03("Stage961-1000");
        }
        else if (LocalUser.Current.StageAvailableCount > 1000 && LocalUser.Current.StageAvailableCount <= 1040)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension03("Stage1001-1040");
        }
        else if (LocalUser.Current.StageAvailableCount > 1040 && LocalUser.Current.StageAvailableCount <= 1080)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension03("Stage1041-1080");
        }
        else if (LocalUser.Current.StageAvailableCount > 1080 && LocalUser.Current.StageAvailableCount <= 1120)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension03("Stage1081-1120");
        }
        else if (LocalUser.Current.StageAvailableCount > 1120 && LocalUser.Current.StageAvailableCount <= 1160)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension03("Stage1121-1160");
        }
        else if (LocalUser.Current.StageAvailableCount > 1160 && LocalUser.Current.StageAvailableCount <= 1200)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension03("Stage1161-1200");
        }
        else if (LocalUser.Current.StageAvailableCount > 1200 && LocalUser.Current.StageAvailableCount <= 1240)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension03("Stage1201-1240");
        }
        else if (LocalUser.Current.StageAvailableCount > 1240 && LocalUser.Current.StageAvailableCount <= 1280)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension03("Stage1241-1280");
        }
        else if (LocalUser.Current.StageAvailableCount > 1280 && LocalUser.Current.StageAvailableCount <= 1320)
        {
            GameAnalyticsSDK.Wrapper.GA_Wrapper.SetCustomDimension03("Stage1281-1320");
        }
    }

    /// <summary>
    /// Always true in this class. A subclass override that returns false holds the LoadingRes wait
    /// loop open.
    /// </summary>
    public virtual bool CheckLoadingFinished()
    {
        return true;
    }

    /// <summary>
    /// Starts an asynchronous scene load. When it completes, the current game state's OnLoadLevel
    /// is called.
    /// </summary>
    public void LoadLevel(string levelName)
    {
        StartCoroutine(LoadLevelEnumerator(levelName));
    }

    public IEnumerator LoadLevelEnumerator(string levelName)
    {
        AsyncOperation async = SceneManager.LoadSceneAsync(levelName);
        yield return async;
        Debug.Log("Loading complete");
        mCurGameState.OnLoadLevel();
    }

    /// <summary>
    /// Offline mode takes the offline path. Otherwise login is attempted only when some network is
    /// reachable, so with no network and offline mode off nothing happens. Any exception is logged
    /// as a warning, and LoadingRes carries on.
    /// </summary>
    protected void TryToLogin()
    {
        try
        {
            if (GameEnviroment.Instance.OffLineMode)
            {
                CloudLoginManager.Instance.OffLineMode();
            }
            else if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                GlobalVars.LoginTryCount++;
                GlobalVars.LoginStartTime = Timer.GetSysTimeSinceStartUp();
                if (GameEnviroment.Instance.EnableGA)
                {
                    GameAnalyticsSDK.Wrapper.GA_Wrapper.AddDesignEvent("LoginTrack:TryTo Login", null);
                }

                if (UIWindowManager.Singleton != null)
                {
                    UIWindowManager.Singleton.GetUIWindow<UICloudConnect>().ShowWifiState();
                }
                // The device id is set up before AutoLogin runs. Social login is repeated only for
                // a player who was already signed in.
                CloudLoginManager.SetupDeviceId();
                CloudLoginManager.Instance.AutoLogin();
                if (SocialLoginManager.Instance.HasLogined())
                {
                    SocialLoginManager.Instance.Login(null, null, -1);
                }
            }
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogWarning("Can't connect to Kii Cloud" + e.Message + "  " + e.StackTrace);
        }
    }

    /// <summary>
    /// A missing PlayTime key marks the first launch. On that launch the start date is stored with
    /// the invariant culture, so parsing it later does not depend on the device locale. Shader
    /// effects are enabled only with shader level 30 or higher and EffectLevel 1.
    /// </summary>
    protected void CheckFirstRun()
    {
        try
        {
            if (!DB.HasKey("PlayTime"))
            {
                DB.SetString("StartDate", Convert.ToString(DateTime.Now, CultureInfo.InvariantCulture));
                UnityEngine.Debug.Log("Shader Level = " + SystemInfo.graphicsShaderLevel);
                var shaderLevel = SystemInfo.graphicsShaderLevel;

                if (shaderLevel >= 30 && GameEnviroment.Instance.EffectLevel == 1)
                {
                    UnityEngine.Debug.Log("Open Shader Effects");
                    GameEnviroment.Instance.UseShaderEffects = true;
                    DB.SetInt("MoreEffect", 1);
                }
                else
                {
                    UnityEngine.Debug.Log("Close Shader Effects");
                    GameEnviroment.Instance.UseShaderEffects = false;
                    DB.SetInt("MoreEffect", 0);
                }
                DB.SetFloat("PlayTime", 0);
            }
            else if (DB.HasKey("StartDate"))
            {
                string startDate = DB.GetString("StartDate");
                DateTime date = Convert.ToDateTime(startDate, CultureInfo.InvariantCulture);
                // Duration() keeps the span non-negative even when the device clock is behind the
                // stored date. PlayDays truncates, so 10.7 days gives 10.
                TimeSpan playTimeSpan = DateTime.Now.Subtract(date).Duration();
                GlobalVars.PlayDays = (int)playTimeSpan.TotalDays;
            }
        }
        catch (Exception e)
        {
            UnityEngine.Debug.Log(e.Message);
        }

        // Music and SFX are on when the keys are absent. Otherwise only a stored 1 means on.
        if (!DB.HasKey("Music"))
        {
            DB.SetInt("Music", 1);
            DB.SetInt("SFX", 1);
            GlobalVars.UseMusic = true;
            GlobalVars.UseSFX = true;
        }
        else
        {
            GlobalVars.UseMusic = DB.GetInt("Music") == 1;
            GlobalVars.UseSFX = DB.GetInt("SFX") == 1;
        }
        AudioController.Instance.musicEnabled = GlobalVars.UseMusic;


        // A missing key means level comments are on. Any stored value other than 0 also means on.
        if (!DB.HasKey("UseLevelCommmet"))
        {
            GlobalVars.UseLevelCommmet = true;
        }
        else
        {
            GlobalVars.UseLevelCommmet = !(DB.GetInt("UseLevelCommmet") == 0);
        }
    }

    /// <summary>
    /// Builds the game area once under the center game anchor and returns the cached object on
    /// later calls. BgDust is created inactive under the game camera only during that first build.
    /// </summary>
    public GameObject LoadGameArea()
    {
        UnityEngine.Debug.Log("Load game area");
        if (m_gameArea != null)
        {
            return m_gameArea;
        }
        GameObject gameAreaObject = Instantiate(Resources.Load("StartObjects/GameArea")) as GameObject;
        gameAreaObject.transform.parent = UIWindowManager.Singleton.GameAnchorObject[(int)UIWindowManager.Anchor.Center].transform;
        gameAreaObject.name = "GameArea";
        gameAreaObject.SetActive(true);
        gameAreaObject.transform.localPosition = Vector3.zero;
        gameAreaObject.transform.localScale = Vector3.one;
        m_gameArea = gameAreaObject;

        GameObject bgDust = Instantiate(Resources.Load("StartObjects/BgDust")) as GameObject;
        if (bgDust != null)
        {
            bgDust.transform.parent = GlobalVars.cameraGame.transform;
            bgDust.name = "BgDust";
            bgDust.SetActive(false);
            bgDust.transform.localPosition = Vector3.zero;
            bgDust.transform.localScale = Vector3.one;
        }

        UnityEngine.Debug.Log("Load game area finished");
        return gameAreaObject;

    }

    /// <summary>
    /// Takes progress on a 0 to 100 scale. The head's x is the bar's x plus scale × width ×
    /// progress / 100. With the bar at -300, a width of 600, a scale of 1 and progress 40, the head
    /// moves to -60. OnProgressed is called last.
    /// </summary>
    protected void SetLoadingProgress(float progress)
    {
        LoadingProgress = progress;
        m_loadingBar.fillAmount = progress / 100;
        if (m_loadingHead != null)
        {
            float pos = m_loadingBar.transform.localPosition.x;
            pos += m_loadingBar.transform.localScale.x * m_loadingBar.width * progress / 100f;
            m_loadingHead.LocalPositionX(pos);
        }
        OnProgressed(progress);
    }

    protected virtual void OnProgressed(float progress)
    {
    }

    /// <summary>
    /// Increments OpenGameCount on every launch. On the same day, LoginCountToday goes up by one.
    /// On a new day the count resets to 0, VideoDaily is cleared, and the new day is stored.
    /// EveryDayFlag is cleared whenever the stored day changes.
    /// </summary>
    protected void RefreshLoginCount()
    {
        DB.SetInt("OpenGameCount", DB.GetInt("OpenGameCount", 0) + 1);

        var lastLastDay = LocalUser.Current.LastLoginDay;

        if (GlobalVars.TimeNow.DayOfYear == LocalUser.Current.LastLoginDay)
        {
            LocalUser.Current.LoginCountToday = DB.GetInt("LoginCountToday");
            LocalUser.Current.LoginCountToday++;
            DB.SetInt("LoginCountToday", LocalUser.Current.LoginCountToday);
        }
        else
        {
            DB.DeleteKey("VideoDaily");

            LocalUser.Current.LastLoginDay = GlobalVars.TimeNow.DayOfYear;
            LocalUser.Current.LoginCountToday = 0;
            DB.SetInt("LoginCountToday", LocalUser.Current.LoginCountToday);
            DB.SetInt("LastLoginDay", LocalUser.Current.LastLoginDay);
        }

        if (lastLastDay != LocalUser.Current.LastLoginDay)
        {
            DB.DeleteKey("EveryDayFlag");
        }

        // The streak grows only when today's day of year is exactly the previous one plus 1. Days
        // 41 then 42 add one, and days 40 then 42 reset to 1. Day 365 followed by day 1 also
        // resets to 1.
        if (LocalUser.Current.CheckEveryDayFlag("ContinuousLogin"))
        {
            LocalUser.Current.ContinuousLoginCount = DB.GetInt("ContinuousLoginCount", 0);
            if (lastLastDay + 1 == LocalUser.Current.LastLoginDay)
            {
                LocalUser.Current.ContinuousLoginCount++;
                DB.SetInt("ContinuousLoginCount", LocalUser.Current.ContinuousLoginCount);
            }
            else
            {
                LocalUser.Current.ContinuousLoginCount = 1;
                DB.SetInt("ContinuousLoginCount", LocalUser.Current.ContinuousLoginCount);
            }
            UnityEngine.Debug.Log("Continue Login Count:" + LocalUser.Current.ContinuousLoginCount);
        }
    }

    /// <summary>
    /// Returns a jar:file URL made from Application.dataPath plus "!/assets", the form used for
    /// files packed inside an Android APK, and logs it.
    /// </summary>
    public static string GetStreamingAssetsPath()
    {
        string str = "file://" + Application.streamingAssetsPath;
        str = "jar:file://" + Application.dataPath + "!/assets";
        UnityEngine.Debug.Log("**************base_path=" + str);
        return str;
    }

    /// <summary>
    /// Has no body in this class. LoadingRes calls it just before the 5% mark.
    /// </summary>
    protected void InitAnalytics()
    {
    }

    /// <summary>
    /// Applies a server copy of the current language only when FastEnter is off and the downloaded
    /// config has a string keyed by that language. The string is passed to Localization as UTF-8
    /// bytes.
    /// </summary>
    protected void LoadServerLocalization()
    {
        string content;
        if (!GameEnviroment.Instance.FastEnter && CloudLoginManager.Instance.GetConfigString(Localization.language, out content))
        {
            byte[] bytes = Encoding.UTF8.GetBytes(content);
            Localization.Set(Localization.language, bytes);
        }
    }

    /// <summary>
    /// Creates the ad adapter. The pause and quit handlers check GlobalVars.Ads against this type
    /// before forwarding lifecycle calls, so an override that returns another type skips those
    /// calls.
    /// </summary>
    protected virtual void InitAdsAdapter()
    {
        GlobalVars.Ads = new LandeTroAdapter();
    }
}
