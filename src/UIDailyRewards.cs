/*
 * Shows a seven-day sign-in reward board. On creation it binds the seven day boards and the
 * buttons, and reads the reward table text into a day-indexed array; Refresh then redraws claimed,
 * current and upcoming days from LocalUser's CanGetDailyReward result. A claim runs
 * GetDailyReward, which grants the first reward of the current slot with a fly animation, saves
 * and uploads the claim, then redraws. The same method runs again after a rewarded video as a
 * second grant. The persisted VideoDaily flag, once that second grant sets it, stops the window
 * from offering the video again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GameAnalyticsSDK.Wrapper;
using UnityEngine;
using UnityEngine.Analytics;

public class UIDailyRewards : UIWindow
{
    private UILabel m_okBtnLabel;
    private UIButton m_closeBtn;
    private UIButton m_okBtn;
    private UIButton m_doubleBtn;

    /// <summary>
    /// Reward rows indexed by day minus one, as read from the table; only the first reward item of
    /// each row is ever granted or displayed.
    /// </summary>
    private RewardData[] m_dailyRewards = new RewardData[7];
    /// <summary>
    /// Board transforms Day1Board to Day7Board at indices 0 to 6; the same index picks the reward
    /// row and the origin of the fly effect.
    /// </summary>
    private Transform[] m_dailyRewardsTrans = new Transform[7];
    /// <summary>
    /// Ad placement id, static and so shared by all instances; it stays empty unless OpenUpltvCloud
    /// is on at creation, and every ad availability check and ad call passes it.
    /// </summary>
    public static string videoId = "";

    /// <summary>
    /// One parsed line of the reward table: its 1-based day and the rewards decoded from the second
    /// column.
    /// </summary>
    private class RewardData
    {
        public int day;
        public GameRewards Rewards;
    }

    #region Inherit

    public override void OnCreate()
    {
        base.OnCreate();

        for (var day = 0; day < 7; day++)
            m_dailyRewardsTrans[day] = GetChildComponent<Transform>("Day" + (day + 1) + "Board");


        m_okBtnLabel = GetChildComponent<UILabel>("OKText");
        m_okBtn = GetChildComponent<UIButton>("OKBtn");
        m_closeBtn = GetChildComponent<UIButton>("CloseBtn");
        m_doubleBtn = GetChildComponent<UIButton>("WatchVideo");

        // OK either closes the window when nothing is claimable, or disables itself before
        // claiming so a second tap cannot start another grant while the first is animating;
        // Refresh and OnShow re-enable it.
        AddChildComponentMouseClick("OKBtn", () =>
        {
            int rewardedDay;
            if (!LocalUser.Current.CanGetDailyReward(out rewardedDay))
            {
                LoginState.Instance.ClosePopUpWindow();
            }
            else
            {
                m_okBtn.isEnabled = false;
                GetDailyReward();
            }
        });
        // The double button first shows the ad prompt. Only when that prompt confirms is the
        // button disabled and the gift ad shown, and the ad's completion callback calls
        // GetDailyReward again, where a false CanGetDailyReward makes it the second grant.
        AddChildComponentMouseClick("WatchVideo", () =>
        {
            UIWindowManager.Singleton.GetUIWindow<UIADVideoTip>().ShowADTip(delegate
            {
                m_doubleBtn.isEnabled = false;
                if (GameEnviroment.Instance.EnableGA)
                {
                    GA_Wrapper.AddDesignEvent("Ads:DailyReward");
                    AnalyticsEvent.Custom("Ads:DailyReward");
                }
                GlobalVars.Ads.ShowGiftAd(delegate { GetDailyReward(); }, videoId);
            }, Localization.Get("UIDailyRewardsTitle"), "Watch AD to earn rewards");
        });

        // Closing reports an analytics event only when the video offer was still open, meaning an
        // ad is available and the VideoDaily flag is unset.
        AddChildComponentMouseClick("CloseBtn", () =>
        {
            BaseApplication.BaseSingleton.mCurGameState.ClosePopUpWindow();
            if (GlobalVars.Ads.IsGiftAdAvailable(videoId) && DB.GetInt("VideoDaily") == 0)
            {
                if (GameEnviroment.Instance.EnableGA)
                {
                    GA_Wrapper.AddDesignEvent("DailyRewards:AdsClose");
                }
            }
        });

        if (GameEnviroment.Instance.OpenUpltvCloud)
        {
            videoId = "dailyReward";
        }

        {
            // Table format: lines starting with // and blank lines are skipped; other lines split
            // on tabs or spaces, with column 0 the 1-based day and column 1 the reward string. For
            // example a line starting with 3 fills m_dailyRewards[2]. Each branch reads the next
            // line, so the loop ends at the end of the text. An empty file leaves all seven rows
            // null.
            string text = ResourceManager.Singleton.LoadTextFile("DailyRewards");
            if (text != "")
            {
                using (StringReader stringReader = new StringReader(text))
                {
                    string line = stringReader.ReadLine();
                    while (line != null)
                    {
                        if (line.StartsWith("//"))
                        {
                            line = stringReader.ReadLine();
                        }
                        else if (string.IsNullOrEmpty(line))
                        {
                            line = stringReader.ReadLine();
                        }
                        else
                        {
                            string[] cols = line.Split(new[]{"\t", " "}, StringSplitOptions.RemoveEmptyEntries);
                            if (cols.Length > 0)
                            {
                                RewardData rewardData = new RewardData();
                                int day = Convert.ToInt32(cols[0]);
                                rewardData.day = day;

                                rewardData.Rewards = CapsConfig.TranslateStrToRewards(cols[1]);
                                m_dailyRewards[day - 1] = rewardData;
                            }

                            line = stringReader.ReadLine();
                        }
                    }
                }
            }
        }

        //Auto rescale
        if (BaseApplication.BaseSingleton.IsWideMode)
        {
            // Wide screens shrink the whole window to 80 percent.
            mUIObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }
    }

    /// <summary>
    /// Grants the reward for the current slot. Without network it only shows a 1.5 second notice
    /// and returns, leaving the OK or double button disabled as the caller set it until the window
    /// is shown again.
    /// </summary>
    private void GetDailyReward()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            InGameNoticeManager.Instance.AddNotice(Localization.Get("NoticeNeedInternet"), 1.5f);
            return;
        }
        int rewardedDay;
        var can = LocalUser.Current.CanGetDailyReward(out rewardedDay);
        // The slot wraps to the week: rewardedDay 9 gives index 2, which is Day3Board.
        int index = rewardedDay % 7;
        if (can)
        {
            // A claim landing on the first slot while PlayDays is positive changes the user's hard
            // score to the LightUser level.
            if (index == 0 && GlobalVars.PlayDays > 0)
            {
                LocalUser.Current.ChangeHardScore(HardScores.LightUser);
            }
            if (GameEnviroment.Instance.EnableGA)
            {
                GA_Wrapper.AddDesignEvent("DailyRewards:Day" + index);
            }
        }
        else
        {
            if (GameEnviroment.Instance.EnableGA)
            {
                GA_Wrapper.AddDesignEvent("DailyRewards:AdsDay" + index);
            }
            // Set before the grant completes, so the completion callbacks below read 1 and close
            // the window instead of offering the video again, and Refresh keeps the double button
            // hidden.
            DB.SetInt("VideoDaily", 1);
        }

        // Close stays disabled during the grant; a completion callback that offers the video, or
        // OnShow, re-enables it.
        m_closeBtn.isEnabled = false;
        Transform trans = m_dailyRewardsTrans[index];
        GameRewards.RewardValue reward = m_dailyRewards[index].Rewards.Items[0];
        // Tags the resource source as Daily before any grant call.
        GlobalVars.ResourceSource = "Daily";
        // Items are added before their fly animation starts, while gold and pet points are added
        // inside a callback delayed by 1 second after their fly effect begins. Each completion
        // offers the video (close and double shown, OK hidden, double centred) only when
        // VideoDaily is unset and an ad is available; otherwise it closes the window.
        if (reward.Type == GameRewardType.Item)
        {
            GameUserItemManager.Instance.AddItem(reward.ItemId, reward.Value, reward.TimeLimit);
            HudManager.Instance.PlayFlyItem(reward.ItemId, trans, reward.Value, () =>
            {
                if (DB.GetInt("VideoDaily") == 0)
                {
                    if (GlobalVars.Ads.IsGiftAdAvailable(videoId))
                    {
                        m_closeBtn.gameObject.SetActive(true);
                        m_closeBtn.isEnabled = true;
                        m_doubleBtn.gameObject.SetActive(true);
                        m_doubleBtn.isEnabled = true;
                        m_okBtn.gameObject.SetActive(false);
                        m_doubleBtn.transform.LocalPositionX(0f);
                    }
                    else
                    {
                        LoginState.Instance.ClosePopUpWindow();
                    }
                }
                else
                {
                    LoginState.Instance.ClosePopUpWindow();
                }
            });
        }
        else if (reward.Type == GameRewardType.Gold)
        {
            HudManager.Instance.PlayFlyEffect(HudFlyEffect.Gold, trans, reward.Value);
            Timer.AddDelayFunc(1f, () =>
            {
                PaymentManager.GetInstance().AddCoins((int) reward.Value, true);
                if (DB.GetInt("VideoDaily") == 0)
                {
                    if (GlobalVars.Ads.IsGiftAdAvailable(videoId))
                    {
                        m_closeBtn.gameObject.SetActive(true);
                        m_closeBtn.isEnabled = true;
                        m_doubleBtn.gameObject.SetActive(true);
                        m_doubleBtn.isEnabled = true;
                        m_okBtn.gameObject.SetActive(false);
                        m_doubleBtn.transform.LocalPositionX(0f);
                    }
                    else
                    {
                        LoginState.Instance.ClosePopUpWindow();
                    }
                }
                else
                {
                    LoginState.Instance.ClosePopUpWindow();
                }
            });
        }
        else if (reward.Type == GameRewardType.PetPoint)
        {
            HudManager.Instance.PlayFlyEffect(HudFlyEffect.PetPoint, trans, reward.Value);
            Timer.AddDelayFunc(1f, () =>
            {
                PetManager.Singleton.AddPetPoint((int) reward.Value);
                if (DB.GetInt("VideoDaily") == 0)
                {
                    if (GlobalVars.Ads.IsGiftAdAvailable(videoId))
                    {
                        m_closeBtn.gameObject.SetActive(true);
                        m_closeBtn.isEnabled = true;
                        m_doubleBtn.gameObject.SetActive(true);
                        m_doubleBtn.isEnabled = true;
                        m_okBtn.gameObject.SetActive(false);
                        m_doubleBtn.transform.LocalPositionX(0f);
                    }
                    else
                    {
                        LoginState.Instance.ClosePopUpWindow();
                        if (GameEnviroment.Instance.EnableGA)
                        {
                            GA_Wrapper.AddDesignEvent("DailyRewards:NoAds");
                        }
                    }
                }
                else
                {
                    LoginState.Instance.ClosePopUpWindow();
                }
            });
        }

        // The claim stamp packs server time as YYMMDD: the two-digit year times 10000, plus the
        // month times 100, plus the day, so month 11 and day 4 add 1104 to the year part.
        LocalUser.Current.DailyGetRewardDay = GlobalVars.ServerTime.Year % 100 * 10000 +
                                              GlobalVars.ServerTime.Month * 100 +
                                              GlobalVars.ServerTime.Day;
        // rewardedDay is stored as CanGetDailyReward returned it; both values are written to DB
        // and then sent with the user data upload.
        LocalUser.Current.DailyRewardedDay = rewardedDay;

        DB.SetInt("DailyRewardedDay", LocalUser.Current.DailyRewardedDay);
        DB.SetInt("DailyGetRewardDay", LocalUser.Current.DailyGetRewardDay);
        CloudLoginManager.Instance.UploadUserData(null, null);

        // Refresh runs at once and re-enables OK, while the delayed callbacks above fire later and
        // override its button layout. The double button is disabled after Refresh because Refresh
        // can enable it from ad availability.
        Refresh();
        m_doubleBtn.isEnabled = false;
    }

    /// <summary>
    /// Sets alpha on every UIWidget found under trans; callers pass 0.5 to dim claimed boards and 1
    /// for the rest.
    /// </summary>
    private void SetRewardsAlpha(Transform trans, float alpha)
    {
        var l = new List<UIWidget>();
        UIToolkits.FindComponents(trans, l);

        foreach (var uiWidget in l)
            uiWidget.alpha = alpha;
    }

    /// <summary>
    /// Redraws all seven boards and the buttons from CanGetDailyReward. With rewardedDay 9 the
    /// index is 2: boards 0 and 1 show as passed; board 2 is selected at full alpha if claimable,
    /// or checked and dimmed if already claimed; boards 3 to 6 show as upcoming.
    /// </summary>
    private void Refresh()
    {
        int rewardedDay;
        var can = LocalUser.Current.CanGetDailyReward(out rewardedDay);
        // While a claim is pending the close button is hidden, so the user has to sign first.
        if (can)
            m_closeBtn.gameObject.SetActive(false);

        var currentIndex = rewardedDay % 7;

        for (var day = 0; day < 7; day++)
        {
            UIMission.RefreshReward(m_dailyRewardsTrans[day], m_dailyRewards[day].Rewards.Items[0]);

            var dayText = UIToolkits.FindComponent<UILabel>(m_dailyRewardsTrans[day], "DayTxt");
            var passText = UIToolkits.FindComponent<UILabel>(m_dailyRewardsTrans[day], "DayTxtPassed");
            // Both day labels get the same localized text; the state below decides which one is
            // visible.
            dayText.text = string.Format(Localization.Get("TextSignDay"), (day + 1));
            passText.text = dayText.text;
            var selected = UIToolkits.FindComponent<UISprite>(m_dailyRewardsTrans[day], "Selected");
            var rewardBoard = UIToolkits.FindComponent<Transform>(m_dailyRewardsTrans[day], "RewardBoard");

            if (day < currentIndex) //Passed Days
            {
                var check = UIToolkits.FindComponent<UISprite>(m_dailyRewardsTrans[day], "Checked");
                check.gameObject.SetActive(true);
                SetRewardsAlpha(rewardBoard, 0.5f);
                selected.gameObject.SetActive(false);
                dayText.gameObject.SetActive(false);
                passText.gameObject.SetActive(true);
            }
            else if (day == currentIndex)
            {
                if (can)
                {
                    var check = UIToolkits.FindComponent<UISprite>(m_dailyRewardsTrans[day], "Checked");
                    check.gameObject.SetActive(false);
                    SetRewardsAlpha(rewardBoard, 1);
                    selected.gameObject.SetActive(true);
                    dayText.gameObject.SetActive(false);
                    passText.gameObject.SetActive(true);
                }
                else
                {
                    var check = UIToolkits.FindComponent<UISprite>(m_dailyRewardsTrans[day], "Checked");
                    check.gameObject.SetActive(true);
                    SetRewardsAlpha(rewardBoard, 0.5f);
                    selected.gameObject.SetActive(false);
                    dayText.gameObject.SetActive(false);
                    passText.gameObject.SetActive(true);
                }
            }
            else if (day > currentIndex)
            {
                var check = UIToolkits.FindComponent<UISprite>(m_dailyRewardsTrans[day], "Checked");
                check.gameObject.SetActive(false);
                SetRewardsAlpha(rewardBoard, 1);
                selected.gameObject.SetActive(false);
                dayText.gameObject.SetActive(true);
                passText.gameObject.SetActive(false);
            }
        }
        m_okBtn.isEnabled = true;
        m_okBtn.transform.LocalPositionX(0f);
        if (m_doubleBtn != null)
        {
            m_doubleBtn.gameObject.SetActive(false);
        }
        // The sign label and OK button are also used while the FTUE window is visible, even when
        // today is already claimed.
        if (can || (UIWindowManager.Singleton.IsVisible<UIFTUE>()))
        {
            m_okBtnLabel.text = Localization.Get("UIBtnSign");
            m_okBtn.gameObject.SetActive(true);
        }
        else
        {
            m_closeBtn.gameObject.SetActive(true);
            m_okBtnLabel.text = Localization.Get("UIBtnOK");
            if (m_doubleBtn != null)
            {
                // Double is enabled only when the ad can be shown, and the tracking call below
                // reports which case applied.
                m_doubleBtn.isEnabled = GlobalVars.Ads.IsGiftAdAvailable(videoId);

                m_doubleBtn.transform.LocalPositionX(0f);
                bool isdownType = false;
                if (m_doubleBtn.isEnabled)
                {
                    NormetiaAnalysis.Instance.trackString("T0O", "[I:Daily`R:1`S:1^]");
                }
                else
                {
                    NormetiaAnalysis.Instance.trackString("T0O", "[I:Daily`R:0`S:0^]");
                }
                // A positive rewarded_type in the ad data switches the label text from FREE to
                // Download For Double.
                int rewardedType = GlobalVars.Ads.GetAdData<int>(videoId, 0, "rewarded_type");
                if (rewardedType > 0)
                {
                    isdownType = true;
                }
                var mLabel = UIToolkits.FindComponent<UILabel>(m_doubleBtn.transform);
                // Localization on the label is switched off so it does not replace the literal
                // text set below.
                UILocalize mLocalize = mLabel.GetComponent<UILocalize>();
                if (mLocalize != null)
                {
                    mLocalize.enabled = false;
                }
                if (isdownType)
                {
                    UIToolkits.FindComponent<UILabel>(m_doubleBtn.transform).text = "Download For Double";
                }
                if (!isdownType)
                {
                    UIToolkits.FindComponent<UILabel>(m_doubleBtn.transform).text = "FREE";
                }
                // An unset VideoDaily offers the video in place of OK; once it is set, only OK is
                // shown.
                if (DB.GetInt("VideoDaily") == 0)
                {
                    m_doubleBtn.gameObject.SetActive(true);
                    m_okBtn.gameObject.SetActive(false);
                }
                else
                {
                    m_doubleBtn.gameObject.SetActive(false);
                    m_okBtn.gameObject.SetActive(true);
                }
            }
            else
            {
                m_okBtn.gameObject.SetActive(true);
            }
        }
    }


    /// <summary>
    /// Refresh runs first, then OK and close are re-enabled, since a previous claim or OK tap
    /// leaves them disabled.
    /// </summary>
    public override void OnShow()
    {
        base.OnShow();

        Refresh();
        m_okBtn.isEnabled = true;
        m_closeBtn.isEnabled = true;
    }

    #endregion
}
