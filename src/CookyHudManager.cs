using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The edition's HUD: the hearts count, the extended main menu's buttons, the music and sound
/// icons, the lucky-draw button, and reward items flying into the bag.
/// </summary>
public class CookyHudManager : HudManager
{
    const float FlyTime = 1.0f;

    UILabel m_heartCount;

    public CookyHudManager()
    {
        // HudManager builds only the first instance; a later one stays unused.
        if (Instance == this)
        {
            AddChildComponentMouseClick("LuckyDrawBtn", delegate()
            {
                LoginState.Instance.PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UIActivityDraw>());
            });
            AddChildComponentMouseClick("SubscribeBtn", delegate()
            {
                PaymentManager.GetInstance().BuySubscribe((int)PayIndex.Vip, RefreshSubscribe);
            });
            m_maxHeart.GetComponent<UILabel>().text = Localization.Get("HeartMax");
            m_heartCount = GetChildComponent<UILabel>("HeartCount");
        }
    }

    protected override void RefreshLeftOrRightMenu()
    {
        base.RefreshLeftOrRightMenu();
        GetChildComponent<Transform>("LuckyDrawBoard").gameObject.SetActive(
            LocalUser.Current.StageAvailableCount >= CustomConfig.OpenLuckyDrawStage);
        RefreshSubscribe();
    }

    // The subscribe board (when the offer is open): the buy button, or while subscribed the time left.
    void RefreshSubscribe()
    {
        GetChildComponent<Transform>("SubscribeBoard").gameObject.SetActive(GameEnviroment.Instance.OpenSubscribe && SubscribeManager.Instance != null && SubscribeManager.Instance.ServerOpenFlag);
        long left = PaymentManager.GetInstance().SubscribeLeftTime((int)PayIndex.Vip);
        GetChildComponent<Transform>("SubscribeBtn").gameObject.SetActive(left < 0);
        GetChildComponent<UILabel>("LeftTime").gameObject.SetActive(left >= 0);
        TimeSpan span = TimeSpan.FromSeconds(left);
        GetChildComponent<UILabel>("LeftTime").text = string.Format(Localization.Get("SubscribeLeftTime"), span.Days, span.Hours, span.Minutes);
    }

    protected override void RefreshHeart()
    {
        base.RefreshHeart();
        // While a free-heart period runs the label shows its time left.
        m_heartCount.text = HeartManager.IsFreeHeart() ? HeartManager.GetFreeHeartRestTimeStr() : HeartManager.HeartCount.ToString();
        m_maxHeart.gameObject.SetActive(HeartManager.HeartCount == HeartManager.MaxHeartCount);
    }

    // HideAllExtendBtn hides these when the main menu comes in; the main button shows them.
    protected override void OnShowMenu(bool forward)
    {
        foreach (UIButton btn in new UIButton[] { m_soundBtn, m_musicBtn, m_outBtn, m_out1Btn, m_settingBtn, m_helpBtn, m_achivementBtn, m_bagBtn })
        {
            btn.gameObject.SetActive(forward);
        }
    }

    // The button's normalSprite is shown on its sprite too.
    protected override void RefreshIcons()
    {
        m_musicBtn.normalSprite = GlobalVars.UseMusic ? "MusicOn" : "MusicOff";
        m_soundBtn.normalSprite = GlobalVars.UseSFX ? "SoundOn" : "SoundOff";
    }

    public override void PlayFlyItem(PurchasedItem item, Transform from, int num, Action endCb)
    {
        PlayFlyItems(new List<PurchasedItem> { item }, new List<Transform> { from }, new List<int> { num }, endCb);
    }

    /// <summary>
    /// The bag slides in and every item flies into it at once; when the last one lands the bag goes
    /// away and endCb runs.
    /// </summary>
    public override void PlayFlyItems(List<PurchasedItem> items, List<Transform> froms, List<int> nums, Action endCb)
    {
        mUIObject.SetActive(true);
        PlayForward(m_flyBag);
        for (int i = 0; i < items.Count - 1; i++)
        {
            FlyItem(items[i], froms[i], nums[i], null);
        }
        int last = items.Count - 1;
        FlyItem(items[last], froms[last], nums[last], delegate()
        {
            m_flyBag.gameObject.SetActive(false);
            if (endCb != null)
            {
                endCb();
            }
        });
    }

    // One item's sprite flies from its reward cell to the bag; endCb runs when it lands.
    public override void FlyItem(PurchasedItem item, Transform from, int num, Action endCb)
    {
        Camera cam = GlobalVars.cameraUI.GetComponent<Camera>();
        Vector3 fromPos = UIToolkits.GetUIObjectScreenPos(from, cam);
        Vector3 toPos = UIToolkits.GetUIObjectScreenPos(m_flyBag.transform, cam);
        FlyEffectManager.Singleton.AddFlyEffect(EffectSprite.UISingleSpriteOnUI, item.ToString(), fromPos, toPos, FlyTime, 0.0f, endCb);
    }
}
