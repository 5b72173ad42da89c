/*
 * Drives the main menu page. On entering, RefreshData snapshots unlock and tutorial flags into the
 * public fields, and RefreshUI then uses those flags to toggle lock and unlock objects, button
 * target graphics and red-dot badges. On entering it also subscribes to module-status and
 * nav-arrow events; it unsubscribes in OnExit and again in OnDestroy. Button handlers cast an int
 * index to ButtonTag or GameMode to pick the next page. Game modes are refused until a primary
 * weapon is equipped and the mode's unlock flag is set.
 */
using UnityEngine;
using Ixvovik;
using UnityEngine.UI;
using System.Collections.Generic;



public class MainPage : PageBase
{
	//----------------------------enum region-------------------------

	public enum ButtonTag
	{
		/// <summary>
		/// Values start at 1, so the index passed to PageBtnClicked maps directly: 1 is Commando
		/// and 5 is Store, while 0 or anything above 5 reaches the default assertion.
		/// </summary>
		Commando = 1,
		Debop,
		Mission,
		Friends,
		Store
	}

	public enum GameMode
	{
		/// <summary>
		/// Same scheme for ModeBtnClicked: 1 Campaign, 2 Survival, 3 PvP, 4 Co_op.
		/// </summary>
		Campaign = 1,
		Survival,
		PvP,
		Co_op
	}

	//--------------------------attribute region----------------------
	// 新增界面红点
	public Image storeRedImg;
	public Image _commandoRedImg;
	public Image _missionRedImg;
	public Image _mailRedImg;
	public Label _mailRedImgNum;
	public Image _activityRedImg;
	public Image _survivalRedImg;
	public Image _pvpRedImg;
	
	//模块按钮状态控制
	public Button taskButton;
	public Button teamButton;
	public Button shopButton;
	public Button mailButton; //邮件按钮
	public Button campaign;
	public Button survival;
	public Button pvp;
	public Button coop;

	public GameObject survivalUnLockObj;
	public GameObject survivalLockObj;
	public GameObject pvpUnLockObj;
	public GameObject pvpLockObj;
	public GameObject coopUnLockObj;
	public GameObject coopLockObj;
	public GameObject storeLockObj;
	public GameObject storeUnlockObj;
	public GameObject missionLockObj;
	public GameObject missionUnlockObj;

	public Label survivalUnLockCond;
	public Label pvpUnLockCond;
	public Label coopUnLockCond;
	
	//新手引导
	public GameObject campaignSignHandObj; 
	public GameObject survivalAwardTipObj;  // Challenge奖励领取提示

	//好友红点
	public Image friendRedImg;

	// 查看模块是否解锁
	public bool _isSurvivalUnLocked;
	public bool _isPvPUnLocked;
	public bool _isCoopUnLocked;
	/// <summary>
	/// Set only when the account is older than 7 days; it hides the newbie button.
	/// </summary>
	public bool _isNewbieLocked;
	/// <summary>
	/// Gates the campaign pointer hand in OnEnterAnimationEnd and OnShowNavArrow.
	/// </summary>
	public bool _isCampaignLight;
	public bool _isStoreUnLocked;
    public bool _isMissionUnlocked;
	public GameObject _unlockAniSuv;
	public GameObject _unlockAniPvp;
	public GameObject _unlockAniGve;
	public GameObject _newbieButton;

	public Animator _runAniButton;

	//排名前十的玩家
	public Button _rankAwarkBtn;
	public Animator _rankAwarkAni;
	public Graphic _rankAwarkGraphic;

	//礼包开放
	public TopupGiftWidget _topupGift;
	//---------------------------method region-------------------------

	public override void Init(params object[] options)
	{
		// The options are not forwarded; base.Init is called without them.
		base.Init();
	}

