/*
 * Runs the lucky-draw wheel window. OnCreate builds twelve reward segments from ActivityManager's
 * reward list. Each spin is paid for with a draw ticket, coins or a rewarded video, and the caller
 * picks a segment index that StartDraw turns into a motion plan. OnUpdate animates the wheel from
 * that plan and calls ShowReward when it stops, after which OnGet or OnSell pays out through
 * HudManager's fly animation and re-enables the controls. The field m_drawMultipleTime scales
 * costs, payouts and labels, and must be set before RefreshDrawCoin and RefreshDrawTrans read it.
 * Draw counters are kept in DB, and the video cooldown is stored under KEY_LUCKY_DRAW in both DB
 * and CountDownManager.
 */
using System.Collections.Generic;
using GameAnalyticsSDK.Wrapper;
using UnityEngine;

public class UIActivityDraw : UIWindow
{

    /// <summary>
    /// Key under which OnWatchVideo stores the video-spin start time in DB as DateTime ticks, and
    /// also the name of the CountDownManager timer; CanWatchVideo and
    /// GetLuckyDrawWatchVideoCountDown read both.
    /// </summary>
    public const string KEY_LUCKY_DRAW = "LuckyDrawCountDown";
    /// <summary>
    /// Cooldown between video spins, in seconds: it is passed to CountDownManager as the duration
    /// and multiplied by TicksPerSecond in GetLuckyDrawWatchVideoCountDown.
    /// </summary>
    const int WatchVideoTime = 3600;
    /// <summary>
    /// Ad identifiers handed to GlobalVars.Ads: freeSpin for the rewarded video and its
    /// availability checks, spinReward for the interstitial after collecting a prize, and enterSpin
    /// for the interstitial when the window opens.
    /// </summary>
    public static string freeSpin = string.Empty;
    public static string spinReward = string.Empty;
    public static string enterSpin = string.Empty;

    private Transform m_wheel;
    private Transform m_rewardTrans;
    private UIButton m_getBtn;
    private UIButton m_sellBtn;
    private Animation m_bgAnim;
    private GameObject m_effectObj;

    private Transform m_drawTrans;
    private UILabel m_itemNum;
    private UIButton m_drawBtn;
    private UIButton m_cancleBtn;
    private UIButton m_watchVideoBtn;
    private NumberDrawer m_watchVideoNum;

    private UIButton m_draw1;
    private UIButton m_draw3;

    private Transform m_drawByItem;
    private Transform m_drawByCoin;

    private Transform m_sellTrans;
    private UILabel m_worth;
    private UILabel m_watchVideoHint;
    private UILabel m_drawCoin;
    private UILabel m_countDown;

    /// <summary>
    /// Count labels of the twelve wheel segments in segment order, so entry i belongs to reward i;
    /// RefreshDrawCoin rewrites them when the multiplier changes.
    /// </summary>
    private List<UILabel> m_itemNums = new List<UILabel>();

    /// <summary>
    /// Prize of the last spin, set in ShowReward and paid out by OnGet or OnSell.
    /// </summary>
    private ActivityManager.ActivityLuckyDrawReward m_randReward;
    /// <summary>
    /// Spin plan shared by StartDraw and OnUpdate; times are seconds since the spin began and
    /// rotations are degrees.
    /// </summary>
    private bool m_isRotating = false;
    private float m_beginAccelerateTime;
    private float m_curTime = 0;
    private float m_curSpeed = 0;
    private float m_curRotate = 0;
    private float m_accelerateRotate = 0;
    private float m_endRotate = 0;
    private float m_endTime;
    /// <summary>
    /// Index of the winning segment, which is also its index in GetLuckyDrawRewardData.
    /// </summary>
    private int m_rewardIndex = 0;

    /// <summary>
    /// accelerate is recomputed for each spin in StartDraw, while startSpeed is read once in
    /// OnCreate.
    /// </summary>
    private float accelerate;
    private float startSpeed;
    /// <summary>
    /// Mirror of the DB value "LukyDrawWithTotalCount", loaded in OnCreate and written back by
    /// StartDraw.
    /// </summary>
    private int m_drawTotalCount;
    /// <summary>
    /// Set when a prize passes the celebration threshold in ShowReward and cleared in OnGet.
    /// </summary>
    private bool m_luckyDraw;

    // 是否刷新观看视频倒计时。
    private bool m_isRefreshWatchVideoHint = true;

    /// <summary>
    /// Startup-relative time of the last interstitial attempt after collecting, recorded in OnGet.
    /// </summary>
    private float m_lastShowFullScreenAdTime;
    /// <summary>
    /// Number of draws bought at once; it scales ticket and coin cost, payouts and the shown
    /// amounts, and OnDraw1 sets it to 1.
    /// </summary>
    private int m_drawMultipleTime = 1;

