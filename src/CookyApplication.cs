/*
 * Drives start-up, loading and pause/resume for the match-3 game, on top of Match3Application.
 * Init starts the analytics, attribution and crash SDKs, then shows the loading panel before
 * handing over to base.Init. The overridden loading hooks load local data, level config and the
 * banner in numbered steps, and animate the loading head until loading finishes. On pause it stops
 * music and sends a stats event. On resume it reactivates Facebook, restarts the music that fits
 * the current flow, and tries an interstitial ad half a second later.
 */
using Facebook.Unity;
using Adsforce;
using GameAnalyticsSDK;
using System;
using UnityEngine;
using UnityEngine.Analytics;

public class CookyApplication : Match3Application
{
    public Rect cameraRect;
    /// <summary>
    /// Empty until a resume with OpenUpltvCloud on sets it to "wakeUp". Nothing here clears it, so
    /// later resumes pass the same value to ShowInsertAD.
    /// </summary>
    private string wakeUp = string.Empty;
    public override void Init()
    {
        GameAnalytics.Initialize();

        //AppsFlyer分析
        AppsFlyer.setCollectIMEI(false);
        
        // IMEI and Android ID collection are both turned off before AppsFlyer.init, so the
        // settings are in place when it starts.
        AppsFlyer.setCollectAndroidID(false);

        AppsFlyer.init(GameEnviroment.Instance.AppsFlyerKey);

        //初始化HolaAnalysis
        HolaAnalysis.Instance.onCreate();

        //Adsforce
        if (GameEnviroment.Instance.CurSkin == SkinName.FarmCrush)
        {
            // Each listed skin passes its own key, and JellyJam uses a different tracking host. A
            // skin not listed here gets no Adsforce setup at all.
            AdsforceApi.initAdsforceSDK("ADSFORCE_APP_ID_A", "ADSFORCE_PUBLIC_KEY_FARMCRUSH", "https://adv-track.adsforce.io", "32400");
        }
        else if (GameEnviroment.Instance.CurSkin == SkinName.JellyJam)
        {
            AdsforceApi.initAdsforceSDK("ADSFORCE_APP_ID_B", "ADSFORCE_PUBLIC_KEY_JELLYJAM", "https://adv-track.xhance.io", "32400");
        }
        else if (GameEnviroment.Instance.CurSkin == SkinName.JewelTemple)
        {
            AdsforceApi.initAdsforceSDK("ADSFORCE_APP_ID_A", "ADSFORCE_PUBLIC_KEY_JEWELTEMPLE", "https://adv-track.adsforce.io", "32400");
        }
        else if (GameEnviroment.Instance.CurSkin == SkinName.DessertCrush)
        {
            AdsforceApi.initAdsforceSDK("ADSFORCE_APP_ID_A", "ADSFORCE_PUBLIC_KEY_DESSERTCRUSH", "https://adv-track.adsforce.io", "32400");
        }
        else if (GameEnviroment.Instance.CurSkin == SkinName.JewelCrush)
        {
            AdsforceApi.initAdsforceSDK("ADSFORCE_APP_ID_A", "ADSFORCE_PUBLIC_KEY_JEWELCRUSH", "https://adv-track.adsforce.io", "32400");
        }

        // Crash reporting starts only after the analytics and attribution SDKs are set up.
        BuglyInitor.Init();

        // Ticker 1 measures the loading-panel steps below, with each LogTick recording the time
        // since it started.
        Timer.StartTicker(1);
        // If "NGUIRootUI" is not in the scene, Find returns null and the parenting below throws.
        GameObject rootUI = GameObject.Find("NGUIRootUI");
        Timer.LogTick(1, "Loading Step 1");
        string prefabName = "LoadingPanel";
        var panelPrefab = Resources.Load("UIPerfab/" + prefabName);
        Timer.LogTick(1, "Loading Step 2");
        // The cast with "as" gives null if the loaded resource is missing or is not a GameObject,
        // which makes the next line throw.
        GameObject panel = UnityEngine.Object.Instantiate(panelPrefab) as GameObject;
        // After reparenting, position and scale are reset so the panel sits at the root's origin
        // at unit scale.
        panel.transform.parent = rootUI.transform;
        panel.transform.localPosition = Vector3.zero;
        panel.transform.localScale = Vector3.one;
        // Instantiate names the copy with a "(Clone)" suffix; this sets it back to the plain
        // prefab name.
        panel.name = prefabName;
        Timer.LogTick(1, "Loading Step 3");

        // The base init runs only once the loading panel exists under the UI root.
        base.Init();

        AnalyticsEvent.debugMode = true;

        // Nested dictionary lookup by skin, then editor channel; it throws KeyNotFoundException if
        // either key is missing.
        var unityAnalytics = GameEnviroment.Instance.m_unityAnalyticsMap[GameEnviroment.Instance.CurSkin][GameEnviroment.Instance.EditorChannel];
        Debug.Log("Unity Project:" + unityAnalytics.Name + "  id:" + unityAnalytics.Id);
        if (GameEnviroment.Instance.HoldingBannerInGame)
        {
            GameObject bottomAnchor = GameObject.Find("NGUIRootUI/BottomAnchor");
            var top = UIToolkits.FindChild(bottomAnchor.transform, "BannerBar");
            if (top != null)
            {
                top.gameObject.SetActive(true);
                UISprite sprite = top.FindChild<UISprite>("BannerBar");

                // Banner height is 7% of the screen height, truncated to an int. At 1920 px that
                // gives 134, and the sprite is moved down by 134.4.
                sprite.height = (int)(0.07f * Screen.height);
                sprite.transform.LocalPositionY(-0.07f * Screen.height);
            }
        }

        // The T01 event is sent last, after every step of Init has completed.
        HolaAnalysis.Instance.track("T01");
    }