	protected override void OnEnter()
	{
		base.OnEnter();
		// Data must be refreshed first, because RefreshUI reads only the flags that RefreshData
		// sets.
		RefreshData();
		RefreshUI();
		
		// Paired with UnRegEvent in OnExit and OnDestroy, so the handlers are removed when the
		// page is left or destroyed.
		EventDispatcher.RegEvent (DataEventDef.Data_PlayerModuleStatus_Change, OnStateDataChanged);
		EventDispatcher.RegEvent (UIEventKeyDef.UI_Show_nav_arrow, OnShowNavArrow);

		HLog.HPCLog.Log(GlobalMiscData.TutorialPhase);
		// The UI tutorial is created for any phase before End, but only once a primary weapon is
		// equipped; the guide panel below also requires the phase to be exactly Start.
		if(GlobalMiscData.TutorialPhase < TutorialPhase.End && CheckHasPrimaryWeaponEquiped()) 
		{
			TutorialManager.CreateUITutorial();
		}

		//新手指引
		if(GlobalMiscData.TutorialPhase ==  TutorialPhase.Start && CheckHasPrimaryWeaponEquiped()) 
		{
			ShowGuildPanel();
		}

		OperationViewManager.Instance.PopView();
		if(campaignSignHandObj!=null)
			campaignSignHandObj.SetActive(false);
		// The rank-award button starts disabled, and its graphic is made transparent with zero
		// duration; OnPlayShowRankAward enables it again.
		_rankAwarkBtn.enabled = false;
		_rankAwarkGraphic.CrossFadeAlpha(0,0,false);
	}

	protected override void OnExit()
	{
		PageManager.Instance.CloseSignPage();
		EventDispatcher.UnRegEvent (DataEventDef.Data_PlayerModuleStatus_Change, OnStateDataChanged);
		EventDispatcher.UnRegEvent (UIEventKeyDef.UI_Show_nav_arrow, OnShowNavArrow);
	}

	/// <summary>
	/// idx:0-2
	/// </summary>
	public void PlayUnlock(int idx)
	{
		// 0 activates the survival unlock animation, 1 the PvP one and 2 the co-op one; other
		// values do nothing. An activated object stays active until StopPlayUnlock.
		if (idx == 0) {
			_unlockAniSuv.SetActive (true);
		}
		if (idx == 1) {
			_unlockAniPvp.SetActive (true);
		}
		if (idx == 2) {
			_unlockAniGve.SetActive (true);
		}
	}
	
	public void StopPlayUnlock()
	{
		// Deactivates all three, regardless of which one was played.
		_unlockAniSuv.SetActive (false);
		_unlockAniPvp.SetActive (false);
		_unlockAniGve.SetActive (false);
	}

	protected override void OnEnterAnimationEnd()
	{
		base.OnEnterAnimationEnd();
		// After the enter animation the hand shows only while campaign is highlighted. It is
		// hidden again at once when Booter._isUnderMask is set, so under a mask the net result is
		// hidden.
		if (_isCampaignLight && campaignSignHandObj != null) {
			campaignSignHandObj.SetActive(true);
		}

		if(Booter._isUnderMask &&
		   _isCampaignLight &&
		   campaignSignHandObj != null)
		{
			campaignSignHandObj.SetActive(false);
		}
	}

	//动画播完才执行
	protected override void OnExitAnimation(System.Action aniCompleted)
	{
		if( campaignSignHandObj != null) {
			campaignSignHandObj.SetActive(false);
		}
		// The button's enabled state doubles as the "rank award shown" flag that
		// OnPlayShowRankAward sets.
		if (_rankAwarkBtn.enabled) {
			OnPlayHideRankAward();

		}
		// The gift widget is faded out only if it was activated by RefreshTopupGift.
		if (_topupGift.gameObject.activeSelf) {
			_topupGift.FadeOut();
		}
		// The hand, rank award and gift are hidden before the base exit animation receives the
		// completion callback.
		base.OnExitAnimation(aniCompleted);
	}

    void OnDestroy()
    {
        // Repeats the OnExit unregistration, so destruction while the page is still entered also
        // detaches the handlers.
        EventDispatcher.UnRegEvent (DataEventDef.Data_PlayerModuleStatus_Change, OnStateDataChanged);
		EventDispatcher.UnRegEvent (UIEventKeyDef.UI_Show_nav_arrow, OnShowNavArrow);
    }

	//---------------------------event process-------------------------
	private object[] OnStateDataChanged (bool hasCallback, object[] options)
	{
		// options[0] is the changed module's PlayerModuleStatusState as a boxed int; only the mail
		// and friend states update badges, and other states are ignored. The cast throws if the
		// array is empty or holds another type.
		int tag = (int)options[0];
		if(tag == (int)PlayerModuleStatusState.PMS_Mail)
		{
			RefreshMailRedImg();
		}
		else if (tag == (int)PlayerModuleStatusState.PMS_Friend)
		{
			RefreshFriendRedImg();
		}
		return null;
	}

