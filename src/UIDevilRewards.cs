/*
 * Shows the hard-stage reward window: it lists the stage's rewards, grants them when a button is
 * pressed, then offers one rewarded ad that grants the same rewards again. OnCreate wires the
 * buttons once, and OnShow resets the window each time it opens. GetReward credits everything
 * through GetRewards, plays the fly animations and then calls RefreshVideoBtn. RefreshVideoBtn
 * either swaps in the double button or moves on to the retry window. The m_hasWatchVideo flag is
 * shared between the ad callback and RefreshVideoBtn so that the second pass ends the flow.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.Analytics;
using GameAnalyticsSDK.Wrapper;

public class UIDevilRewards : UIWindow
{
    UIButton m_nextLevelBtn;
    UIButton m_doubleBtn;
    UIButton m_closeBtn;
    /// <summary>
    /// Holds the reward slots "Reward0" and "Reward1" filled in OnCreate, so at most two rewards
    /// are displayed or animated.
    /// </summary>
    List<Transform> m_rewards = new List<Transform>();
    /// <summary>
    /// Running totals rebuilt by each GetRewards call and used as the fly-effect amounts in
    /// GetReward.
    /// </summary>
    int m_goldWhenGetReward;
    int m_CPWhenGetReward;
    /// <summary>
    /// Set in OnShow; GetReward and the ad callback read it, so OnShow must run before any button
    /// is pressed.
    /// </summary>
    HardStage m_hardStage;
    /// <summary>
    /// Ad availability as sampled in OnShow; RefreshVideoBtn does not re-check it.
    /// </summary>
    bool m_hasVideo;
    bool m_hasWatchVideo = false;
    string videoId = string.Empty;
    
    public UIDevilRewards()
    {
    }

    public override void OnCreate()
    {
        base.OnCreate();
        for (var i = 0; i < 2; i++)
        {
            m_rewards.Add(GetChildComponent<Transform>("Reward" + i));
        }
        m_nextLevelBtn = GetChildComponent<UIButton>("NextLevelBtn");
        m_doubleBtn = GetChildComponent<UIButton>("DoubleBtn");
        m_closeBtn = GetChildComponent<UIButton>("CloseBtn");
        // The close button is hidden in OnShow and only shown by RefreshVideoBtn, so it skips the
        // double reward.
        AddChildComponentMouseClick("CloseBtn", () => {
            GameState.Instance.PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UIRetry>());
        });
        AddChildComponentMouseClick("NextLevelBtn", OnNormalReward);
        AddChildComponentMouseClick("DoubleBtn", OnDoubleReward);
        // videoId stays empty unless this switch is on; every ad lookup in this class uses it as
        // the placement key.
        if (GameEnviroment.Instance.OpenUpltvCloud)
        {
            videoId = "hardLevelReward";
        }
        if (BaseApplication.BaseSingleton.IsWideMode)
        {
            mUIObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }
    }

    public override void OnShow()
    {
        base.OnShow();
        // Cleared on every show so the double offer is available once per opening.
        m_hasWatchVideo = false;
        m_nextLevelBtn.isEnabled = true;
        m_closeBtn.gameObject.SetActive(false);
        m_hardStage = CapsConfig.GetHardStage(GlobalVars.CurStageNum);
        // Loops over the larger of the two counts. With 1 reward and 2 slots, maxCount is 2: slot
        // 0 is filled and slot 1 is hidden. Rewards beyond the second slot match neither branch
        // and are not shown.
        var maxCount = Math.Max(m_hardStage.Rewards.Items.Count, m_rewards.Count);
        for (var i = 0; i < maxCount; i++)
        {
            if(i < m_rewards.Count && i < m_hardStage.Rewards.Items.Count)
            {
                m_rewards[i].gameObject.SetActive(true);
                UIMission.RefreshReward(m_rewards[i], m_hardStage.Rewards.Items[i]);
                if(m_hardStage.Rewards.Items[i].Type == GameRewardType.Item)
                {
                    UILabel name = UIToolkits.FindComponent<UILabel>(m_rewards[i], "ItemName");
                    name.text = Localization.Get("ItemName" + ((int)m_hardStage.Rewards.Items[i].ItemId));
                }
                else if(m_hardStage.Rewards.Items[i].Type == GameRewardType.Gold)
                {
                    UILabel name = UIToolkits.FindComponent<UILabel>(m_rewards[i], "ItemName");
                    name.text = Localization.Get("TxtGold");
                }
            }
            else if(m_rewards.Count > i)
            {
                m_rewards[i].gameObject.SetActive(false);
            }
        }
        if (m_hardStage.Rewards.Items.Count == 1)
        {
            // Shifts the container so that a single active slot sits centred; with two rewards it
            // returns to 0.
            GetChildComponent<Transform>("RewardTrans").LocalPositionX(123);
        }
        else if (m_hardStage.Rewards.Items.Count == 2)
        {
            GetChildComponent<Transform>("RewardTrans").LocalPositionX(0);
        }
        m_hasVideo = GlobalVars.Ads.IsGiftAdAvailable(videoId);
        m_nextLevelBtn.transform.LocalPositionX(0);
        m_nextLevelBtn.gameObject.SetActive(true);
        // The double button starts hidden and is only revealed by RefreshVideoBtn after the first
        // grant.
        if (m_doubleBtn != null)
        {
            m_doubleBtn.gameObject.SetActive(false);
        }
        else
        {
            Debug.LogError("缺少Double按钮!");
        }
    }

    void RefreshVideoBtn()
    {
        // When the ad is available and unused, the normal button is swapped for the double button
        // and the close button. Otherwise the flow goes straight to the retry window.
        if (m_hasVideo && !m_hasWatchVideo)
        {
            m_closeBtn.gameObject.SetActive(true);
            m_doubleBtn.gameObject.SetActive(true);
            m_nextLevelBtn.gameObject.SetActive(false);
            m_doubleBtn.transform.LocalPositionX(0);
            m_doubleBtn.isEnabled = true;
            if (m_doubleBtn.isEnabled == true)
            {
                NormetiaAnalysis.Instance.trackString("T0O", "[I:Daily`R:1`S:1^]");
            }
            else
            {
                NormetiaAnalysis.Instance.trackString("T0O", "[I:Daily`R:0`S:0^]");
            }
            // A positive "rewarded_type" value in the ad data switches the label text from "FREE"
            // to the download wording.
            var isNewAds = GlobalVars.Ads.GetAdData<int>(videoId, 0, "rewarded_type") > 0;
            var label = UIToolkits.FindComponent<UILabel>(m_doubleBtn.transform);
            var local = label.GetComponent<UILocalize>();
            // Localization is turned off so that it does not overwrite the text set below.
            if (null != local)
            {
                local.enabled = false;
            }
            if (isNewAds)
            {
                UIToolkits.FindComponent<UILabel>(m_doubleBtn.transform).text = "Download For Double";
            }
            if (!isNewAds)
            {
                UIToolkits.FindComponent<UILabel>(m_doubleBtn.transform).text = "FREE";
            }
        }
        else
        {
            GameState.Instance.PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UIRetry>());
        }
    }

    void GetRewards(GameRewards reward)
    {
        GlobalVars.ResourceSource = "HardLevel";
        m_goldWhenGetReward = 0;
        m_CPWhenGetReward = 0;
        // Gold and pet points are added after a 1 second delay, while items are added at once. For
        // gold items of 50 and 30, m_goldWhenGetReward ends at 80.
        foreach (var item in reward.Items)
        {
            var rewardvalue = item;
            if (item.Type == GameRewardType.Gold)
            {
                m_goldWhenGetReward += rewardvalue.Value;
                Timer.AddDelayFunc(1, () =>
                {
                    PaymentManager.GetInstance().AddCoins(rewardvalue.Value, true);
                });
            }
            else if (item.Type == GameRewardType.PetPoint)
            {
                m_CPWhenGetReward += rewardvalue.Value;
                Timer.AddDelayFunc(1, () =>
                {
                    PetManager.Singleton.AddPetPoint(rewardvalue.Value);
                });
            }
            else if(item.Type == GameRewardType.Item)
            {
                GameUserItemManager.Instance.AddItem(item.ItemId, rewardvalue.Value, item.TimeLimit);
            }
        }
    }

    public override void OnCloseWindow()
    {
        base.OnCloseWindow();
    }

    void OnNormalReward()
    {
        GetReward();
    }

    void OnDoubleReward()
    {
        // The first callback runs if the player accepts the tip and plays the ad. The last one
        // sends the player to the retry window instead.
        UIWindowManager.Singleton.GetUIWindow<UIADVideoTip>().ShowADTip(() =>
        {
            if (GameEnviroment.Instance.EnableGA)
            {
                GA_Wrapper.AddDesignEvent("Ads:DevilLevelReward", null);
                AnalyticsEvent.Custom("Ads:DevilLevelReward", null);
            }
            // Availability is checked again here because the value cached in OnShow may be out of
            // date.
            if (GlobalVars.Ads.IsGiftAdAvailable(videoId))
            {
                GlobalVars.Ads.ShowGiftAd(() =>
                {
                    // The flag is set before the second grant. When RefreshVideoBtn runs
                    // afterwards, it goes straight to the retry screen, so the ad can be claimed
                    // only once each time the window shows.
                    m_hasWatchVideo = true;
                    GetReward();
                }, videoId);
            }
        }, "Free Reward", "Watch AD to earn reward", "", true, () =>
        {
            GameState.Instance.PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UIRetry>());
        });
    }

    void GetReward()
    {
        // Both buttons are disabled so that the rewards cannot be granted again while the
        // animations play.
        m_nextLevelBtn.isEnabled = false;
        m_doubleBtn.isEnabled = false;
        var hasPlayFly = false;
        GetRewards(m_hardStage.Rewards);
        for (var i = 0; i < m_rewards.Count && i < m_hardStage.Rewards.Items.Count; i++)
        {
            if (m_hardStage.Rewards.Items[i].Type == GameRewardType.Item)
            {
                // Only the first item animation gets RefreshVideoBtn as its callback, so the
                // follow-up runs once.
                System.Action callback = null;
                if (!hasPlayFly)
                {
                    callback = RefreshVideoBtn;
                }
                HudManager.Instance.PlayFlyItem(m_hardStage.Rewards.Items[i].ItemId, m_rewards[i], m_hardStage.Rewards.Items[i].Value, callback);
                hasPlayFly = true;
            }
            else if (m_hardStage.Rewards.Items[i].Type == GameRewardType.PetPoint)
            {
                HudManager.Instance.PlayFlyEffect(HudFlyEffect.PetPoint, m_rewards[i], m_CPWhenGetReward);
            }
            else if (m_hardStage.Rewards.Items[i].Type == GameRewardType.Gold)
            {
                // Each gold slot flies the summed gold total, so two gold rewards of 50 and 30
                // would each show 80.
                HudManager.Instance.PlayFlyEffect(HudFlyEffect.Gold, m_rewards[i], m_goldWhenGetReward);
            }
        }
        // When there are no item rewards, no animation calls back, so RefreshVideoBtn is instead
        // triggered by a 1.5 second timer.
        if (!hasPlayFly)
        {
            Timer.AddDelayFunc(1.5f, () =>
            {
                RefreshVideoBtn();
            });
        }
    }
}