    public override void OnCreate()
    {
        base.OnCreate();
        // startSpeed is cached here and used in the plan of every later spin.
        startSpeed = CustomConfig.LukyDrawStartSpeed;
        m_drawTotalCount = DB.GetInt("LukyDrawWithTotalCount");
        m_wheel = GetChildComponent<Transform>("Wheel");
        m_rewardTrans = GetChildComponent<Transform>("RewardTrans");
        m_getBtn = GetChildComponent<UIButton>("GetBtn");
        m_sellBtn = GetChildComponent<UIButton>("SellBtn");
        m_bgAnim = GetChildComponent<Animation>("BG");

        m_drawTrans = GetChildComponent<Transform>("DrawTrans");
        m_cancleBtn = GetChildComponent<UIButton>("CancelBtn");
        m_drawBtn = m_drawTrans.FindChild<UIButton>("DrawBtn");
        m_itemNum = GetChildComponent<UILabel>("ItemNum");
        m_watchVideoBtn = UIToolkits.FindComponent<UIButton>(m_drawTrans, "WatchBtn");
        // The draw button has a ticket face and a coin face; RefreshDrawTrans shows one of them.
        m_drawByItem = m_drawBtn.transform.Find("ByItem");
        m_drawByCoin = m_drawBtn.transform.Find("ByCoin");

        m_sellTrans = m_rewardTrans.Find("Sell");
        m_worth = m_rewardTrans.FindChild<UILabel>("Sell/WorthGold");

        m_drawCoin = m_drawByCoin.FindChild<UILabel>("DrawCoin");
        m_draw1 = m_drawTrans.FindChild<UIButton>("Draw1Btn");
        m_draw3 = m_drawTrans.FindChild<UIButton>("Draw3Btn");
        m_countDown = GetChildComponent<UILabel>("CountDown");

        AddChildComponentMouseClick("GetBtn", OnGet);
        AddChildComponentMouseClick("SellBtn", OnSell);
        AddChildComponentMouseClick("DrawBtn", OnDraw);
        AddChildComponentMouseClick("WatchBtn", OnWatchVideo);
        AddChildComponentMouseClick("Draw1Btn", OnDraw1);
        AddChildComponentMouseClick("Draw3Btn", OnDraw3);
        AddChildComponentMouseClick("CancelBtn", delegate
        {
            LoginState.Instance.ClosePopUpWindow();
        });
        List<ActivityManager.ActivityLuckyDrawReward> rewards = ActivityManager.Singleton.GetLuckyDrawRewardData();
        // The existing "Fan" child becomes segment 0, and segments 1 to 11 are clones placed under
        // the same parent.
        Transform transRewardFan = m_wheel.Find("Fan");
        for (int i = 0; i < 12; i++)
        {
            Transform rewardFan = transRewardFan;
            if (i != 0)
            {
                GameObject obj = Instantiate(transRewardFan.gameObject) as GameObject;
                obj.transform.parent = transRewardFan.parent;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                rewardFan = obj.transform;
            }

            // Segment i sits at 180 + 30i degrees, so the twelve segments fill the circle; e.g.
            // segment 0 is at 180 and segment 6 at 360.
            rewardFan.localRotation = Quaternion.Euler(new Vector3(0, 0, 180 + 30 * i));

            UISprite sprite = rewardFan.FindChild<UISprite>("BG");
            // Gold-board rewards get their own background, and the others alternate between two
            // sprites by even and odd index.
            if (rewards[i].isGoldBoard)
            {
                sprite.spriteName = "ActivityFan3";
            }
            else
            {
                sprite.spriteName = i % 2 == 0 ? "ActivityFan1" : "ActivityFan2";
            }
            Transform item = rewardFan.Find("Item");
            if (i < rewards.Count)
            {
                item.gameObject.SetActive(true);
                RefreshItem(item, rewards[i]);
            }
            else
            {
                item.gameObject.SetActive(false);
            }
            // The label is collected even for a hidden item, so m_itemNums keeps one entry per
            // segment.
            m_itemNums.Add(item.FindChild<UILabel>("Count"));
        }
        if (BaseApplication.BaseSingleton.IsWideMode)
        {
            // In wide mode the whole window is scaled to 80%.
            mUIObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }
    }