	private object[] OnShowNavArrow (bool hasCallback, object[] options)
	{
		// options[0] must be a boxed bool; the arrow toggles the hand only while campaign
		// highlighting is on.
		bool show = (bool)options[0];
		if (_isCampaignLight && campaignSignHandObj != null) {
			campaignSignHandObj.SetActive(show);
		}
		return null;
	}


	//---------------------------logic region--------------------------
	//新手指引
	private void ShowGuildPanel()
	{
		GameObject obj = GameObject.Instantiate (Resources.Load ("Prefabs/Tutorial/NewPlayerGuildPanel"))as GameObject;
		// Parented to this page's parent with worldPositionStays false, so the panel sits beside
		// the page and keeps its prefab layout.
		obj.transform.SetParent (transform.parent, false);
	}

	private void RefreshFriendRedImg ()
	{
		// Hidden first, then shown only if the friend status exists and its int5 is positive.
		friendRedImg.gameObject.SetActive (false);
		PlayerModuleStatus stat = UserRoleManager.Instance.GetPlayerModuleStatus((int)PlayerModuleStatusState.PMS_Friend);
		if (stat != null && stat.int5 > 0) {
			friendRedImg.gameObject.SetActive (true);
		}
	}

	private void RefreshActivityRedImg ()
	{
		if (ActivityManager.Instance.IsDisplayRed ()) {
			_activityRedImg.gameObject.SetActive (true);
		} else {
			_activityRedImg.gameObject.SetActive (false);		
		}
	}

	private void RefreshMailRedImg ()
	{
		_mailRedImg.gameObject.SetActive (false);
		PlayerModuleStatus stat = UserRoleManager.Instance.GetPlayerModuleStatus((int)PlayerModuleStatusState.PMS_Mail);
		if (stat != null) {
			// The badge counts int1 plus int2. For example, 40 + 70 = 110 exceeds 99, so the label
			// reads "99."; a count of 12 reads "12". At zero the badge is hidden and the label
			// text is left unchanged.
			int mailCount = stat.int1+stat.int2;
			if(mailCount>0)
			{
				_mailRedImg.gameObject.SetActive (true);
				if(mailCount>99)
				{
					_mailRedImgNum.Text = string.Format("{0}.",99);
				}
				else
				{
					_mailRedImgNum.Text = mailCount.ToString();
				}
			}
		}
	}

	private void RefreshMissionRed()
	{
		// A completed daily task or a completed main task is enough to light the badge.
		if (SystemTaskManager.Instance.CheckHasCompleteTask(TaskMode.Daily)
			|| SystemTaskManager.Instance.CheckHasCompleteTask(TaskMode.Main))
		{
			_missionRedImg.gameObject.SetActive(true);
		}
		else
		{
			_missionRedImg.gameObject.SetActive(false);
		}

	}

	//突击兵是否升级
	private void RefreshCommandoRed()
	{
		UserRoleInfo userRoleInfo = UserRoleManager.Instance.userRoleInfo;
		// The player's own upgrade is checked first; if none, slot members are checked, and the
		// first upgradable one returns early with the badge on.
		if( userRoleInfo.IsUpgrade())
		{
			_commandoRedImg.gameObject.SetActive(true);
			return;
		}
		
		int[] comandoIdArray = UserRoleManager.Instance.userRoleInfo.srvData.slots;
		for(int i=0; i<comandoIdArray.Length-1; i++)
		{
			int id = comandoIdArray[i];
			// Each slot id is resolved through StorageManager; a null record is skipped rather
			// than treated as upgradable.
			LansquenetRoleInfo roleInfo = StorageManager.Instance.GetLansquenetData(id);
			if(null!=roleInfo && roleInfo.IsUpgrade())
			{
				_commandoRedImg.gameObject.SetActive(true);
				return;
			}
		}
		
		_commandoRedImg.gameObject.SetActive(false);
	}

	//商体免费红点
	private void RefreshStoreRedImg()
	{
		//免费购买的红点
		bool showRed = StoreManager.Instance.IsFreeGoldBuyOne().isFree ||
			StoreManager.Instance.IsFreeDiamondBuyOne().isFree;
		// Shows when either the free gold single purchase or the free diamond single purchase is
		// available.
		storeRedImg.gameObject.SetActive (showRed);
	}
	