    /// <summary>
    /// Runs the base load, then applies this game's defaults on top of it.
    /// </summary>
    public override void LoadLocalData()
    {
        base.LoadLocalData();
        // All three start-stage item slots are cleared to None on every load, whatever was chosen
        // before.
        for (int i = 0; i < 3; i++)
        {
            GlobalVars.StartStageItem[i] = PurchasedItem.None;
        }

        LocalUser.Current.LukyDrawWithGoldCount = DB.GetInt("LukyDrawWithGoldCount");

        // The low-coins time is stored only the first time coins are below 100. With 80 coins and
        // no key, the current ticks are saved; later loads keep that first value.
        if (DB.GetInt("Coins") < 100 && !DB.HasKey("LowCoinsTime"))
        {
            DB.SetLong("LowCoinsTime", GlobalVars.TimeNow.Ticks);
        }
    }

    public override void EnterLoading()
    {
        base.EnterLoading();

        // The HUD manager is built on entering loading; the instance is not kept here.
        new CookyHudManager();

        // Applies only to DessertCrush with a logged-in social account and a previous version from
        // 1 to 80. For example, 80 cancels the login, while 81 or 0 does not.
        if (GameEnviroment.Instance.CurSkin == SkinName.DessertCrush && SocialLoginManager.Instance.HasLogined() &&
            GlobalVars.LastClientVersionNumber <= 80 && GlobalVars.LastClientVersionNumber > 0)
        {
            // 如果是版本升级
            SocialLoginManager.Instance.CancelSDKLogin();
        }
    }

    /// <summary>
    /// The base step runs first, then this game's work for that step. Steps 2, 3 and 5 add nothing.
    /// </summary>
    public override void OnLoadingSteps(int step)
    {
        base.OnLoadingSteps(step);
        if (step == 1)
        {
            Debug.Log("GA Game Version step 2:" + GameEnviroment.Instance.GAVersion);
            new CookyNotification();
            CapsConfig.Instance.LoadHardScores();

        }
        else if (step == 2)
        {

        }
        else if (step == 3)
        {

        }
        else if (step == 4)
        {
            // Step 4 loads the level configuration tables from CapsConfig, one after another.
            CapsConfig.Instance.LoadBigGridsData();
            CapsConfig.Instance.LoadHardLevel();
            CapsConfig.Instance.LoadGameDifficultys();
            CapsConfig.Instance.LoadLevelMap();
            CapsConfig.Instance.LoadPayScores();
            CapsConfig.Instance.LoadFailedTime();

        }
        else if (step == 5)
        {

        }
        else if (step == 6)
        {
            // The banner is shown only when the banner is enabled in-game and remove-ads has not
            // been bought.
            if (GameEnviroment.Instance.HoldingBannerInGame&&!GlobalVars.Ads.HasBuyRemoveAds)
            {
                GlobalVars.Ads.ShowBanner();
            }
            
            // The AppsFlyer customer id is taken from the HolaAnalysis openId at the last loading
            // step.
            AppsFlyer.setCustomerUserID(HolaAnalysis.Instance.openId);
        }
    }

    protected override void OnProgressed(float progress)
    {
        // The progress argument is ignored, and LoadingProgress (0 to 100) is used instead. At 50
        // the head sits at loadingStartX plus half of loadingBarLength.
        m_loadingHead.transform.LocalPositionX(loadingStartX + LoadingProgress / 100f * loadingBarLength);
    }

    protected override void DoUpdate()
    {
        // While loading, only the head spins and the base update is skipped; after loading, the
        // base update and the riddle manager run instead.
        if (!m_bLoadingFinished)
        {
            // rotate loading ball
            float degree = 3000 * Time.realtimeSinceStartup;
            // The angle is -7.2 degrees per progress percent minus 30 degrees per second of real
            // time. At progress 50 and 2 s, that is (-36000 - 6000) / 100 = -420.
            m_loadingHead.transform.localRotation = Quaternion.Euler(0, 0, (-720 * Match3Application.LoadingProgress - degree) / 100f);
        }
        else
        {
            base.DoUpdate();
            if (RiddleManager.Singleton != null)
                RiddleManager.Singleton.Update();
        }
    }