    /// <summary>
    /// Fills an item view with Icon, ItemName, Count and LimitTimeImg children from the first entry
    /// of a reward; it is used both for the wheel segments and for the reward panel.
    /// </summary>
    void RefreshItem(Transform trans, ActivityManager.ActivityLuckyDrawReward reward)
    {
        UISprite sprite = trans.FindChild<UISprite>("Icon");
        UILabel nameLabel = trans.FindChild<UILabel>("ItemName");
        RefreshIcon(sprite, nameLabel, reward);

        UILabel countStr = trans.FindChild<UILabel>("Count");
        Transform limitTimeImg = trans.Find("LimitTimeImg");
        if (reward.rewards != null && reward.rewards.Items.Count > 0)
        {
            // Gift rewards show no count.
            countStr.gameObject.SetActive(reward.rewards.Items[0].Type != GameRewardType.Gift);
            // Infinite hearts and the AddEatColor item never show the limit-time badge, even when
            // timed; other items show it when TimeLimit is positive.
            if (reward.rewards.Items[0].ItemId == PurchasedItem.Item_InfiniteHeart ||
                reward.rewards.Items[0].ItemId == PurchasedItem.ItemPreGame_AddEatColor)
            {
                limitTimeImg.gameObject.SetActive(false);
            }
            else
            {
                limitTimeImg.gameObject.SetActive(reward.rewards.Items[0].TimeLimit > 0);
            }
            // Timed rewards show a duration instead of a count: a TimeLimit above 5 is shown as
            // "0:" plus the value, so 30 gives "0:30", and 5 or less as the value plus ":00", so 2
            // gives "2:00".
            if (reward.rewards.Items[0].TimeLimit > 0)
            {
                if (reward.rewards.Items[0].TimeLimit > 5)
                {
                    countStr.text = "0:" + reward.rewards.Items[0].TimeLimit;
                }
                else
                {
                    countStr.text = reward.rewards.Items[0].TimeLimit + ":00";
                }
            }
            else
            {
                // Untimed rewards show the amount times the multiplier, e.g. Value 5 with
                // m_drawMultipleTime 3 gives "x15".
                countStr.text = "x" + (reward.rewards.Items[0].Value * m_drawMultipleTime).ToString();
            }
        }
        else
        {
            countStr.gameObject.SetActive(false);
            limitTimeImg.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sets the icon sprite, and the name text when a label is given, from the reward's first item;
    /// types other than Gold, PetPoint and Item leave both as they were. The reward must hold at
    /// least one item.
    /// </summary>
    void RefreshIcon(UISprite icon, UILabel name, ActivityManager.ActivityLuckyDrawReward reward)
    {
        GameRewards.RewardValue value = reward.rewards.Items[0];
        if (value.Type == GameRewardType.Gold)
        {
            icon.spriteName = "BoxGold";
            if (name != null)
            {
                name.text = Localization.Get("GoldStore");
            }
        }
        if (value.Type == GameRewardType.PetPoint)
        {
            icon.spriteName = "BoxPetPoint";
            if (name != null)
            {
                name.text = Localization.Get("PetPoint");
            }
        }
        if (value.Type == GameRewardType.Item)
        {
            // Infinite hearts use the "_3" sprite variant and a timed AddEatColor uses "_1"; other
            // items use their id as the sprite name and "ItemName" plus the numeric id as the
            // localization key.
            if (value.ItemId == PurchasedItem.Item_InfiniteHeart)
            {
                icon.spriteName = value.ItemId + "_3";
                if (name != null)
                {
                    name.text = "unlimited heart";
                }
            }
            else if (value.ItemId == PurchasedItem.ItemPreGame_AddEatColor)
            {
                if (value.TimeLimit > 0)
                {
                    icon.spriteName = value.ItemId + "_1";
                    if (name != null)
                    {
                        name.text = "unlimited rainbow";
                    }
                }
                else
                {
                    icon.spriteName = value.ItemId.ToString();
                    if (name != null)
                    {
                        name.text = Localization.Get("ItemName" + (int)value.ItemId);
                    }
                }
            }
            else
            {
                icon.spriteName = value.ItemId.ToString();
                if (name != null)
                {
                    name.text = Localization.Get("ItemName" + (int)value.ItemId);
                }
            }
        }
    }

    public override void OnShow()
    {
        base.OnShow();
        m_rewardTrans.gameObject.SetActive(false);
        ActivityManager.Singleton.CheckLuckyDrawActivityDate();
        RefreshDrawTrans();
        // OnDraw1 resets the multiplier to 1 each time the window opens and refreshes the coin
        // price and segment labels; RefreshDrawTrans above ran with the previous multiplier and
        // runs again inside OnDraw1.
        OnDraw1();
        RefreshDrawTimes();


        // An interstitial is tried on open only with the cloud ad flag on and no remove-ads
        // purchase; the analytics event is sent only when ShowInsertAD returns true.
        if (GameEnviroment.Instance.OpenUpltvCloud && !GlobalVars.Ads.HasBuyRemoveAds && GlobalVars.Ads.ShowInsertAD(true, enterSpin))
        {
            if (GameEnviroment.Instance.EnableGA)
            {
                GA_Wrapper.AddDesignEvent("Ads:GambOnShow");
                UnityEngine.Analytics.AnalyticsEvent.Custom("Ads:GambOnShow");
            }
        }
    }

    public override void OnShowEffectPlayOver()
    {
        base.OnShowEffectPlayOver();
    }

    /// <summary>
    /// Plans the whole spin up front. The wheel turns at startSpeed until m_beginAccelerateTime,
    /// then changes speed at the constant rate accelerate so that it stops exactly at m_endRotate.
    /// </summary>
    void StartDraw(int rewardIndex)
    {
        // Each past spin changes accelerate by 30, up to five spins. After five, a fixed 300 is
        // used instead.
        if (m_drawTotalCount <= 5)
        {
            accelerate = CustomConfig.LuckyDrawAccelerate - m_drawTotalCount * 30f;
        }
        else
        {
            accelerate = CustomConfig.LuckyDrawAccelerate - 300f;
        }
        m_curTime = 0;
        m_curSpeed = startSpeed;
        m_curRotate = 0;
        m_isRotating = true;
        m_rewardIndex = rewardIndex;
        // m_endRotate = 1080 - (12 - i) * 30 = 720 + 30i, e.g. index 3 gives 810. The wheel is
        // turned by -m_curRotate and segment i sits at 180 + 30i, so every winning segment ends at
        // 180 degrees after two full turns plus its own offset.
        m_endRotate = 1080 - (12 - m_rewardIndex) * 30;
        // This is the time for the speed to reach zero. When accelerate is negative, tempRotate
        // equals startSpeed²/(2|accelerate|). For example, startSpeed 720 and accelerate -360 give
        // 2 s and 720 degrees.
        float tempTime = Mathf.Abs(startSpeed / accelerate);
        float tempRotate = startSpeed * tempTime + 0.5f * accelerate * tempTime * tempTime;
        // The constant-speed distance is the planned total minus the slowing distance. With index
        // 3 and the example above, 810 - 720 = 90 degrees, so slowing begins at 0.125 s and the
        // spin ends at 2.125 s. If the slowing distance exceeds m_endRotate, m_beginAccelerateTime
        // is negative and OnUpdate takes the slowing branch from the first frame.
        m_accelerateRotate = m_endRotate - tempRotate;
        m_beginAccelerateTime = m_accelerateRotate / startSpeed;
        m_endTime = tempTime + m_beginAccelerateTime;

        RefreshDrawTrans();
        // RefreshDrawTrans just re-enabled m_drawBtn, so the disabling must follow it; these
        // controls stay off until OnGet or OnSell turns them back on.
        m_drawBtn.isEnabled = false;
        m_cancleBtn.isEnabled = false;
        m_draw1.isEnabled = false;
        m_draw3.isEnabled = false;
        m_watchVideoBtn.isEnabled = false;
        // Rewinding to time 0 and sampling makes the light animation start from its first frame.
        m_bgAnim["lucklightrotate"].time = 0;
        m_bgAnim.Sample();
        m_bgAnim.Play("lucklightrotate");

        // The total is saved before the spin ends and advances by the multiplier. The next spin's
        // accelerate is computed from this new value.
        m_drawTotalCount += m_drawMultipleTime;
        DB.SetInt("LukyDrawWithTotalCount", m_drawTotalCount);
    }

    public override void OnHide()
    {
        base.OnHide();
        // Clearing the flag stops OnUpdate from advancing the wheel, so a spin interrupted by
        // hiding never reaches ShowReward.
        m_isRotating = false;
        if (m_effectObj != null)
        {
            m_effectObj.gameObject.SetActive(false);
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        if (m_isRotating)
        {
            // Each frame takes one of four paths. Past m_endTime, the wheel snaps to m_endRotate
            // and the prize is shown. After m_beginAccelerateTime, the angle comes from the
            // slowing formula. On the frame that crosses m_beginAccelerateTime, the wheel snaps to
            // m_accelerateRotate so slowing starts from the planned angle. Before that, it turns
            // at constant speed.
            if (m_curTime > m_endTime)
            {
                m_isRotating = false;
                ShowReward();
                m_curRotate = m_endRotate;
            }
            else if (m_curTime > m_beginAccelerateTime)
            {
                // The time used is the end of this frame, because m_curTime is advanced only
                // further below.
                float tempTime = m_curTime + Time.deltaTime - m_beginAccelerateTime;
                float tempRotate = startSpeed * tempTime + 0.5f * accelerate * tempTime * tempTime;
                m_curRotate = m_accelerateRotate + tempRotate;
            }
            else if (m_curTime + Time.deltaTime > m_beginAccelerateTime)
            {
                m_curRotate = m_accelerateRotate;
            }
            else
            {
                m_curRotate += m_curSpeed * Time.deltaTime;
            }
            m_curTime += Time.deltaTime;
            m_wheel.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -m_curRotate));
        }
        // The video countdown is refreshed every frame, whether or not the wheel is spinning.
        RefreshWatchVideoCountDown();
    }

    void ShowReward()
    {
        m_rewardTrans.gameObject.SetActive(true);
        // The prize is looked up by m_rewardIndex in the same list that built the wheel.
        m_randReward = ActivityManager.Singleton.GetLuckyDrawRewardData()[m_rewardIndex];
        Transform item = m_rewardTrans.Find("Item");
        RefreshItem(item, m_randReward);
        m_bgAnim["lucklightcelebrate"].time = 0;
        m_bgAnim.Sample();
        m_bgAnim.Play("lucklightcelebrate");
        GameRewards.RewardValue value = m_randReward.rewards.Items[0];
        // The celebration effect plays for gold above 30 or for other rewards with sellPrice above
        // 15; e.g. 20 gold plays nothing.
        if ((value.Type == GameRewardType.Gold && value.Value > 30) || (value.Type != GameRewardType.Gold && m_randReward.sellPrice > 15))
        {
            RewardEffect();
            m_luckyDraw = true;
        }
        // The worth label is sellPrice * 2 * multiplier, e.g. sellPrice 10 with multiplier 1 shows
        // "20".
        m_worth.text = (m_randReward.sellPrice * 2 * m_drawMultipleTime).ToString();
        m_sellTrans.gameObject.SetActive(false);
    }

    void RewardEffect()
    {
        // The effect prefab is loaded and instantiated once under the window root; later calls
        // turn the cached instance off and on again instead of loading it anew.
        if (m_effectObj == null)
        {
            Object obj = Resources.Load("Effects/luckywheelcelebrate");
            m_effectObj = Instantiate(obj) as GameObject;
            m_effectObj.transform.parent = mUIObject.transform;
            m_effectObj.transform.localScale = Vector3.one;
            m_effectObj.transform.localPosition = Vector3.zero;
            m_effectObj.gameObject.SetActive(true);
        }
        else
        {
            m_effectObj.gameObject.SetActive(false);
            m_effectObj.gameObject.SetActive(true);
        }
    }

    void OnGet()
    {
        // Both buttons stay disabled during the fly animation, so the prize can't be collected or
        // sold twice.
        m_getBtn.isEnabled = false;
        m_sellBtn.isEnabled = false;
        GameRewards reward = new GameRewards(m_randReward.rewards);
        GameRewards.RewardValue value = reward.Items[0];
        value.Value *= m_drawMultipleTime;

        // Tags the following reward grant with the source "Spin".
        GlobalVars.ResourceSource = "Spin";
        HudManager.Instance.PlayFlyRewards(reward, m_rewardTrans.Find("Item/Icon"),
            delegate ()
            {
                m_getBtn.isEnabled = true;
                m_sellBtn.isEnabled = true;
                m_rewardTrans.gameObject.SetActive(false);
                RefreshDrawTrans();

                // Players without remove-ads get an interstitial attempt, and the time is recorded
                // whether or not the ad showed.
                if (!GlobalVars.Ads.HasBuyRemoveAds)
                {
                    if (GlobalVars.Ads.ShowInsertAD(false, spinReward) && GameEnviroment.Instance.EnableGA)
                    {
                        GA_Wrapper.AddDesignEvent("Ads:GambPop");
                        UnityEngine.Analytics.AnalyticsEvent.Custom("Ads:GambPop");
                    }

                    m_lastShowFullScreenAdTime = Timer.GetSysTimeSinceStartUp();
                }
                m_luckyDraw = false;
                m_cancleBtn.isEnabled = true;
                // In the JellyJam skin, Draw1Btn and Draw3Btn stay disabled after StartDraw.
                if (GameEnviroment.Instance.CurSkin != SkinName.JellyJam)
                {
                    m_draw1.isEnabled = true;
                    m_draw3.isEnabled = true;
                    RefreshDrawTimes();
                }
            }, 0.6f);
    }

    void OnSell()
    {
        m_getBtn.isEnabled = false;
        m_sellBtn.isEnabled = false;
        // Selling replaces the prize with gold worth sellPrice times the multiplier, e.g.
        // sellPrice 12 with multiplier 1 pays 12.
        GameRewards reward = new GameRewards();
        GameRewards.RewardValue value = new GameRewards.RewardValue();
        value.Type = GameRewardType.Gold;
        value.Value = m_randReward.sellPrice * m_drawMultipleTime;
        reward.Items.Add(value);
        if (GameEnviroment.Instance.EnableGA)
        {
            GA_Wrapper.AddDesignEvent("Gamb:SellItem", m_randReward.sellPrice);
        }

        HudManager.Instance.PlayFlyRewards(reward, m_rewardTrans.Find("Item/Icon"),
            delegate ()
            {
                // Unlike OnGet, this callback makes no skin check and tries no ad.
                m_getBtn.isEnabled = true;
                m_sellBtn.isEnabled = true;
                m_draw1.isEnabled = true;
                m_draw3.isEnabled = true;
                m_rewardTrans.gameObject.SetActive(false);
                RefreshDrawTrans();
                m_cancleBtn.isEnabled = true;
                RefreshDrawTimes();
            }, 0.6f);
    }

    void OnDraw()
    {
        GlobalVars.ResourceSource = "Spin";
        // Tickets come first: UseItem is asked for m_drawMultipleTime tickets, and coins are
        // charged only when it returns false.
        if (GameUserItemManager.Instance.UseItem(PurchasedItem.ItemDrawChance, m_drawMultipleTime))
        {
            if (GameEnviroment.Instance.EnableGA)
            {
                // The analytics split uses at most one free ticket per draw, e.g. multiplier 3
                // with a free ticket left logs one free start and two paid ticket starts.
                int freeTimes = DB.GetInt("LuckyDrawItemFreeCount");
                if (freeTimes > 0)
                {
                    DB.SetInt("LuckyDrawItemFreeCount", freeTimes - 1);
                    GA_Wrapper.AddDesignEvent("Gamb:StartWithFreeTicket", 1);
                    if (m_drawMultipleTime > 1)
                    {
                        GA_Wrapper.AddDesignEvent("Gamb:StartWithTicket", m_drawMultipleTime - 1);
                    }
                }
                else
                {
                    GA_Wrapper.AddDesignEvent("Gamb:StartWithTicket", m_drawMultipleTime);
                }
                
            }
            // Players whose purchase total is above zero draw from LuckyDrawRandCookyGold and the
            // others from LuckyDrawRandCooky; both return the segment index passed to StartDraw.
            if (PaymentManager.PurchaseInTotal > 0)
            {
                StartDraw(ActivityManager.Singleton.LuckyDrawRandCookyGold());
            }
            else
            {
                StartDraw(ActivityManager.Singleton.LuckyDrawRandCooky());
            }

            SaveFreeDrawCount();
        }
        else if (PaymentManager.GetInstance().ConsumeCoins(CustomConfig.DrawCoin * m_drawMultipleTime))
        {
            if (GameEnviroment.Instance.EnableGA)
            {
                // Coin starts are logged at thinning milestones of the coin-draw count: every draw
                // below 10, every multiple of 10 below 100, every multiple of 100 below 1000, then
                // every multiple of 1000. For example, 250 logs nothing and 300 logs. The count
                // grows by the multiplier, so a milestone can be stepped over.
                if (LocalUser.Current.LukyDrawWithGoldCount >= 1000)
                {
                    if (LocalUser.Current.LukyDrawWithGoldCount % 1000 == 0)
                    {
                        GA_Wrapper.AddDesignEvent("Gamb:CoinStartCount:" + LocalUser.Current.LukyDrawWithGoldCount, m_drawMultipleTime);
                    }
                }
                else if (LocalUser.Current.LukyDrawWithGoldCount >= 100)
                {
                    if (LocalUser.Current.LukyDrawWithGoldCount % 100 == 0)
                    {
                        GA_Wrapper.AddDesignEvent("Gamb:CoinStartCount:" + LocalUser.Current.LukyDrawWithGoldCount, m_drawMultipleTime);
                    }
                }
                else if (LocalUser.Current.LukyDrawWithGoldCount >= 10)
                {
                    if (LocalUser.Current.LukyDrawWithGoldCount % 10 == 0)
                    {
                        GA_Wrapper.AddDesignEvent("Gamb:CoinStartCount:" + LocalUser.Current.LukyDrawWithGoldCount, m_drawMultipleTime);
                    }
                }
                else
                {
                    GA_Wrapper.AddDesignEvent("Gamb:CoinStartCount:" + LocalUser.Current.LukyDrawWithGoldCount, m_drawMultipleTime);
                }
                // Any multiplier other than 1 is reported as a three-draw start.
                if (m_drawMultipleTime == 1)
                {
                    GA_Wrapper.AddDesignEvent("Gamb:CoinDraw1Start", m_drawMultipleTime);
                }
                else
                {
                    GA_Wrapper.AddDesignEvent("Gamb:CoinDraw3Start", m_drawMultipleTime);
                }
            }
            // The first entry of LuckyDrawRandSec holds fixed segment indices for the earliest
            // coin draws; while the coin-draw count is below its length, that count is the
            // position read from the array.
            int[] fixedSequence = ActivityManager.Singleton.LuckyDrawRandSec[0].sec;
            if (LocalUser.Current.LukyDrawWithGoldCount < fixedSequence.Length)
            {
                StartDraw(fixedSequence[LocalUser.Current.LukyDrawWithGoldCount]);
            }
            else if (PaymentManager.PurchaseInTotal > 0)
            {
                StartDraw(ActivityManager.Singleton.LuckyDrawRandCookyGold());
            }
            else
            {
                StartDraw(ActivityManager.Singleton.LuckyDrawRandCooky());
            }
            // The coin-draw count grows by the multiplier and is saved to DB before the user data
            // upload.
            LocalUser.Current.LukyDrawWithGoldCount += m_drawMultipleTime;
            DB.SetInt("LukyDrawWithGoldCount", LocalUser.Current.LukyDrawWithGoldCount);
            CloudLoginManager.Instance.UploadUserData();
        }
        else
        {
            // With neither enough tickets nor enough coins, the store opens on the coin tab and no
            // spin starts.
            LoginState.Instance.PopUpStoreUI(UIStore.StoreTab.COIN);
        }
    }


    void OnWatchVideo()
    {
        UIWindowManager.Singleton.GetUIWindow<UIADVideoTip>().ShowADTip(() =>
        {
            // Availability is checked again inside the tip's callback, before the ad is shown.
            if (CanWatchVideo(freeSpin))
            {
                GlobalVars.Ads.ShowGiftAd(() =>
                {
                    if (GameEnviroment.Instance.EnableGA)
                    {
                        GA_Wrapper.AddDesignEvent("Ads:StartGambling");
                        UnityEngine.Analytics.AnalyticsEvent.Custom("Ads:StartGambling");
                        GA_Wrapper.AddDesignEvent("Gamb:StartWithAds", 1);
                    }

                    // Skipping this write in JellyJam means that, while KEY_LUCKY_DRAW is absent
                    // from DB, CanWatchVideo does not consult the cooldown.
                    if (GameEnviroment.Instance.CurSkin != SkinName.JellyJam)
                    {
                        DB.SetLong(KEY_LUCKY_DRAW, System.DateTime.Now.Ticks);
                    }

                    if (PaymentManager.PurchaseInTotal > 0)
                    {
                        StartDraw(ActivityManager.Singleton.LuckyDrawRandCookyGold());
                    }
                    else
                    {
                        StartDraw(ActivityManager.Singleton.LuckyDrawRandCooky());
                    }
                    // The one-hour cooldown starts after the spin, and m_isRefreshWatchVideoHint
                    // is set so RefreshWatchVideoCountDown shows the countdown again.
                    CountDownManager.Instance.StartCountDown(KEY_LUCKY_DRAW, WatchVideoTime, CountDownManager.CountDownType.Local);
                    m_isRefreshWatchVideoHint = true;

                    SaveFreeDrawCount();
                }, freeSpin);
            }
        }, "Free Draw", "Watch AD to draw", "ItemDrawChance");
    }


    /// <summary>
    /// 是否可以开始幸运抽奖。
    /// </summary>
    public static bool CanWatchVideo(string id="")
    {
        // Without a stored start time, or with interval control disabled, only ad availability
        // counts; otherwise the CountDownManager timer must also have run out.
        if (!DB.HasKey(KEY_LUCKY_DRAW) || GameEnviroment.Instance.DisableRewardedVideoIntervalControll)
        {
            return GlobalVars.Ads.IsGiftAdAvailable(id);
        }
        return !CountDownManager.Instance.CountDown(KEY_LUCKY_DRAW, CountDownManager.CountDownType.Local) && GlobalVars.Ads.IsGiftAdAvailable(id);
    }

    private void RefreshDrawTrans()
    {
        m_drawBtn.isEnabled = true;
        int count = GameUserItemManager.Instance.GetItemCount(PurchasedItem.ItemDrawChance);
        m_itemNum.text = "x" + count;
        // The ticket face shows when there are enough tickets for the multiplier, e.g. 2 tickets
        // with multiplier 3 shows the coin face.
        if (count >= m_drawMultipleTime)
        {
            m_drawByCoin.gameObject.SetActive(false);
            m_drawByItem.gameObject.SetActive(true);
        }
        else
        {
            m_drawByCoin.gameObject.SetActive(true);
            m_drawByItem.gameObject.SetActive(false);
        }

        // Rewinds and stops the light animation, leaving it on its first frame.
        m_bgAnim["lucklightrotate"].time = 0;
        m_bgAnim.Sample();
        m_bgAnim.Stop();
        if (CanWatchVideo(freeSpin))
        {
            if (m_countDown != null)
            {
                m_countDown.gameObject.SetActive(false);
            }
            // A positive "rewarded_type" ad setting switches the label to the watch-and-download
            // wording.
            bool hasLinkAdOption = GlobalVars.Ads.GetAdData<int>(freeSpin, 0,  "rewarded_type") > 0; 
            UILabel labelOnFreeSpinBtn = UIToolkits.FindComponent<UILabel>(m_watchVideoBtn.transform);
            // The localizer is turned off so it does not replace the text set below.
            var localizer = labelOnFreeSpinBtn.GetComponent<UILocalize>();
            if (localizer != null)
            {
                localizer.enabled = false;
            }
            
            if (hasLinkAdOption)
            {
                labelOnFreeSpinBtn.text = "Watch and Download";
            }
            else
            {
                labelOnFreeSpinBtn.text = "FREE";
            }
        }
        else
        {
            RefreshWatchVideoCountDown();
        }
        // The video button can only be enabled for single draws.
        if (m_drawMultipleTime == 1)
        {
            m_watchVideoBtn.isEnabled = CanWatchVideo(freeSpin);
        }
        else
        {
            m_watchVideoBtn.isEnabled = false;
        }
        // Reports to NormetiaAnalysis whether the free-spin button ended up enabled.
        if (m_watchVideoBtn.isEnabled)
        {
            NormetiaAnalysis.Instance.trackString("T0R", "[I:ShowMap_freeSpin`R:1`S:1^]");
        }
        else
        {
            NormetiaAnalysis.Instance.trackString("T0R", "[I:ShowMap_freeSpin`R:0`S:0^]");
        }
    }

    void RefreshWatchVideoCountDown()
    {
        // The flag starts true, is cleared once the cooldown has ended and is set again by
        // OnWatchVideo, so most frames skip this work.
        if (m_isRefreshWatchVideoHint)
        {
            if (CountDownManager.Instance.CountDown(KEY_LUCKY_DRAW, CountDownManager.CountDownType.Local))
            {
                if (m_countDown != null)
                {
                    // During the cooldown the label shows "Free able in " plus the remaining time
                    // and the button is disabled; once it ends, the button follows ad
                    // availability.
                    m_countDown.text = "Free able in " + CountDownManager.Instance.GetCountDownStr(KEY_LUCKY_DRAW,
                        CountDownManager.CountDownType.Local);
                    m_countDown.gameObject.SetActive(true);
                }
                m_watchVideoBtn.isEnabled = false;
            }
            else
            {
                if (m_countDown != null)
                {
                    m_countDown.gameObject.SetActive(false);
                }
                m_isRefreshWatchVideoHint = false;
                m_watchVideoBtn.isEnabled = GlobalVars.Ads.IsGiftAdAvailable(freeSpin);
            }
        }
    }

    /// <summary>
    /// Returns true when no video-spin time is stored or its cooldown has passed; timeStr is set
    /// whenever a time is stored, even after expiry, and is left unchanged otherwise.
    /// </summary>
    public static bool GetLuckyDrawWatchVideoCountDown(ref string timeStr)
    {
        bool expire = false;
        if (DB.HasKey(KEY_LUCKY_DRAW))
        {
            long startTicks = DB.GetLong(KEY_LUCKY_DRAW);
            // leftTicks is what is left of the WatchVideoTime cooldown, in ticks.
            long leftTicks = startTicks + WatchVideoTime * System.TimeSpan.TicksPerSecond - System.DateTime.Now.Ticks;
            // Whole minutes, and seconds taken mod 60. For example, 90 s left shows "01:30".
            timeStr = string.Format("{0:D2}:{1:D2}", leftTicks / System.TimeSpan.TicksPerMinute, (leftTicks / System.TimeSpan.TicksPerSecond) % 60);
            // Minutes are not wrapped into hours, so the full 3600 s cooldown shows "60:00".
            if (leftTicks <= 0)
            {
                expire = true;
            }
        }
        else
        {
            expire = true;
        }
        return expire;
    }

    /// <summary>
    /// Adds the multiplier to the DB value "LukyDrawFreeTimes"; it is called after ticket and video
    /// draws but not after coin draws.
    /// </summary>
    void SaveFreeDrawCount()
    {
        int count = DB.GetInt("LukyDrawFreeTimes");
        DB.SetInt("LukyDrawFreeTimes", count + m_drawMultipleTime);
    }

    /// <summary>
    /// Updates the coin price and the wheel labels for the current multiplier, e.g. DrawCoin 50
    /// with multiplier 3 shows "150".
    /// </summary>
    void RefreshDrawCoin()
    {
        m_drawCoin.text = (CustomConfig.DrawCoin * m_drawMultipleTime).ToString();
        List<ActivityManager.ActivityLuckyDrawReward> rewards = ActivityManager.Singleton.GetLuckyDrawRewardData();
        for (int i = 0; i < 12; i++)
        {
            // Wheel labels use their own duration format: a TimeLimit above 5 gets "min", so 30
            // gives "30min", and 5 or less gets "h", so 2 gives "2h".
            if (rewards[i].rewards.Items[0].TimeLimit > 0)
            {
                if (rewards[i].rewards.Items[0].TimeLimit > 5)
                {
                    m_itemNums[i].text = rewards[i].rewards.Items[0].TimeLimit + "min";
                }
                else
                {
                    m_itemNums[i].text = rewards[i].rewards.Items[0].TimeLimit + "h";
                }
            }
            else
            {
                m_itemNums[i].text = "x" + (rewards[i].rewards.Items[0].Value * m_drawMultipleTime).ToString();
            }
        }
    }

    void OnDraw1()
    {
        // The multiplier is set first because RefreshDrawCoin and RefreshDrawTrans both read it.
        m_drawMultipleTime = 1;
        RefreshDrawCoin();
        RefreshDrawTrans();
    }

    void OnDraw3()
    {
    }

    void RefreshDrawTimes()
    {
    }
}