	//模块按钮
	public void OnLockButtonClick(string key)
	{
		Booter.OnLockClick(key);
	}
	
	public void ModeBtnClicked(int index)
	{
		// Every mode, Campaign included, first needs a primary weapon; otherwise a popup offers to
		// open the Commando page.
		if (!CheckHasPrimaryWeaponEquiped()) {
			PopPrimaryWeaponNotEquiped();
			return;
		}

		// The index is cast unchecked, so values outside 1-4 fall to the default assertion.
		GameMode mode = (GameMode)index;
		switch(mode)
		{
		case GameMode.Campaign:
			{
				// The global mode and the select page's enter mode are set before GoPage, then the
				// tutorial event is sent.
				GlobalMiscData.Instance._gameMode = GlobalMiscData.GameMode.SinglePVE;
				SelectLevelPage.enterMode = SelectLevelPage.EnterMode.UIEnter;
				PageManager.Instance.GoPage("SelectLevelPage");
				EventDispatcher.SendEvent(TutorialTask.EventType.Tutorial_PVE_Clicked.ToString());
			}
			break;
		case GameMode.Survival:
			{
				// A locked mode returns silently, with no navigation and no popup.
				if (!_isSurvivalUnLocked) {
					return;
				}
				
				// Recording the first click makes RefreshUI hide the survival red dot on later
				// entries.
				LocalDataManager.Instance.SaveSurvivalFirstClicked(true);
				GlobalMiscData.Instance._gameMode = GlobalMiscData.GameMode.Challenge;
				PageManager.Instance.GoPage("ChallengeOverviewPage");
				//Challenge新手引导期间,点击进入订单页
				if(GlobalMiscData.TutorialPhase == TutorialPhase.Challenge)
				{
					EventDispatcher.SendEvent(TutorialChallenge.EventType.Tutorial_ClickChallenge.ToString());
				}
				break;
			}
		case GameMode.PvP:
			{
				if (!_isPvPUnLocked) {
					return;
				}
				// PvP and co-op remove the temporary network connection before navigating;
				// campaign and survival do not.
				Ixvovik.NetworkManager.Instance.RemoveTempConnect();
				LocalDataManager.Instance.SavePvPFirstClicked(true);
				GlobalMiscData.Instance._gameMode = GlobalMiscData.GameMode.PVP;
				PageManager.Instance.GoPage("PKSelectPage");
				//PK期间,点击进入PVP
				if(GlobalMiscData.TutorialPhase == TutorialPhase.PK)
				{
					EventDispatcher.SendEvent(TutorialPK.EventType.Tutorial_ClickPvP.ToString());
				}

				break;	
			}
		case GameMode.Co_op:
			{
				if (!_isCoopUnLocked) {
					return;
				}
				Ixvovik.NetworkManager.Instance.RemoveTempConnect();
				GlobalMiscData.Instance._gameMode = GlobalMiscData.GameMode.TeamPVE;
				PageManager.Instance.GoPage("CoopPage");
				//GVE期间,点击进入GVE
				if(GlobalMiscData.TutorialPhase == TutorialPhase.GVE)
				{
					EventDispatcher.SendEvent(TutorialGVE.EventType.Tutorial_ClickGVE.ToString());
				}

				break;
			}
		default:
			Assert.Be(false, "[MainPage] Select a unknowed game mode");
			break;
		}
	}

	//按钮点击
	public void PageBtnClicked(int index)
	{
		// Unchecked cast; only 1-5 map to a page.
		ButtonTag tag = (ButtonTag)index;
		switch(tag)
		{
		case ButtonTag.Commando:
		{
			
			//突击兵,点击突击兵
			EventDispatcher.SendEvent(TutorialUpgradeWeapon.EventType.Tutorial_Click_Commando.ToString());
			// Opens the same page with the same TeamMemberType.Player option as the missing-weapon
			// popup's button.
			PageManager.Instance.GoPage("CommandoPage", TeamMemberType.Player);			
			break;
		}
		case ButtonTag.Debop:
		{
			PageManager.Instance.GoPage("StoragePage", StoragePage.SubPageType.Weapon);
			break; 
		}
		case ButtonTag.Mission:
		{
			EventDispatcher.SendEvent(TutorialTask.EventType.Tutorial_Click_Mission.ToString());
			PageManager.Instance.GoPage("MissionPage");
			break;	
		}
		case ButtonTag.Friends:
		{
			PageManager.Instance.GoPage("FriendPage");
			break;	
		}
		case ButtonTag.Store:
		{
			//商城,点击进入商城
			EventDispatcher.SendEvent(TutorialWeaponSelect.EventType.Tutorial_Click_Shop.ToString());
			PageManager.Instance.GoPage("StorePage");
			//TalkingData
			TalkingDataUtils.OnClickStore();
			break;	
		}
		default:
			Assert.Be(false, "[MainPage] Select a unknowed game mode");
			break;
		}
	}
	