    private void OnRate()
    {
    }

    private void OnPromptForRating()
    {
    }

    public override void OnApplicationPause(bool bPause)
    {
        // Pause and resume are ignored until initialization has finished, including the base
        // handling.
        if (!GlobalVars.InitFinished)
            return;
        base.OnApplicationPause(bPause);

        if (bPause)
        {
            if (GlobalVars.UseMusic)
            {
                AudioController.StopMusic();
            }

            if (CloudLoginManager.Instance != null && CloudLoginManager.Instance.CurrLoginState == KiiLoginState.LoginSuccess)
            {
                // The stats are packed as "[U:id`A:coins`C:stages`D:plays`E:used items^]", where E
                // is the sum of all used-item counts. A user without a successful cloud login is
                // reported as U:0.
                HolaAnalysis.Instance.trackString("T0F", "[U:" + CloudLoginManager.Instance.CurrentUser.UserId
                    + "`A:" + LocalUser.Current.Coins
                    + "`C:" + LocalUser.Current.StageAvailableCount
                    + "`D:" + LocalUser.Current.GameStatistics.PlayCount
                    + "`E:" + TypeExtend.Sum(LocalUser.Current.GameStatistics.UsedItems) + "^]");
            }
            else
            {
                HolaAnalysis.Instance.trackString("T0F", "[U:0"
                    + "`A:" + LocalUser.Current.Coins
                    + "`C:" + LocalUser.Current.StageAvailableCount
                    + "`D:" + LocalUser.Current.GameStatistics.PlayCount
                    + "`E:" + TypeExtend.Sum(LocalUser.Current.GameStatistics.UsedItems) + "^]");
            }
        }
        else
        {
            // Facebook activation is recorded on each resume; if the SDK is not yet initialized,
            // it is initialized first and activated in the callback.
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
            }
            else
            {
                //Handle FB.Init
                FB.Init(() => {
                    FB.ActivateApp();
                });
            }

            if (GlobalVars.UseMusic)
            {
                // The track is chosen by app flow. Challenge screen, game modes, a visible comic
                // and anything else each get their own music, and game modes delegate to
                // GameLogic.
                if (GlobalVars.CurAppFlow == TAppFlow.ChallengeScreen)
                {
                    AudioController.PlayMusic("ChallengeUI");
                }
                else if (GlobalVars.CurAppFlow == TAppFlow.GameMode_Challenge || GlobalVars.CurAppFlow == TAppFlow.GameMode_Normal
                         || GlobalVars.CurAppFlow == TAppFlow.GameMode_Riddle)
                {
                    if (GameLogic.Singleton != null)
                        GameLogic.Singleton.PlayMusic();
                }
                else if (UIWindowManager.Singleton != null && UIWindowManager.Singleton.IsVisible<UIComic>())
                {
                    AudioController.PlayMusic("StartComic");
                }
                else
                {
                    AudioController.PlayMusic("MapMusic");
                }
            }

            //发送活动参数
            if (GameEnviroment.Instance.OpenUpltvCloud)
            {
                // The wake-up flag is set before the delayed call so the ad request below carries
                // it.
                wakeUp = "wakeUp";
            }
            // The ad check runs 0.5 s after resume. It is skipped when remove-ads was bought.
            Timer.AddDelayFunc(0.5f,()=>{
                if (!GlobalVars.Ads.HasBuyRemoveAds)
                {
                    // Without OpenUpltvCloud, the ad needs at least 25 available stages. With 24
                    // it returns without showing anything or logging.
                    if (!GameEnviroment.Instance.OpenUpltvCloud && LocalUser.Current.StageAvailableCount < 25)
                    {
                        return;
                    }

                    // Whether the interstitial showed or failed, a GameAnalytics design event and
                    // a Unity Analytics event are logged, but only when GA is enabled.
                    if (GlobalVars.Ads.ShowInsertAD(false,wakeUp))
                    {
                        if (GameEnviroment.Instance.EnableGA)
                        {
                            GameAnalyticsSDK.Wrapper.GA_Wrapper.AddDesignEvent("Ads:Insert:WakeUp", null);
                            AnalyticsEvent.Custom("Ads:WakeUp");
                        }
                    }
                    else
                    {
                        if (GameEnviroment.Instance.EnableGA)
                        {
                            GameAnalyticsSDK.Wrapper.GA_Wrapper.AddDesignEvent("Ads:Insert:WakeUpFailed", null);
                            AnalyticsEvent.Custom("Ads:WakeUpFailed");
                        }
                    }

                }
            });
           
        }
    }
}
