/*
 * Drives the game's heads-up display under the scene object "UIHud": the first constructed
 * instance becomes the shared Instance, resolves its child widgets by name, wires their click
 * handlers and starts with every tweened board hidden. Callers state what should be visible
 * through SetShowItem, ShowMapItems, JustShowMainMenu or HideAllItem, which only write the
 * m_toShow* request flags. Each Update call compares those requests with the m_bShow* flags in
 * UpdateItems, plays forward or reverse position tweens for whatever changed, and refreshes the
 * coin, pet point and social badge counters. OnMainBtn opens and closes the extended main menu,
 * pausing and resuming play in game modes. The PlayFly* methods animate reward sprites toward the
 * HUD counters, and virtual hooks let derived classes add behaviour.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class HudManager
{
	/// <summary>
	/// Set by the first constructed HudManager; any later constructor finds it non-null and skips
	/// all setup, so that object's references stay unset.
	/// </summary>
	public static HudManager Instance;

	/// <summary>
	/// Root "UIHud" object; every name lookup below searches under it, and deactivating it hides
	/// the whole HUD at once.
	/// </summary>
	protected GameObject mUIObject;

	private NumberDrawer m_coinNumber;
	private NumberDrawer m_campaionPointNumber;
	private NumberDrawer m_challengecount;
	protected Transform m_maxHeart;

	protected Transform m_missionBoard;
	protected Transform m_archivementBoard;
	protected Transform m_socialBoard;
	protected Transform m_challengeBoard;
	protected Transform m_vipBoard;
	protected Transform m_dailyRewardBoard;
	protected Transform m_webBoard;
	protected Transform m_giftBoard;
	Transform m_GoldBoard;

	// button of menu
	protected UIButton m_bagBtn;
	protected UIButton m_helpBtn;
	protected UIButton m_musicBtn;
	protected UIButton m_soundBtn;
	protected UIButton m_outBtn;
	protected UIButton m_settingBtn;
	protected UIButton m_mainBtn;
	protected UIButton m_out1Btn;
	protected UIButton m_addCoinBtn;
	protected UIButton m_addHeartBtn;
	/// <summary>
	/// True while the extended main menu is open; OnMainBtn reads the old value to choose show or
	/// hide and pause or resume, then flips it as its last step.
	/// </summary>
	public bool IsMainMuneShowingExtend;

	const float aniDuration = 0.2f;
	
	protected TweenPosition m_tweenHeart;
	protected TweenPosition m_tweenMap;
	protected TweenPosition m_tweenCoins;
	protected TweenPosition m_tweenCompaion;
	
	protected TweenPosition m_leftMenu;
	protected TweenPosition m_rightMenu;
	protected TweenPosition m_mainMenu;
	protected TweenPosition m_topMenu;

	protected TweenPosition m_tweenTree;

	TweenAlpha m_mainMask;

	protected UIButton m_achivementBtn;
	TweenPosition m_tweenSocial;
	protected UIButton m_socialBtn;
	TweenPosition m_tweenSubscribe;
	
	protected TweenPosition m_flyBag;

	public UISprite Heart;
	public UISprite PetPoint;
	public UISprite Gold;
	/// <summary>
	/// Filled once in the constructor; HideCollider and OpenCollider switch these on and off
	/// together, skipping entries whose objects have since been destroyed.
	/// </summary>
	private List<BoxCollider> m_colliderlist = new List<BoxCollider>();
	
	/// <summary>
	/// Zero means no delayed hide is pending; otherwise it is the time HideAllItem was called.
	/// Update deactivates the root one second later, so a call at 10.0 hides the HUD on the first
	/// Update after 11.0. Update ignores values at or below 0.1.
	/// </summary>
	private float m_hideAllTime = 0.0f;
	/// <summary>
	/// Day of the year the mission button was last clicked, persisted as "MissionBtnLastClickDay";
	/// RefreshMissionBtn starts the reminder pulse once today is two or more days away from it.
	/// </summary>
	private int m_lastClickMissionBtnDay = 0;
	
	/// <summary>
	/// The m_bShow* flags hold what is currently displayed and the m_toShow* flags hold what was
	/// last requested; UpdateItems plays tweens only where a pair differs, then copies the request
	/// over.
	/// </summary>
	bool m_bShowHeart = false;
	bool m_bShowCoins = false;
	bool m_bShowButtonMenu = false;
	bool m_bShowCampaionPoint = false;
	bool m_bShowAddBtn = false;
	bool m_bShowMapBtn = false;
	protected bool m_bShowFakeHeart = false;
	
	public bool m_bShowMainMenu = false;
	
	bool m_toShowCoins = false;
	bool m_toShowHeart = false;
	bool m_toShowAddBtn = false;
	bool m_toShowCampaionPoint = false;
	bool m_toShowButtonMenu = false;
	bool m_toShowMapBtn = false;
	bool m_toShowMainMenu = false;
	
	// 奖励展示
	public bool m_submitReward = false;				// 是否有奖励要展示，不考虑会出现多个获得情况，如多个领取日常奖励窗口直接调用

	public string m_rewardItemType;					// 如果有道具的话分布类型
	public string m_rewardItemName;					// 道具名称
	public int AlertCount;

	/// <summary>
	/// Time of the last social badge refresh in Update, which waits more than 3 seconds between
	/// refreshes.
	/// </summary>
	private float m_lastRefreshTime = 0;

	/// <summary>
	/// Setup order matters: both Init methods must resolve the widget references before
	/// UpdateItems(true) uses them, and the collider list is gathered only once those widgets
	/// exist.
	/// </summary>
	public HudManager()
	{
		if (Instance == null)
		{
			Instance = this;
			mUIObject = GameObject.Find("UIHud");

			InitMainMenu();
			InitMenu();
			// All request flags are still false here, so this forced pass plays the hide path for
			// every group and brings the m_bShow* flags into line with it.
			UpdateItems(true);

			UIToolkits.FindComponents(mUIObject.transform, m_colliderlist);

			// ftue当天情况特殊处理
			if (DB.HasKey("MissionBtnLastClickDay"))
			{
				m_lastClickMissionBtnDay = DB.GetInt("MissionBtnLastClickDay");
			}
			else
			{
				m_lastClickMissionBtnDay = DateTime.Now.DayOfYear;
				DB.SetInt("MissionBtnLastClickDay", m_lastClickMissionBtnDay);
			}
		}
	}
	
	public void HideCollider()
	{
		foreach (BoxCollider collider in m_colliderlist)
		{
			if (collider != null)
			{
				collider.enabled = false;
			}
		}
	}

	public void OpenCollider()
	{
		foreach (BoxCollider collider in m_colliderlist)
		{
			if (collider != null)
			{
				collider.enabled = true;
			}
		}
	}
	
	/// <summary>
	/// Clears the show requests so the next UpdateItems plays the reverse tweens. With immediately
	/// the root is switched off at once; otherwise Update switches it off about a second later,
	/// which gives the tweens time to finish.
	/// </summary>
	public void HideAllItem(bool immediately = false)
	{
		m_toShowCoins = false;
		m_toShowHeart = false;
		m_toShowCampaionPoint = false;
		m_toShowButtonMenu = false;
		m_toShowMapBtn = false;
		m_toShowMainMenu = false;

		if (immediately)
		{
			mUIObject.gameObject.SetActive(false);
			m_hideAllTime = 0;
		}
		else
		{
			m_hideAllTime = Timer.GetSysTimeSinceStartUp();
		}
	}

	/// <summary>
	/// Name lookups under the HUD root, shared by the setup code and by outside callers.
	/// </summary>
	public Transform GetHudTransform(string componentName)
	{
		return UIToolkits.FindChild(mUIObject.transform, componentName);
	}
	
	public T GetChildComponent<T>(string componentName) where T : Component
	{
		return UIToolkits.FindComponent<T>(mUIObject.transform, componentName);
	}
	
	public bool AddChildComponentMouseClick(string componentName, EventDelegate.Callback callback)
	{
		return UIToolkits.AddChildComponentMouseClick(mUIObject.transform, componentName, callback);
	}

	/// <summary>
	/// Updates one menu board: the badge number is shown only for counts above zero, and the "Aim"
	/// sprite follows collectable. A null or inactive board is ignored, so callers must activate a
	/// board before calling.
	/// </summary>
	public virtual void SetHudButtonState(Transform transBoard, int noticeCount, bool collectable)
	{
		if (transBoard == null)
		{
			return;
		}

		if (!transBoard.gameObject.activeInHierarchy)
		{
			return;
		}

		NumberDrawer num = UIToolkits.FindComponent<NumberDrawer>(transBoard);
		
		if (num != null)
		{
			if(noticeCount > 0)
			{
				num.gameObject.SetActive(true);
				num.SetNumberRapid(noticeCount);
			}
			else
			{
				num.gameObject.SetActive(false);
			}
		}
		
		UISprite aimSprite = UIToolkits.FindComponent<UISprite>(transBoard, "Aim");
		
		if (aimSprite != null)
		{
			if (collectable)
			{
				aimSprite.gameObject.SetActive(true);
			}
			else
			{
				aimSprite.gameObject.SetActive(false);
			}
		}

		TweenScale tw = transBoard.GetComponent<TweenScale>();
		if (tw != null)
		{
			if (collectable)
			{
				// AlertCount is reset to 0 by RefreshLeftOrRightMenu, so within one refresh pass
				// only the first collectable board that has a TweenScale starts pulsing and later
				// ones stay still.
				if (AlertCount==0){
					tw.ResetToBeginning();
					tw.PlayForward();
					AlertCount ++;
				}
			}
			else
			{
				// A board that is not collectable has its pulse rewound to the start pose and
				// stopped.
				tw.ResetToBeginning();
				tw.enabled = false;
			}
		}
	}
	
	public void ShowMapItems()
	{
		// Requests every group except campaign points and cancels any pending delayed hide; the
		// tweens run on the next UpdateItems.
		SetShowItem(/* coins */ true,  /* heart */ true, /* add btn */ true, /* campaion point */ false, /* left menu */ true, /* map btn */ true, /* main menu */ true, /* top menu */ true);
		m_hideAllTime = 0;
	}
	
	public void JustShowMainMenu()
	{
		SetShowItem(/* coins */ false,  /* heart */ false, /* add btn */ false, /* campaion point */ false, /* left menu */ false, /* map btn */ false, /* main menu */ true, /* top menu */ false);
		m_hideAllTime = 0;
	}

	/// <summary>
	/// Reactivates the root and records the requests; nothing animates until the next UpdateItems.
	/// Offline mode always forces campaign points off, and showing the heart also hides "BuffBoard"
	/// when it exists.
	/// </summary>
	public void SetShowItem(bool bShowCoins, bool bShowHeart, bool bShowAddBtn, bool bShowCampaionPoint, bool bShowButtonMenu, bool bShowMapBtn, bool bShowMainMenu, bool bShowTopMenu)
	{
		mUIObject.gameObject.SetActive(true);
		m_toShowCoins = bShowCoins;
		m_toShowHeart = bShowHeart;
		m_toShowAddBtn = bShowAddBtn;
		m_toShowCampaionPoint = bShowCampaionPoint;
		m_toShowButtonMenu = bShowButtonMenu;
		// When the mini map is off the map button request is left as it was, so it keeps its last
		// state.
		if (GameEnviroment.Instance.useMiniMap)
			m_toShowMapBtn = bShowMapBtn;
		// Resetting the hide time cancels a delayed hide started earlier by HideAllItem.
		m_toShowMainMenu = bShowMainMenu;
		m_hideAllTime = 0;
		if (GameEnviroment.Instance.OffLineMode)
		{
			m_toShowCampaionPoint = false;
		}
		if (bShowHeart && GetChildComponent<Transform>("BuffBoard") != null)
		{
			GetChildComponent<Transform>("BuffBoard").gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// The object is activated first because a tween on an inactive object does not run. Clearing
	/// onFinished drops the deactivate callback a previous PlayReverse may have left, so the board
	/// is not switched off after it has been shown again.
	/// </summary>
	protected void PlayForward(TweenPosition tweenpos)
	{
		if (tweenpos == null)
		{
			return;
		}

		tweenpos.gameObject.SetActive(true);
		tweenpos.direction = AnimationOrTween.Direction.Forward;
		tweenpos.ResetToBeginning();
		tweenpos.onFinished.Clear();
		tweenpos.PlayForward();
	}
	
	/// <summary>
	/// Plays back to the hidden pose and deactivates the object when it finishes; EventDelegate.Set
	/// replaces any earlier finish handlers rather than adding to them.
	/// </summary>
	void PlayReverse(TweenPosition tweenpos)
	{
		if (tweenpos == null)
		{
			return;
		}

		tweenpos.PlayReverse();
		EventDelegate.Set(tweenpos.onFinished, delegate()
		{
			tweenpos.gameObject.SetActive(false);
		});
	}
	
	virtual protected void OnShowMainView()
	{
		
	}
	
	/// <summary>
	/// Handles each display group on its own: a group animates only when its request differs from
	/// its current state or bForce is set, and its current flag is updated afterwards.
	/// </summary>
	public void UpdateItems(bool bForce = false)
	{
		if (m_bShowHeart != m_toShowHeart || bForce)
		{
			if (m_toShowHeart)
			{
				// When the heart group is shown, the coin counter is also set to the current coin
				// total with a 0.1 s animation.
				m_coinNumber.SetNumber(LocalUser.Current.Coins, 0.1f);
				
				PlayForward(m_tweenHeart);
			}
			else
			{
				PlayReverse(m_tweenHeart);
			}
			
			m_bShowHeart = m_toShowHeart;
		}

		if (m_bShowCoins != m_toShowCoins || bForce)
		{
			if (m_toShowCoins)
			{
				PlayForward(m_tweenCoins);
			}
			else
			{
				PlayReverse(m_tweenCoins);
			}

			m_bShowCoins = m_toShowCoins;
		}

		if (m_bShowCampaionPoint != m_toShowCampaionPoint || bForce)
		{
			if (m_toShowCampaionPoint)
			{
				PlayForward(m_tweenCompaion);
			}
			else
			{
				PlayReverse(m_tweenCompaion);
			}

			m_bShowCampaionPoint = m_toShowCampaionPoint;
		}
		
		if (m_bShowButtonMenu != m_toShowButtonMenu || bForce)
		{
			if (m_toShowButtonMenu)
			{
				// The menus are activated before RefreshLeftOrRightMenu because SetHudButtonState
				// ignores boards that are inactive in the hierarchy.
				m_leftMenu.gameObject.SetActive(true);
				m_rightMenu.gameObject.SetActive(true);

				if (m_topMenu != null)
					m_topMenu.gameObject.SetActive(true);
				
				RefreshLeftOrRightMenu(); 

				PlayForward(m_leftMenu);
				PlayForward(m_rightMenu);
				PlayForward(m_topMenu);
			}
			else
			{
				// The boards are still active at this point, since PlayReverse deactivates them
				// only when the tween ends, so this refresh still reaches them.
				RefreshLeftOrRightMenu();

				PlayReverse(m_leftMenu);
				PlayReverse(m_rightMenu);
				PlayReverse(m_topMenu);
			}
			
			m_bShowButtonMenu = m_toShowButtonMenu;
		}

		if (m_bShowMapBtn != m_toShowMapBtn || bForce)
		{
			if (m_toShowMapBtn)
			{
				PlayForward(m_tweenMap);
				// The social board slides in only after a successful login, but it slides out
				// whatever the login state.
				if (CloudLoginManager.Instance != null && CloudLoginManager.Instance.CurrLoginState == KiiLoginState.LoginSuccess)
				{
					PlayForward(m_tweenSocial);
				}
				PlayForward(m_tweenTree);
				if (GameEnviroment.Instance.OpenSubscribe && SubscribeManager.Instance != null && SubscribeManager.Instance.ServerOpenFlag && m_tweenSubscribe != null)
				{
					PlayForward(m_tweenSubscribe);
				}
			}
			else
			{
				PlayReverse(m_tweenMap);
				PlayReverse(m_tweenSocial);
				PlayReverse(m_tweenTree);
				if (GameEnviroment.Instance.OpenSubscribe && SubscribeManager.Instance != null && SubscribeManager.Instance.ServerOpenFlag && m_tweenSubscribe != null)
				{
					PlayReverse(m_tweenSubscribe);
				}
			}

			m_bShowMapBtn = m_toShowMapBtn;
		}
		
		if (m_bShowMainMenu != m_toShowMainMenu || bForce)
		{
			if (m_toShowMainMenu)
			{
				OnShowMainView();
				
				RefreshIcons();
				
				HideAllExtendBtn();
				//------------------------------
				m_mainMenu.transform.localPosition = new Vector3(0, 0, 0);
				m_mainMenu.to = m_mainMenu.transform.localPosition;
				
				PlayForward(m_mainMenu);
			}
			else
			{
				// If the extended menu is open, its mask is faded out before the main menu slides
				// away; the flag is then cleared so the next OnMainBtn opens the menu rather than
				// closing it.
				if (IsMainMuneShowingExtend)
				{
					HideMainMenu();
					PlayReverse(m_mainMenu);
				}
				else
				{
					PlayReverse(m_mainMenu);
				}
				
				IsMainMuneShowingExtend = false;
			}
			m_bShowMainMenu = m_toShowMainMenu;
		}
		
		if (m_bShowAddBtn != m_toShowAddBtn || bForce)
		{
			if (m_toShowAddBtn)
			{
				// These buttons are looked up by name on every change instead of through the
				// cached m_addHeartBtn and m_addCoinBtn.
				GetChildComponent<UIButton>("AddHeartBtn").gameObject.SetActive(true);
				GetChildComponent<UIButton>("AddCoinBtn").gameObject.SetActive(true);
			}
			else
			{
				GetChildComponent<UIButton>("AddHeartBtn").gameObject.SetActive(false);
				GetChildComponent<UIButton>("AddCoinBtn").gameObject.SetActive(false);
			}
			
			m_bShowAddBtn = m_toShowAddBtn;
		}

		
	}
	/// <summary>
	/// The social board is shown whenever a login manager exists and its state is anything other
	/// than OffLine.
	/// </summary>
	private void RefreshSocialBtn()
	{
		if (CloudLoginManager.Instance != null && CloudLoginManager.Instance.CurrLoginState != KiiLoginState.OffLine)
		{
			m_socialBoard.gameObject.SetActive(true);
		}
		else
		{
			m_socialBoard.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Refreshes every left and right menu board; resetting AlertCount first lets the pulse go to
	/// the first collectable board in this call order.
	/// </summary>
	protected virtual void RefreshLeftOrRightMenu()
	{
		AlertCount = 0;
		RefreshVideoADBtn();
		RefreshDailyRewardBtn();
		RefreshMissionBtn();
		RefreshSocialBtn();
		RefreshChallengeBtn();
		RefreshRiddleBtn();
		// vip按钮不需要显示在地图
		SetHudButtonState(m_vipBoard, 0, false);
	}

	public void ShowFakeHeart(bool val)
	{
		m_bShowFakeHeart = val;
	}

	/// <summary>
	/// Below the stage threshold the board is hidden; for example, with StageAvailableCount 5 and
	/// OpenDailyRewardsStageNum 10 it stays hidden. Otherwise it is shown only while a daily reward
	/// can be claimed or the "VideoDaily" key reads 0.
	/// </summary>
	protected virtual void RefreshDailyRewardBtn()
	{
		bool hasCanGetReward = false;

		// 新手期间不显示每日奖励
		if (LocalUser.Current.StageAvailableCount < CapsConfig.Instance.OpenDailyRewardsStageNum)
		{
			m_dailyRewardBoard.gameObject.SetActive(false);
			hasCanGetReward = false;
		}
		else
		{
			int daycount = 0;
			hasCanGetReward = LocalUser.Current.CanGetDailyReward(out daycount);
			
			if (!hasCanGetReward)
			{
				hasCanGetReward = DB.GetInt("VideoDaily") == 0;
			}
			
			if (hasCanGetReward)
			{
				m_dailyRewardBoard.gameObject.SetActive(true);
				// The board is activated just above so that SetHudButtonState does not skip it.
				SetHudButtonState(m_dailyRewardBoard, 0, hasCanGetReward);
			}
			else
			{
				m_dailyRewardBoard.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// A mission is collectable only when the user is logged in or offline mode is on, a mission is
	/// available, and its progress has reached the target. For a logged-in user with an unfinished
	/// mission, a last click on day 100 and today day 103 give a gap of 3, so the reminder pulse is
	/// armed.
	/// </summary>
	void RefreshMissionBtn()
	{
		bool missionCollectable = false;
		TweenScale remindTween = null;
		
		// 新手期间不显示任务
		if (LocalUser.Current.StageAvailableCount < CapsConfig.Instance.OpenMissionStageNum)
		{
			m_missionBoard.gameObject.SetActive(false);
		}
		else
		{
			m_missionBoard.gameObject.SetActive(true);
			
			if (CloudLoginManager.Instance != null && CloudLoginManager.Instance.CurrLoginState == KiiLoginState.LoginSuccess ||
				GameEnviroment.Instance.OffLineMode)
			{
				if (MissionManager.Instance.MissionAvailable() &&
					MissionManager.Instance.GetCurMissionProgress() >=
					MissionManager.Instance.GetCurMissionTargetProgress())
				{
					missionCollectable = true;
				}
				else if(CloudLoginManager.Instance.CurrLoginState == KiiLoginState.LoginSuccess && MissionManager.Instance.MissionAvailable())
				{
					// 点击过任务按钮的日期与当前日期相差两天及以上，开启动效
					if(Mathf.Abs(m_lastClickMissionBtnDay - DateTime.Now.DayOfYear) >= 2)
					{
						// Assumes MissionBoard carries a TweenScale. It is started after
						// SetHudButtonState below, which rewinds and stops it while not collectable.
						remindTween = m_missionBoard.GetComponent<TweenScale>();
					}

					missionCollectable = false;
				}
				else
				{
					missionCollectable = false;
				}
			}
			else
			{
				missionCollectable = false;
			}
			
			SetHudButtonState(m_missionBoard, 0, missionCollectable);
			if (remindTween != null)
			{
				remindTween.enabled = true;
			}
		}
	}

	/// <summary>
	/// The board is hidden when there is no login manager, the state is OffLine, or
	/// HasOpenChallenge is 0; otherwise its badge shows the Item_Challenge count, and a count of 0
	/// hides the badge.
	/// </summary>
	void RefreshChallengeBtn()
	{
		// 打开关卡挑战界面的按钮
		if (CloudLoginManager.Instance != null && CloudLoginManager.Instance.CurrLoginState != KiiLoginState.OffLine)
		{
			if (ChallengeManager.HasOpenChallenge == 0)
			{
				m_challengeBoard.gameObject.SetActive(false);
			}
			else
			{
				m_challengeBoard.gameObject.SetActive(true);
				int challengeItemCount = GameUserItemManager.Instance.GetItemCount(PurchasedItem.Item_Challenge);
				
				SetHudButtonState(m_challengeBoard, challengeItemCount, false);
			}
		}
		else
		{
			m_challengeBoard.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Hook for derived classes; Update calls it before applying pending display changes.
	/// </summary>
	virtual public void OnUpdate()
	{
		
	}
	
	/// <summary>
	/// Each call applies pending requests, keeps the visible counters current, finishes a delayed
	/// hide once its second has passed, and refreshes the social badge.
	/// </summary>
	public void Update()
	{
		OnUpdate();
		UpdateItems(false);
		
		if(m_bShowHeart)
		{
			RefreshHeart();
		}
		
		if(m_bShowCoins)
		{
			// The coin counter is set again on every call while coins are shown, animating over
			// aniDuration, which is 0.2 s.
			m_coinNumber.SetNumber(LocalUser.Current.Coins, aniDuration);
		}
		
		if(m_bShowCampaionPoint)
		{
			m_campaionPointNumber.SetNumber(LocalUser.Current.PetPoint, 0.1f);
		}
		
		if (m_hideAllTime > 0.1f && Timer.GetSysTimeSinceStartUp() > m_hideAllTime + 1.0f)
		{
			mUIObject.gameObject.SetActive(false);
			m_hideAllTime = 0;
		}

		//刷新社交按钮
		if (CloudLoginManager.Instance != null && CloudLoginManager.Instance.CurrLoginState == KiiLoginState.LoginSuccess && GlobalVars.CurAppFlow == TAppFlow.Map && (Timer.GetSysTimeSinceStartUp() - m_lastRefreshTime) > 3.0f)
		{
			m_lastRefreshTime = Timer.GetSysTimeSinceStartUp();
			int messageCount = CloudLoginManager.Instance.CurrentUser.Messages.Where(p=>p.MsgType != KiiMsgType.AgreeUnLockHelp && p.MsgType != KiiMsgType.SendReduceRiddleTime).Count();
			SetHudButtonState(m_socialBoard, messageCount, false);
		}
	}
	
	virtual protected void OnShowMenu(bool forward)
	{}
	
	/// <summary>
	/// Resolves the widget references by name and hides every tweened board so the forced
	/// UpdateItems starts from a hidden state. It also wires the click handlers; PetPoint, Gold and
	/// the fields called later at setup must be found before they are used here.
	/// </summary>
	virtual protected void InitMenu()
	{
		// get references
		m_bagBtn = GetChildComponent<UIButton>("BagBtn");
		m_mainMenu = GetChildComponent<TweenPosition>("MainMenu");
		m_soundBtn = GetChildComponent<UIButton>("SoundBtn");
		m_musicBtn = GetChildComponent<UIButton>("MusicBtn");
		m_outBtn = GetChildComponent<UIButton>("OutBtn");
		m_settingBtn = GetChildComponent<UIButton>("SettingBtn");
		m_helpBtn = GetChildComponent<UIButton>("HelpBtn");
		m_mainMask = GetChildComponent<TweenAlpha>("BlockerBtn");
		m_out1Btn = GetChildComponent<UIButton>("OutBtn1");
		
		m_leftMenu = GetChildComponent<TweenPosition>("LeftMenu");
		m_rightMenu = GetChildComponent<TweenPosition>("RightMenu");
		m_topMenu = GetChildComponent<TweenPosition>("TopMenu");
		
		m_tweenHeart = GetChildComponent<TweenPosition>("HeartBoard");
		m_tweenCoins = GetChildComponent<TweenPosition>("CoinsBoard");
		m_tweenCompaion = GetChildComponent<TweenPosition>("CompaionBoard");

		// This is the same "CoinsBoard" object as m_tweenCoins, looked up as a Transform so the
		// "StoreBtn" sprite can be found under it.
		m_GoldBoard = GetChildComponent<Transform>("CoinsBoard");

		m_achivementBtn = GetChildComponent<UIButton>("ArchivementBtn");

		m_webBoard = GetChildComponent<Transform>("WebBoard");

		m_missionBoard = GetChildComponent<Transform>("MissionBoard");
		m_archivementBoard = GetChildComponent<Transform>("ArchivementBoard");
		m_socialBoard = GetChildComponent<Transform>("SocialBoard");
		m_challengeBoard = GetChildComponent<Transform>("ChallengeBoard");
		m_vipBoard = GetChildComponent<Transform>("VIPBoard");
		m_dailyRewardBoard = GetChildComponent<Transform>("DailyRewardBoard");
		m_giftBoard = GetChildComponent<Transform>("GiftBagBoard");
		m_maxHeart = GetChildComponent<Transform>("HeartMax");

		AddChildComponentMouseClick("ChallengeBtn", OnChallengeBtnClick);

		m_campaionPointNumber = GetChildComponent<NumberDrawer>("CampaionPointCount");

		Heart = GetChildComponent<UISprite>("HeartBtn");
		// Needs m_tweenCompaion, which is resolved above.
		PetPoint = UIToolkits.FindComponent<UISprite>(m_tweenCompaion.transform, "PetPointIcon");
		Gold = UIToolkits.FindComponent<UISprite>(m_GoldBoard, "StoreBtn");

		m_tweenMap = GetChildComponent<TweenPosition>("MapBtn");
		m_tweenSocial = GetChildComponent<TweenPosition>("SocialBoard");
		m_tweenTree = GetChildComponent<TweenPosition>("TreeBoard");
		m_tweenSubscribe = GetChildComponent<TweenPosition>("SubscribeBoard");
		// The subscribe board is hidden when the feature is off, no SubscribeManager exists, or
		// the server flag is off; UpdateItems checks the same conditions before moving it.
		if (!GameEnviroment.Instance.OpenSubscribe || SubscribeManager.Instance == null || !SubscribeManager.Instance.ServerOpenFlag)
		{
			if (m_tweenSubscribe != null)
			{
				m_tweenSubscribe.gameObject.SetActive(false);
			}
		}

		m_tweenHeart.gameObject.SetActive(false);
		m_tweenMap.gameObject.SetActive(false);
		m_tweenCoins.gameObject.SetActive(false);
		m_tweenCompaion.gameObject.SetActive(false);
		m_leftMenu.gameObject.SetActive(false);
		m_rightMenu.gameObject.SetActive(false);
		UIToolkits.SetActive(m_topMenu, false);
		m_mainMenu.gameObject.SetActive(false);
		if (m_tweenTree != null)
		{
			m_tweenTree.gameObject.SetActive(false);
		}

		GetChildComponent<Transform>("MyInfoBtn").gameObject.SetActive(true);
		AddChildComponentMouseClick("MyInfoBtn", OnClickMyInfo);
		AddChildComponentMouseClick("MissionBtn", OnMissionBtnClick);
		AddChildComponentMouseClick("DailyRewardBtn", OnDailyRewardBtnClick);

		AddChildComponentMouseClick("OutBtn", delegate()
		{
			OnQuitClicked();
		});
		AddChildComponentMouseClick("OutBtn1", delegate()
		{
			OnQuitClicked();
		});

		AddChildComponentMouseClick("HelpBtn", delegate()
		{
			NormetiaAnalysis.Instance.trackString("T06", "12");
			BaseApplication.BaseSingleton.mCurGameState.PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UIHowToPlay>());
		});

		m_mainBtn = GetChildComponent<UIButton>("MainBtn");
		AddChildComponentMouseClick("MainBtn", OnMainBtn);
		AddChildComponentMouseClick("BlockerBtn", OnMainBtn);
		AddChildComponentMouseClick("SettingBtn", delegate()
		{
			if (MapController.Instance != null && MapController.Instance.HeadMoveFlow == MapController.MoveFlow.FlyBird)
			{
				return;
			}
			
			UISetting setPanel = UIWindowManager.Singleton.CreateWindow<UISetting>();
			BaseApplication.BaseSingleton.mCurGameState.PopUpWindow(setPanel);
		});
		m_flyBag = GetChildComponent<TweenPosition>("FlyBag");
		
		// "UserBoard" is hidden if either challenges or pets are disabled.
		if (!GameEnviroment.Instance.UseChallenge && GetChildComponent<Transform>("UserBoard"))
		{
			GetChildComponent<Transform>("UserBoard").gameObject.SetActive(false);
		}
		if (!GameEnviroment.Instance.OpenPet && GetChildComponent<Transform>("UserBoard"))
		{
			GetChildComponent<Transform>("UserBoard").gameObject.SetActive(false);
		}

		AddChildComponentMouseClick("ArchivementBtn", OnAchievementBtnClick);

		AddChildComponentMouseClick("AddHeartBtn", OnAddHeart);
		AddChildComponentMouseClick("MapBtn", OnMapBtnClick);
		
		m_coinNumber = GetChildComponent<NumberDrawer>("MoneyNumber");
		
		m_addCoinBtn = GetChildComponent<UIButton>("AddCoinBtn");
		m_addHeartBtn = GetChildComponent<UIButton>("AddHeartBtn");

		// The coin button does nothing but show a message when the store is hidden, and does
		// nothing at all while another popup is open. Any exception thrown while opening the store
		// is caught and logged.
		EventDelegate.Set(m_addCoinBtn.onClick, delegate()
		{
			try
			{
                if (GameEnviroment.Instance.HideStore == 1)
                {
                    UIMessageBox.Show(Localization.Get("StoreHided"));
                    return;
                }

                // 如果有其他弹窗，禁止弹出商店窗口 否则会出现赚金币内容出现在商店中
                if (BaseApplication.BaseSingleton.mCurGameState.GetPopUpWindow() != null)
                {
                    return;
                }
			    
				NormetiaAnalysis.Instance.trackString("T06", "6");
				GlobalVars.ResourceSource = "HudCoins";
				LoginState.Instance.PopUpStoreUI(UIStore.StoreTab.COIN);
				LocalUser.Current.ChangePayScore(PayScores.OpenMall, 0);
			}
			catch
			{
				Debug.Log("Error:" + m_addCoinBtn.gameObject);
			}
		});

		AddChildComponentMouseClick("SocialBtn", OnSocialBtnClick);
		m_socialBtn = GetChildComponent<UIButton>("SocialBtn");

		m_campaionPointNumber.SetNumberRapid(LocalUser.Current.PetPoint);
		
		
		AddChildComponentMouseClick("BagBtn", delegate()
		{
			NormetiaAnalysis.Instance.trackString("T06", "8");
			BaseApplication.BaseSingleton.mCurGameState.PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UIBaggage>());						
			
		});
		
		// Snaps both counters to their current values with no animation.
		ImmediateUpdateCoinPetPoint();
	}
	
	/// <summary>
	/// Recording today's day and persisting it stops the reminder pulse for the next two days. If
	/// the login state is neither LoginSuccess nor OffLine, a connecting window is shown that
	/// reruns this handler, and auto login is retried.
	/// </summary>
	void OnMissionBtnClick()
	{
		NormetiaAnalysis.Instance.trackString("T06", "10");
		m_lastClickMissionBtnDay = DateTime.Now.DayOfYear;
		DB.SetInt("MissionBtnLastClickDay", m_lastClickMissionBtnDay);
		TweenScale tw = m_missionBoard.GetComponent<TweenScale>();
		tw.enabled = false;

		if (CloudLoginManager.Instance.CurrLoginState != KiiLoginState.LoginSuccess &&
		    CloudLoginManager.Instance.CurrLoginState != KiiLoginState.OffLine)
		{
			UIWindowManager.Singleton.GetUIWindow<UIConnectWaitting>().ShowConnecting(delegate() { OnMissionBtnClick(); });
			CloudLoginManager.Instance.RetryAutoLogin();
		}
		else
		{
			LoginState.Instance.PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UIMission>());
		}
	}
	
	/// <summary>
	/// Follows the same login check and retry pattern as OnMissionBtnClick before opening the daily
	/// rewards window.
	/// </summary>
	protected void OnDailyRewardBtnClick()
	{
		NormetiaAnalysis.Instance.trackString("T06", "11");
		if(CloudLoginManager.Instance.CurrLoginState != KiiLoginState.LoginSuccess && CloudLoginManager.Instance.CurrLoginState != KiiLoginState.OffLine)
		{
			UIWindowManager.Singleton.GetUIWindow<UIConnectWaitting>().ShowConnecting(delegate() { OnDailyRewardBtnClick(); });
			CloudLoginManager.Instance.RetryAutoLogin();
		}
		else
		{
			LoginState.Instance.PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UIDailyRewards>());
		}
	}

	public virtual void OnMapBtnClick()
	{
		NormetiaAnalysis.Instance.trackString("T06", "5");
		if (GlobalVars.UseSFX)
		{
			AudioController.Play("BoardIn");
		}
		BaseApplication.BaseSingleton.mCurGameState.PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UIBlockerSelector>());
	}

	/// <summary>
	/// Follows the same login retry pattern; once the user is logged in or offline, the social UI
	/// opens.
	/// </summary>
	public virtual void OnSocialBtnClick()
	{
		NormetiaAnalysis.Instance.trackString("T06", "7");
		if (CloudLoginManager.Instance.CurrLoginState != KiiLoginState.LoginSuccess && CloudLoginManager.Instance.CurrLoginState != KiiLoginState.OffLine)
		{
			UIWindowManager.Singleton.GetUIWindow<UIConnectWaitting>().ShowConnecting(delegate() { OnSocialBtnClick(); });
			CloudLoginManager.Instance.RetryAutoLogin();
		}
		else
		{
			UIWindowManager.Singleton.GetUIWindow<UISocial>().ShowSocialUI();			
		}

	}

	public virtual void OnChallengeBtnClick()
	{
		LoginState.Instance.PopChallengeListUI();
	}

	/// <summary>
	/// Follows the same login retry pattern before opening the achievement window.
	/// </summary>
	void OnAchievementBtnClick()
	{
		NormetiaAnalysis.Instance.trackString("T06", "3");
		if (CloudLoginManager.Instance.CurrLoginState != KiiLoginState.LoginSuccess && CloudLoginManager.Instance.CurrLoginState != KiiLoginState.OffLine)
		{
			UIWindowManager.Singleton.GetUIWindow<UIConnectWaitting>().ShowConnecting(delegate() { OnAchievementBtnClick(); });
			CloudLoginManager.Instance.RetryAutoLogin();
		}
		else
		{
			LoginState.Instance.PopUpWindow(UIWindowManager.Singleton.GetUIWindow<UIArchivement>());
		}
	}

	public virtual void OnClickMyInfo()
	{
		NormetiaAnalysis.Instance.trackString("T06", "9");
		UIWindowManager.Singleton.GetUIWindow<UIUserInfo>().ShowDetailsByUserId(string.Empty, string.Empty, string.Empty);
	}
	
	virtual protected void RefreshHeart()
	{
		HeartManager.RefreshHeart();
	}
	
	/// <summary>
	/// The music toggle stores "Music" as 1 or 0 and, when music is switched on, plays map music
	/// outside the three game modes or the game's own music inside them. The sound toggle stores
	/// "SFX" the same way. Both then refresh the menu icons.
	/// </summary>
	private void InitMainMenu()
	{
		//地图
		AddChildComponentMouseClick("MapBtn", delegate()
		{
			BaseApplication.BaseSingleton.mCurGameState.PopUpWindow(
				UIWindowManager.Singleton.GetUIWindow<UIBlockerSelector>());
			CameraEffectManager.Singleton.BlurGameArea(false, false, false);
		});

		// 音乐按钮
		AddChildComponentMouseClick("MusicBtn", delegate()
		{
			GlobalVars.UseMusic = !GlobalVars.UseMusic;
			DB.SetInt("Music", GlobalVars.UseMusic ? 1 : 0);
			AudioController.EnableMusic(GlobalVars.UseMusic);
			
			if (GlobalVars.UseMusic)
			{
				if(GlobalVars.CurAppFlow != TAppFlow.GameMode_Normal
				   && GlobalVars.CurAppFlow != TAppFlow.GameMode_Challenge
				   && GlobalVars.CurAppFlow != TAppFlow.GameMode_Riddle)
				{
					AudioController.PlayMusic("MapMusic");
				}
				else
				{
					GameLogic.Singleton.PlayMusic();
				}
			}
			
			RefreshIcons();
		});

		// 声音按钮
		AddChildComponentMouseClick("SoundBtn", delegate()
		{
			GlobalVars.UseSFX = !GlobalVars.UseSFX;
			DB.SetInt("SFX", GlobalVars.UseSFX ? 1 : 0);
			RefreshIcons();
		});
	}

	/// <summary>
	/// Hides every button of the extended menu along with its mask; the null checks allow some of
	/// these buttons to be missing from the layout.
	/// </summary>
	public void HideAllExtendBtn()
	{
		if (m_soundBtn != null)
		{
			m_soundBtn.gameObject.SetActive(false);
		}
		
		if (m_musicBtn != null)
		{
			m_musicBtn.gameObject.SetActive(false);
		}

		m_outBtn.gameObject.SetActive(false);
		m_settingBtn.gameObject.SetActive(false);
		if (m_helpBtn != null)
		{
			m_helpBtn.gameObject.SetActive(false);
		}
		m_mainMask.gameObject.SetActive(false);
		
		if (m_out1Btn != null)
		{
			m_out1Btn.gameObject.SetActive(false);
		}

		m_achivementBtn.gameObject.SetActive(false);
		m_bagBtn.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Toggles the extended menu after a series of guards. Outside challenge mode, an active
	/// tutorial on an unfinished stage blocks the toggle except in normal mode with a tutorial type
	/// other than NoDrag. It is also blocked while either tutorial window is up or the map is
	/// moving. In game modes it works only during play.
	/// </summary>
	public void OnMainBtn()
	{
		if (GlobalVars.CurAppFlow != TAppFlow.GameMode_Challenge)
		{
			if (FtueManager.Instance != null && FtueManager.Instance.HasFtue() && LocalUser.Current.StageFTUEFinished < GlobalVars.CurStageNum)
			{
				if (GlobalVars.CurAppFlow == TAppFlow.GameMode_Normal)
				{
					if (FtueManager.Instance.CurrentFtue.ftueType == FtueType.NoDrag)
					{
						return;
					}
				}
				else
				{
					return;
				}
			}
		}

		if (UIWindowManager.Singleton.IsVisible<UIFTUENew>())
		{
			return;
		}
		if (UIWindowManager.Singleton.GetUIWindow<UIFTUE>().HasFtue())
		{
			return;
		}

		if (MapController.Instance != null && MapController.Instance.IsMoving())
		{
			return;
		}

		if(GlobalVars.CurAppFlow == TAppFlow.GameMode_Normal
		   || GlobalVars.CurAppFlow == TAppFlow.GameMode_Challenge
		   || GlobalVars.CurAppFlow == TAppFlow.GameMode_Riddle)
		{
			if (GameLogic.Singleton.GetGameFlow() != TGameFlow.EGameState_Playing)
			{
				return;
			}
		}
		
		// The sound is chosen from the state before the toggle: "BoardIn" when opening and
		// "BoardOut" when closing.
		if (GlobalVars.UseSFX)
		{
			if (!IsMainMuneShowingExtend)
			{
				AudioController.Play("BoardIn");
			}
			else
			{
				AudioController.Play("BoardOut");
			}
		}

		if (!IsMainMuneShowingExtend)
		{
			ShowMainMenu();
			CameraEffectManager.Singleton.BlurGameArea(true, false, true);
		}
		else
		{
			HideMainMenu();
			CameraEffectManager.Singleton.BlurGameArea(false, false, false);
		}
		
		if(GlobalVars.CurAppFlow == TAppFlow.GameMode_Normal 
		   || GlobalVars.CurAppFlow == TAppFlow.GameMode_Challenge
		   || GlobalVars.CurAppFlow == TAppFlow.GameMode_Riddle)
		{
			if (GameLogic.Singleton != null)
			{
				if (!IsMainMuneShowingExtend)
				{
					GameLogic.Singleton.PauseGame();
				}
				else
				{
					GameLogic.Singleton.ResumeGame();
				}
			}
		}

		// The flip must come last, because every branch above reads the old value.
		IsMainMuneShowingExtend = !IsMainMuneShowingExtend;
	}

	/// <summary>
	/// Fades in the blocker mask; OnShowMenu(true) lets derived classes show their own buttons.
	/// </summary>
	protected void ShowMainMenu()
	{
		OnShowMenu(true);
		ShowMainMenuItem(m_mainMask);
		
		RefreshIcons();
	}
	
	protected void HideMainMenu()
	{
		OnShowMenu(false);
		HideMainMenuItem(m_mainMask, null);
	}

	// 设置主菜单按钮的状态
	virtual protected void RefreshIcons()
	{
	}
	
	/// <summary>
	/// Works like PlayForward, but for any UITweener and without a null check.
	/// </summary>
	protected void ShowMainMenuItem(UITweener tweener)
	{
		tweener.gameObject.SetActive(true);
		tweener.direction = AnimationOrTween.Direction.Forward;
		tweener.ResetToBeginning();
		tweener.onFinished.Clear();
		tweener.PlayForward();
	}
	
	/// <summary>
	/// Rewinds the tween before playing it in reverse, then on finish runs the optional callback
	/// and deactivates the object; Set replaces any earlier finish handler.
	/// </summary>
	protected void HideMainMenuItem(UITweener tweener, Action callback = null)
	{
		tweener.direction = AnimationOrTween.Direction.Reverse;
		tweener.ResetToBeginning();
		tweener.PlayReverse();
		EventDelegate.Set(tweener.onFinished, delegate()
		{
			if (callback != null)
			{
				callback();
			}
			
			tweener.gameObject.SetActive(false);
		});
	}
	
	/// <summary>
	/// Closes the stage editor and the extended menu first, then ends any visible tutorial. In game
	/// modes the quit dialog opens unless the game is loading, the back button is locked, an area
	/// tip is pending, or the stage target window is showing; elsewhere the quit confirmation
	/// window opens.
	/// </summary>
	public void OnQuitClicked()
	{
		if (UIWindowManager.Singleton.IsVisible<UIStageEditor>())
		{
			UIWindowManager.Singleton.GetUIWindow<UIStageEditor>().HideWindow(true);
		}

		// 隐藏main按钮
		if (IsMainMuneShowingExtend)
		{
			// OnMainBtn keeps its own guards, so the menu can stay open here if one of them
			// applies.
			OnMainBtn();
		}
		
		// 如果是新手引导，则直接跳过
		if (UIWindowManager.Singleton.IsVisible<UIFTUENew>())
		{
			UIWindowManager.Singleton.GetUIWindow<UIFTUENew>().EndFTUE();
		}

		if (UIWindowManager.Singleton.IsVisible<UIFTUE>())
		{
			UIWindowManager.Singleton.GetUIWindow<UIFTUE>().EndFTUEStep();
		}
		
		if(GlobalVars.CurAppFlow == TAppFlow.GameMode_Normal
		   || GlobalVars.CurAppFlow == TAppFlow.GameMode_Challenge
		   || GlobalVars.CurAppFlow == TAppFlow.GameMode_Riddle)
		{
			if (GlobalVars.IsLoading)
			{
				return;
			}
			
			if (GlobalVars.LockBackButton)
			{
				return;
			}
			
			if (GlobalVars.NeedPlayArearTip == 1)
			{
				return;
			}
			
			// 如果现在显示的是关卡开始页面
			if (UIWindowManager.Singleton.IsVisible<UIStageTarget>())
			{
				return;
			}
			
			if (UIWindowManager.Singleton.IsVisible<UIStageEditor>())
			{
				UIWindowManager.Singleton.GetUIWindow<UIStageEditor>().HideWindow(true);
			}
			
			GameState.Instance.PopUpQuitGameUI(true);
		}
		else
		{
			BaseApplication.BaseSingleton.mCurGameState.PopUpWindow(UIWindowManager.Singleton.CreateWindow<UIQuitConfirm>());
		}
	}

	/// <summary>
	/// After 0.4 s a single "AddPetPoint2" sprite flies from the button to 15 pixels right of the
	/// pet point icon; one second later 2 pet points are added and the callback runs.
	/// </summary>
	public void PraiseUser(string userAccount, UIButton bt, Action callback = null)
	{
		Camera cam = GlobalVars.cameraUI.GetComponent<Camera>();
		
		Timer.AddDelayFunc(0.4f, delegate()
		{
			Vector3 UIFrom = UIToolkits.GetUIObjectScreenPos (bt.transform, cam);
			Vector3 UITo = UIToolkits.GetUIObjectScreenPos (Instance.PetPoint.transform, cam);
			UITo.x = UITo.x + 15;
			
			FlyEffectManager.Singleton.AddFlyEffect(EffectSprite.UISingleSpriteOnUI, "AddPetPoint" + 2, UIFrom,
			                                        UITo, 1.0f, 0.0f, null);
			
			Timer.AddDelayFunc(1.0f, delegate()
			{
				PetManager.Singleton.AddPetPoint(2);

				if (callback != null)
				{
					callback();
				}
			});
		});
	}
	
	/// <summary>
	/// Stores a pending reward; PlayFlyRewards clears m_submitReward once it has run.
	/// </summary>
	public void SubmitRewards(string type, string name)
	{
		m_rewardItemType = type;
		m_rewardItemName = name;
		m_submitReward = true;
	}
	
	/// <summary>
	/// Uses the same start transform for every reward item.
	/// </summary>
	public void PlayFlyRewards(GameRewards rewards, Transform trans, Action endCb = null, float goldDelayTime = 0.6f)
	{
		Transform[] transArr = new Transform[rewards.Items.Count];
		for (int i = 0; i < transArr.Length; i++)
		{
			transArr[i] = trans;
		}

		PlayFlyRewards(rewards, transArr, endCb, goldDelayTime);
	}

	/// <summary>
	/// Gold and pet points fly to their counters at once and are credited after goldDelayTime,
	/// while items are credited immediately and flown together through PlayFlyItems. trans needs at
	/// least one entry per reward item. endCb goes to PlayFlyItems when items exist; otherwise it
	/// is scheduled after 1 s.
	/// </summary>
	public void PlayFlyRewards(GameRewards rewards, Transform[] trans, Action endCb = null, float goldDelayTime = 0.6f)
	{
		List<PurchasedItem> flyItemIds = new List<PurchasedItem>();
		List<Transform> flyItemTransArr = new List<Transform>();
		List<int> flyItemNumArr = new List<int>();
		
		for (int i = 0; i < rewards.Items.Count; i++)
		{
			// The delayed callbacks capture index rather than i, since i is shared by the whole
			// loop and would equal Items.Count by the time they run.
			int index = i;
			switch (rewards.Items[i].Type)
			{
			case GameRewardType.Gold:
				Instance.PlayFlyEffect(HudFlyEffect.Gold, trans[i], rewards.Items[i].Value);

				Timer.AddDelayFunc(goldDelayTime, delegate() {
					PaymentManager.GetInstance().AddCoins(rewards.Items[index].Value, true);
				});
				break;
			case GameRewardType.PetPoint:
				Instance.PlayFlyEffect(HudFlyEffect.PetPoint, trans[i], rewards.Items[i].Value);
				
				Timer.AddDelayFunc(goldDelayTime, delegate() {
					PetManager.Singleton.AddPetPoint(rewards.Items[index].Value);
				});
				break;
			case GameRewardType.Item:
				flyItemIds.Add(rewards.Items[i].ItemId);
				flyItemTransArr.Add(trans[i]);
				flyItemNumArr.Add(rewards.Items[i].Value);
				GameUserItemManager.Instance.AddItem(rewards.Items[i].ItemId, rewards.Items[i].Value , rewards.Items[i].TimeLimit);
				break;
			}
		}
		
		if (flyItemIds.Count > 0)
		{
			PlayFlyItems(flyItemIds, flyItemTransArr, flyItemNumArr, endCb);
		}
		else
		{
			Timer.AddDelayFunc(1.0f, endCb);
		}
		
		m_submitReward = false;
	}
	
	/// <summary>
	/// Base versions only reactivate the HUD or do nothing; derived classes supply the item flight.
	/// </summary>
	public virtual void PlayFlyItem(PurchasedItem item, Transform from, int num, Action endCb)
	{
		mUIObject.gameObject.SetActive(true);
	}
	
	public virtual void PlayFlyItems(List<PurchasedItem> items, List<Transform> froms, List<int> nums, Action endCb)
	{
	}
	
	public virtual void FlyItem(PurchasedItem item, Transform from, int num, Action endCb)
	{
		
	}
	
	public void PlayFlyEffect(HudFlyEffect effect, UISprite from, int addnum)
	{
		PlayFlyEffect(effect, from.transform, addnum);
	}

	/// <summary>
	/// Works out how many sprites to fly toward the matching counter. Gold above 100 sends a tenth,
	/// capped at 20 (500 gives 20, 150 gives 15); otherwise it sends half, so 60 gives 30 and 1
	/// gives 0, meaning nothing flies. Pet points above 100 send half, capped at 20; hearts send
	/// one per point.
	/// </summary>
	public float PlayFlyEffect(HudFlyEffect effect, Transform from, int addnum)
	{
		Camera cam = GlobalVars.cameraUI.GetComponent<Camera>();
		Vector2 FromPos = UIToolkits.GetUIObjectScreenPos (from, cam);
		int flyCount = 0;
		UISprite UITarget = null;
		
		Vector2 ToPos = Vector2.zero;
		
		switch (effect)
		{
		case HudFlyEffect.Gold:
			
			ToPos = UIToolkits.GetUIObjectScreenPos (Gold.transform, cam);
			UITarget = Gold;
			if (addnum > 100)
			{
				flyCount = Math.Min(addnum / 10, 20);
			}
			else
			{
				flyCount = addnum / 2;
			}
			break;
		case HudFlyEffect.Heart:
			ToPos = UIToolkits.GetUIObjectScreenPos (Heart.transform, cam);
			UITarget = Heart;
			flyCount = addnum;
			break;
		case HudFlyEffect.PetPoint:
			ToPos = UIToolkits.GetUIObjectScreenPos (PetPoint.transform, cam);
			UITarget = PetPoint;
			if (addnum > 100)
			{
				flyCount = Math.Min(addnum / 2, 20);
			}
			else
			{
				flyCount = addnum / 2;
			}
			break;
		}

		string spriteName = UITarget.spriteName;

		return PlayFlyEffect(spriteName, EffectSprite.UIBoardSpriteOnUI, UITarget, FromPos, ToPos, flyCount);
	}
	
	/// <summary>
	/// Picks a left or right curve from the start point's side of the screen and whether the target
	/// is higher. Each sprite starts 0.05 s after the previous one, so 20 sprites finish starting
	/// at 0.95 s. When each arrives, the target's Animation is replayed. The return value is the
	/// time reported for the last sprite, or 0 if none flew.
	/// </summary>
	public float PlayFlyEffect(string spriteName, EffectSprite flyEffectCase, UISprite effectTarget, Vector2 frompos, Vector2 topos, int flyCount)
	{
		float totalTime = 0;
		
		int halfWidth = BaseApplication.BaseSingleton.Width / 2;
		
		// 分配动画 左 右
		String ani = string.Empty;
		
		// With a width of 1080 the half is 540, so a start at x 700 that moves upward uses
		// "ItemRewardFlyRight".
		if (frompos.x > halfWidth)
		{
			if (topos.y > frompos.y)
			{
				ani = "ItemRewardFlyRight";
			}
			else
			{
				ani = "ItemRewardFlyLeft";
			}
		}
		else
		{
			if (topos.y > frompos.y)
			{
				ani = "ItemRewardFlyLeft";
			}
			else
			{
				ani = "ItemRewardFlyRight";
			}
		}
		
		for (int i = 0; i < flyCount; i++)
		{
			totalTime = FlyEffectManager.Singleton.AddFlyEffect(flyEffectCase, spriteName, ani, frompos,topos, 0, 0.05f * i, delegate()
			{
				if ( effectTarget == null)
				{
					return;
				}
				
				Animation anim =  effectTarget.GetComponent<Animation>();
				if(null != anim)
				{
					anim.Rewind();
					anim.Play();
				}
			});
		}
		
		return totalTime;
	}
	
	public void ImmediateUpdateCoinPetPoint()
	{
		m_coinNumber.SetNumberRapid(LocalUser.Current.Coins);
		m_campaionPointNumber.SetNumberRapid(LocalUser.Current.PetPoint);
	}

	/// <summary>
	/// Scales only the main menu, uniformly on all three axes.
	/// </summary>
	public void SetScale(float scale)
	{
		m_mainMenu.transform.localScale = new Vector3(scale, scale, scale);
	}

	virtual protected void RefreshRiddleBtn()
	{
		
	}
	
	virtual protected void RefreshVideoADBtn()
	{
		
	}

	/// <summary>
	/// Ignored while a popup is open. At full hearts, the "HeartMax" colour tween under
	/// TopLeft/HeartBoard is replayed instead of opening a window; otherwise the no-more-hearts
	/// window opens with ClickedStageNumber set to -1.
	/// </summary>
	virtual protected void OnAddHeart()
	{
		
		if (BaseApplication.BaseSingleton.mCurGameState.GetPopUpWindow() != null)
		{
			return;
		}

		NormetiaAnalysis.Instance.trackString ("T06", "4");

		if( HeartManager.HeartCount == HeartManager.MaxHeartCount) 
		{
			Transform Board = mUIObject.transform.Find("TopLeft");
			Transform HeartBoard = Board.Find("HeartBoard");
			Transform MaxHeart = UIToolkits.FindChild(HeartBoard, "HeartMax");
			
			TweenColor tl = MaxHeart.GetComponent<TweenColor>();
			tl.enabled = true;
			tl.ResetToBeginning();
			tl.PlayForward();
			return;
		}
		
		UINoMoreHearts.ClickedStageNumber = -1;
		
		Match3Application.Singleton.mCurGameState.PopUpSubWindow(UIWindowManager.Singleton.GetUIWindow<UINoMoreHearts>());
	}
}