	//UI 状态逻辑处理区
	private void RefreshData()
	{
		// Both flags are reset on each call, so they never keep a value from an earlier entry.
		_isNewbieLocked = false;
		_isCampaignLight = false;
		// Strictly greater than 7: an account 8 days old locks the newbie button, while one 7 days
		// old keeps it.
		if( TimeUtil.GetCreateDays() > 7)
		{
			_isNewbieLocked = true;
		}

		_isSurvivalUnLocked = Booter.IsSurvivalUnlocked;		
		_isPvPUnLocked = Booter.IsPVPUnlocked;
		_isCoopUnLocked = Booter.IsCoopUnlocked;
		_isStoreUnLocked = Booter.IsStoreUnlocked;
        _isMissionUnlocked = Booter.IsMissionUnlocked;
		// Campaign is highlighted only while the tutorial phase, as an int, is below 60 and stage
		// 21030 is not won; if either condition fails, it stays off.
		if((int)GlobalMiscData.TutorialPhase<60 && !StageManager.Instance.IsStageLevelWin(21030))
		{
			_isCampaignLight = true;
		}
	}
	
	private void RefreshUI()
	{
		// Each mode's lock and unlock objects are toggled opposite each other, and the button's
		// targetGraphic is switched to whichever image is visible.
		survivalUnLockObj.SetActive(_isSurvivalUnLocked);
		survivalLockObj.SetActive(!_isSurvivalUnLocked);
		if (_isSurvivalUnLocked) {
			survival.targetGraphic = survivalUnLockObj.GetComponent<Image>();
		} else {
			// Locked labels fill localized text mp013 with a fixed string for each mode.
			survivalUnLockCond.Text = string.Format(Localization.Instance.GetText("mp013"), "1-8");
			survival.targetGraphic = survivalLockObj.GetComponent<Image>();
		}

		coopUnLockObj.SetActive(_isCoopUnLocked);
		coopLockObj.SetActive(!_isCoopUnLocked);
		if (_isCoopUnLocked) {
			coop.targetGraphic = coopUnLockObj.GetComponent<Image>();
		} else {
			coopUnLockCond.Text = string.Format(Localization.Instance.GetText("mp013"), "3-5");
			coop.targetGraphic = coopLockObj.GetComponent<Image>();
		}

		// With Booter._forceTT set, the PvP lock objects keep their current state, but the target
		// graphic below still follows _isPvPUnLocked.
		if(!Booter._forceTT)
		{
			pvpUnLockObj.SetActive(_isPvPUnLocked);
			pvpLockObj.SetActive(!_isPvPUnLocked);
		}
		
		storeLockObj.SetActive(!_isStoreUnLocked);
		storeUnlockObj.SetActive(_isStoreUnLocked);
		if (_isPvPUnLocked) {
			pvp.targetGraphic = pvpUnLockObj.GetComponent<Image>();
		} else {
			pvpUnLockCond.Text = string.Format(Localization.Instance.GetText("mp013"), "2-3");
			pvp.targetGraphic = pvpLockObj.GetComponent<Image>();
		}

		if (_isNewbieLocked) {
			_newbieButton.SetActive(false);
		} else {
			_newbieButton.SetActive(true);
		}
		
		// Mode red dots show once a mode is unlocked and until it is first clicked, as recorded by
		// ModeBtnClicked.
		_survivalRedImg.gameObject.SetActive (_isSurvivalUnLocked && !LocalDataManager.Instance.IsSurvivalFirstClicked());
		_pvpRedImg.gameObject.SetActive (_isPvPUnLocked && !LocalDataManager.Instance.IsPvPFirstClicked());
		survivalAwardTipObj.SetActive(IsShowSurvivalTip());
		missionLockObj.SetActive(!_isMissionUnlocked);
		missionUnlockObj.SetActive(_isMissionUnlocked);
		
		// Badges are refreshed after the lock states are applied.
		RefreshStoreRedImg();
		RefreshCommandoRed();
		RefreshMissionRed();
		RefreshMailRedImg();
		RefreshFriendRedImg ();
		RefreshActivityRedImg ();
		RefreshTopupGift ();
	}

	private void RefreshTopupGift ()
	{
		//根据服务器数据判断是否购买过7元礼包
		PlayerModuleStatus stat = UserRoleManager.Instance.GetPlayerModuleStatus((int)PlayerModuleStatusState.PMS_Gift);
		// The gift is shown when there is no gift status or its int4 is zero; otherwise this
		// method leaves it untouched rather than hiding it.
		if (stat == null || stat.int4 == 0) {
			_topupGift.gameObject.SetActive(true);
			_topupGift.FadeIn();
		}
	}
	
	private bool CheckHasPrimaryWeaponEquiped()
	{
		return UserRoleManager.Instance.IsMainWeaponEquiped();
	}
	
	private void PopPrimaryWeaponNotEquiped()
	{
		SimplePopPage.Options _options = new SimplePopPage.Options();
		_options.style = SimplePopPage.Style.OneBtn;
		_options.title = Localization.Instance.GetText("warn001");
		_options.content = Localization.Instance.GetText("warn054");
		_options.tipMBtn = Localization.Instance.GetText("button002");
		// The popup's single button opens the Commando page for the player.
		_options.actionMBtn = delegate{
			PageManager.Instance.GoPage("CommandoPage", TeamMemberType.Player);
		};
		HudManager.Instance.PopSimplePopView(_options);
	}

	private bool IsShowSurvivalTip ()
	{
		bool show = false;
		// A locked survival mode never shows the award tip.
		if (!_isSurvivalUnLocked) {
			return show;
		}
		// Joins player_event_item rows with status 1 to EventItem rows of type 3; any row shows
		// the tip, and a null result counts as none.
		List<Dictionary<string, object>> l = DataStore.Instance.Query (
            "select ei.* from player_event_item as pei, EventItem as ei where pei.status=1 and pei.item_id=ei.id and ei.type=3");
		if (l != null && l.Count > 0) {
			show = true;
		}
		return show;
	}

    //功能菜单按钮
    public void OnClickSetting()
    {
        PageManager.Instance.GoPage("SettingPage");
    }

    public void OnClickActivity()
    {
		PageManager.Instance.GoPage("ActivityPage");
		// Stores only the day of the month of the current UTC time, so the 5th of two different
		// months gives the same value.
		System.DateTime now = TimeUtil.GetUtcTimeNow ();
		//记录活动按钮点击时间
		LocalDataManager.Instance.SaveActivityClickedDay (now.Day);
    }

    public void OnClickRecruitTrain()
    {
        PageManager.Instance.GoPage("RecruitTrain");

		//TalkingData 新手训练场点击
		TalkingDataUtils.NewbieTrainClick();
    }

	public void OnClickAnnounce()
	{
		PageManager.Instance.PopPage ("Announcement");
	}

    public void OnClickMail()
	{
		//邮箱，点击按钮进入
		EventDispatcher.SendEvent(TutorialFocusFire.EventType.Tutorial_Click_Mail.ToString());
 		PageManager.Instance.GoPage("MailPage");
    }

	public void OnClickRankAward()
	{
		PageManager.Instance.PopPage ("RankRewardsCaptionPopPage");
	}

	public void OnPlayShowRankAward()
	{
		// Enabling the button also marks the award as shown for OnExitAnimation; the animator
		// cross-fades to the RankAward state with zero transition time.
		_rankAwarkBtn.enabled = true;
		_rankAwarkAni.CrossFadeInFixedTime (Animator.StringToHash ("Base Layer.RankAward"), 0);
	}

	public void OnPlayHideRankAward()
	{
		// Disabling it clears that flag, so OnExitAnimation will not hide the award twice.
		_rankAwarkBtn.enabled = false;
		_rankAwarkAni.CrossFadeInFixedTime (Animator.StringToHash ("Base Layer.RankAwardHide"), 0);
	}
}
