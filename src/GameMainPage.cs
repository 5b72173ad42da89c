/*
 * Drives the main menu hub. Init checks for finished achievements and sets the share-reward
 * marker. OnEnter refreshes star-box and red-dot state and starts tutorial or operation views, and
 * the button handlers move to other pages through PageManager. Event subscriptions are added in
 * Awake and removed in OnDestroy, while the chat slide handler is registered when the Talk button
 * is clicked. Red dots and award labels are rebuilt by RefreshUI, which runs on OnEnter and on the
 * UI_GameMianPage_RefreshUI event.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Ixvovik;
using LitJson;

public class GameMainPage : PageBase
{   
    /// <summary>
    /// Values start at 1 to match the int index that PageBtnClicked receives from the UI.
    /// </summary>
    public enum ButtonTag {
        Commando = 1, // 指挥官
        Debop,        // 仓库
        Mission,      // 任务界面
        Friends,      //好友界面     
		Store,        // 道具商店分页            
		StoreBox,     // 商店消耗品分页
    }

    public enum GameMode {
        Survival = 1,   // 坚持模式 
        Search,         // 寻宝模式
        Cooperation,    // 合作模式
        PvP,            // 对战模式
    }
    
    #region Attr
    /// <summary>
    /// The running chat slide coroutine, kept so EnterPlay can stop it before starting a new one.
    /// </summary>
    private IEnumerator _moveAni;
    
    IEnumerator _RankAni;
	public Image _teamRedImg;
	public Image _QuestRedImg;
    
    /// <summary>
    /// ChatPanel slides from OutPsition to InPsition; these are hidden from the Inspector.
    /// </summary>
    [HideInInspector] public RectTransform ChatPanel;
    [HideInInspector] public Vector2 OutPsition;
    [HideInInspector] public Vector2 InPsition;
    
    /// <summary>
    /// Seconds elapsed in the current slide; duration is its length in seconds.
    /// </summary>
    private float _elapse;
	public float duration;
    /// <summary>
    /// 主页指针，用于转换页签，需要在Editor中初始化或者传参
    /// </summary>
    public GameMainPage UserPage = null;
    
    public Button _rankAwarkBtn;
    /// <summary>
    /// Used by OnPlayHideRankAward to reset the rank list animation.
    /// </summary>
    public Animator _rankAwarkAni;

    //新手
    [HideInInspector] public bool _isCampaignLight = false;
    #endregion
    
    public Button Camepaign;

    #region UI Components
    public Button teamButton;
    public Button shopButton;
    public Button mailButton;
    public PlayerWidgets _playerWidget;

    public GameObject campaignSignHandObj;

    public GameObject StarBoxImage;
    /// <summary>
    /// Shown when no module status 20 record exists, and hidden once that record has int1 equal to
    /// 1.
    /// </summary>
    public GameObject Diamond30;
    public GameObject Sign7NextAwardBtn;
    public Label Sign7NextAward;
    public Label StartBoxNeedStar;
    public Label StartBoxNextAward;


    public override void Init(params System.Object[] options)
    {
        base.Init();

        // 解决关卡失败返回主页后不弹出成就
        PopAchievePopPage();
        // A null status shows the marker, and type 20 with int1 == 1 hides it; any other record
        // leaves it as it is.
        PlayerModuleStatus pms = UserRoleManager.Instance.GetPlayerModuleStatus(20);
		if (pms != null)//分享首次评论送钻石
		{
            if (pms.type == 20 && pms.int1 == 1)
            {
                Diamond30.SetActive(false);
            }

		}
		else
		{
			Diamond30.SetActive(true);
		}
    }

    #endregion
    private bool chattingAni = true;

    /// <summary>
    /// These subscriptions are made once per object and last until OnDestroy, not just while the
    /// page is visible.
    /// </summary>
    private void Awake()
    {
        base.OnAwake();
        EventDispatcher.RegEvent ("FacebookUIResfresh", OnRefreshFaceBookShareUI);
		EventDispatcher.RegEvent("OnRefreshAchievementRed" , OnRefreshAchievementRed);
		EventDispatcher.RegEvent(UIEventKeyDef.UI_GameMianPage_RefreshUI, OnRefreshUI);
    }

    private object[] OnRefreshFaceBookShareUI(bool hasCallback , params object[] options)
    {
        
		PlayerModuleStatus pms = UserRoleManager.Instance.GetPlayerModuleStatus(20);
		if (pms != null)//分享首次评论送钻石
		{
            if (pms.type == 20 && pms.int1 == 1)
            {
                Diamond30.SetActive(false);
            }
		}
		else
		{
			Diamond30.SetActive(true);
		}	
		

        return null;
    }

	private void OnDestroy()
	{
		EventDispatcher.UnRegEvent (UIEventKeyDef.UI_GameMianPage_RefreshUI, OnRefreshUI);
        EventDispatcher.UnRegEvent ("FacebookUIResfresh", OnRefreshFaceBookShareUI);
		EventDispatcher.UnRegEvent("OnRefreshAchievementRed" , OnRefreshAchievementRed);
		// Removes the chat handler that OnChatPanel registers on a Talk click.
		EventDispatcher.UnRegEvent(UIEventKeyDef.UI_Chat_Move, OnEnterAni);
	}
    
    protected override void OnEnter()
    {
        base.OnEnter();
        // Data is refreshed before the UI, and the tutorial phase is recomputed before it is
        // compared.
        RefreshData();
        RefreshUI();
        //War Stage 出关时检查Tutorial阶段
        GlobalMiscData.Instance.RefreshTutorialPhaseAtLevelEnd();
        // Phases before End create the tutorial UI; exactly End pops the operation view instead.
        if (GlobalMiscData.TutorialPhase < TutorialPhase.End)
        {
            TutorialManager.CreateUITutorial();
        }

        //操作界面
        if (GlobalMiscData.TutorialPhase == TutorialPhase.End)
        {
            OperationViewManager.Instance.PopView();
        }

        _playerWidget.Init(UserRoleManager.Instance.userRoleInfo.srvData.primary);
    }

    void PopAchievePopPage()
    {
        // 成就显示    
        List<Dictionary<string, object>> dic = DataStore.Instance.Query("select * from player_achivement where player_id=?and (status=1 or status=2) order by status desc",
         UserRoleManager.Instance.userRoleInfo.srvData.id);

        for (int i = 0; i < dic.Count; i++)
        {
            Dictionary<string, object> info = dic[i];
            int _status = (int)info["status"];
            if (_status == 2)
            {
                //最高等级完成
                PageManager.Instance.PopPage("AchievementPopPage", dic);
                return;
                
            }
        }
    }

    public void OnChatPanel(Button chatting)
    {
        // The action depends on the clicked button's name. Talk registers the slide handler and
        // then sends the event that starts the slide, and SenExit puts the panel back at the
        // origin.
        if (chatting.name == "Talk")
        {
                EventDispatcher.RegEvent(UIEventKeyDef.UI_Chat_Move, OnEnterAni);
                EventDispatcher.SendEvent(UIEventKeyDef.UI_Chat_Move);

        }
        if (chatting.name == "SenExit")
        {
            ChatPanel.anchoredPosition = new Vector2(0, 0);
        }
       
    }

    private object[] OnEnterAni(bool hasCallback, params object[] options)
    {
        EnterPlay();
        

        return null;
    }

    void EnterPlay()
    {
        // The panel jumps to OutPsition and the slide restarts from zero, even if one is still
        // running.
        ChatPanel.anchoredPosition = OutPsition;
        if (_moveAni != null)
        {
            StopCoroutine(_moveAni);
        }
        _elapse = 0;
        _moveAni = StartMoveAni();
        StartCoroutine(_moveAni);
    }

    IEnumerator StartMoveAni()
    {
        // Interpolates in a straight line: with duration 0.5 and _elapse 0.25 the panel sits
        // halfway. If duration is zero or less, the loop is skipped.
        while (_elapse < duration)
        {
            ChatPanel.anchoredPosition = OutPsition + (InPsition - OutPsition) * _elapse / duration;
            _elapse += Time.deltaTime;
            yield return null;
        }
        // Snaps to the end, because the last frame's _elapse can stop short of duration.
        ChatPanel.anchoredPosition = InPsition;
    }
    
    public void OnSelectModeClicked(int index)
    {
        // Only SinglePVE and Challenge lead anywhere; other values do nothing.
        GlobalMiscData.GameMode gameMode = (GlobalMiscData.GameMode)index;
        switch (gameMode)
        {
            case GlobalMiscData.GameMode.SinglePVE:
                GlobalMiscData.Instance._gameMode = GlobalMiscData.GameMode.SinglePVE;
                SurvivalModePage.enterMode = SurvivalModePage.EnterMode.UIEnter;
                PageManager.Instance.GoPage("SurvivalModePage");
                break;
            case GlobalMiscData.GameMode.Challenge:
                GlobalMiscData.Instance._gameMode = GlobalMiscData.GameMode.Challenge;
                PageManager.Instance.GoPage("ChallengeOverviewPage");
                break;
            default:
                break;
        }
    }

    public void OnPlayShowRankAward()
    {
    }

    protected override void OnExitAnimation(Action aniCompleted)
    {
        // Hides the campaign hand during the diamond-usage tutorial phase before the base exit
        // animation plays.
        if (GlobalMiscData.TutorialPhase == TutorialPhase.UI_Diamond_Usage && campaignSignHandObj != null)
        {
            campaignSignHandObj.SetActive(false);
        }
        base.OnExitAnimation(aniCompleted);
    }

    public void OnPlayHideRankAward()
    {       
        // A zero-length crossfade switches to the normal state at once.
        _rankAwarkAni.CrossFadeInFixedTime(Animator.StringToHash("Base Layer.RankList_normal"), 0f);
    }

    public void OnFashionShow()
    {
        PageManager.Instance.GoPage("FashionShowPage");
    }

    public void PageBtnClicked(int index)
    {
        ButtonTag tag = (ButtonTag)index;
        switch (tag)
        {
            case ButtonTag.Commando:
				// Tutorial click events are sent before navigating so tutorial steps can react.
				EventDispatcher.SendEvent (TutorialUpgradeWeapon.EventType.Tutorial_Click_Commando.ToString());
                PageManager.Instance.GoPage("TeamPage", TeamMemberType.Player);
                break;
            case ButtonTag.Debop:                
                PageManager.Instance.GoPage("StoragePage", StoragePage.SubPageType.Weapon);
                break;
            case ButtonTag.Mission:               
                EventDispatcher.SendEvent(TutorialTask.EventType.Tutorial_Click_Mission.ToString());
                PageManager.Instance.GoPage("DetailInfoPage", 3);
                break;
            case ButtonTag.Friends:
                PageManager.Instance.GoPage("FriendPage");
                break;
                
			// Store and StoreBox open the same page and differ only in the sub page.
			case ButtonTag.Store:
				EventDispatcher.SendEvent (TutorialWeaponSelect.EventType.Tutorial_Click_Shop.ToString());
				PageManager.Instance.GoPage("StorePage", StoragePage.SubPageType.Weapon, 1);
				TalkingDataUtils.OnClickStore();
				break;
			case ButtonTag.StoreBox:
				EventDispatcher.SendEvent (TutorialWeaponSelect.EventType.Tutorial_Click_Shop.ToString());
				PageManager.Instance.GoPage("StorePage", StoragePage.SubPageType.Consumable, 1);
				TalkingDataUtils.OnClickStore();
				break;
            default:
                Assert.Be(false, "[MainPage] Select a unknowed game mode");
                break;
        }
    }

    private void RefreshAchievementRed()
    {
        UserRoleInfo info = UserRoleManager.Instance.userRoleInfo;
		if (info.IsAchievementsFinish()) 
		{
			_QuestRedImg.gameObject.SetActive (true);
		} 
		else 
		{
			_QuestRedImg.gameObject.SetActive (false);
		}
    }

    private void RefreshTeamRed()
    {
        UserRoleInfo info = UserRoleManager.Instance.userRoleInfo;
		// A player upgrade lights the dot at once; otherwise the squad slots are checked.
		if (info.IsUpgrade()) 
		{
			_teamRedImg.gameObject.SetActive (true);
			return;
		}

        int[] slotArray = UserRoleManager.Instance.userRoleInfo.srvData.slots;
        // 预留增加第八个武器槽位
        for (int i = 0; i < slotArray.Length - 1; i++)
        {
            int lid = slotArray[i];
            LansquenetRoleInfo lInfo = StorageManager.Instance.GetLansquenetData(lid);
            if (lInfo != null && lInfo.IsUpgrade())
            {
				_teamRedImg.gameObject.SetActive (true);
                return;
            }
        }
		_teamRedImg.gameObject.SetActive (false);
    }

    public void PopQuitView()
    {
        // The advert call comes before the quit popup. Only the right button has an action here,
        // and it quits the application.
        advertManager.Instance.showAdvertGetDiamond();
        SimplePopPage.Options options = new SimplePopPage.Options();
        options.style = SimplePopPage.Style.TwoBtn;
        options.title = Localization.Instance.GetText("warn001");
        options.content = Localization.Instance.GetText("warn070");
        options.tipLBtn = Localization.Instance.GetText("button001");
        options.tipRBtn = Localization.Instance.GetText("button002");
        options.actionRBtn = () =>
        {  Application.Quit();};
        HudManager.Instance.PopSimplePopView(options);
    }

    public void StarBoxBtnClicked()
    {
        PageManager.Instance.GoPage("StoragePage", StoragePage.SubPageType.Consumable);
    }

    protected override void OnEnterAnimationEnd()
    {
        base.OnEnterAnimationEnd();

        if (_isCampaignLight )
        {
            if (campaignSignHandObj != null)
                campaignSignHandObj.SetActive(true);
        }
    }

    private void RefreshData()
    {        
        _isCampaignLight = false;
        if (GlobalMiscData.TutorialPhase < TutorialPhase.End)
        {
            _isCampaignLight = true;
        }

        // Each consumable with config sub_type 23 sets StarBoxImage by comparing total stars with
        // its condition; if there are several, the last one decides, and if there are none, the
        // image is left alone.
        foreach (KeyValuePair<int, PropInfo> kvp in StorageManager.Instance.consumableDict)
        {            
            Props propCfg = DAO<Props>.GetById(kvp.Key);
            if (propCfg.sub_type == 23)
            {
                if (StageManager.Instance.GetTotalStarGot() >= propCfg.condition)
                {
                    StarBoxImage.SetActive(true);
                }
                else
                {
                    StarBoxImage.SetActive(false);
                }
            }            
        }
    }
    
    private void RefreshUI()
    {
        RefreshTeamRed();
        RefreshAchievementRed();
		RefreshSing7PreviewText ();
		RefreshBoxText ();
    }

    private object[] OnRefreshUI(bool hasCallback, params object[] options)
    {
        RefreshUI();

        return null;
    }

	private object[] OnRefreshAchievementRed(bool hasCallback, params object[] options)
	{
		RefreshAchievementRed ();
		return null;
	}
    
    
    public void FBshareClick()
    {
        // A missing status uses the gem-reward share, and type 20 with int1 == 1 uses the plain
        // share; any other record does nothing.
        PlayerModuleStatus pms = UserRoleManager.Instance.GetPlayerModuleStatus(20);
        if (pms == null)
        {
            //弹出提示
            FBManager.Instance.FBShareGems();
        }
        else if (pms.type == 20 && pms.int1 == 1)
        {
            FBManager.Instance.FBShare();
        }
        
    }

    public void TempAchieveBtnClick()
    {
        // Unlike PopAchievePopPage, this opens the popup even when no row has status 2 or the list
        // is empty.
        List<Dictionary<string, object>> dic = DataStore.Instance.Query("select * from player_achivement where player_id=?and (status=1 or status=2) order by status desc",
         UserRoleManager.Instance.userRoleInfo.srvData.id);

        PageManager.Instance.PopPage("AchievementPopPage", dic);
    }

    public void addDiamond()
    {
        // All values are sent as strings. Only the success callback is given, and it reports an ad
        // view for the player id.
        Dictionary<string, string> request = new Dictionary<string, string>();
        request.Add("playerId", UserRoleManager.Instance.userRoleInfo.srvData.id.ToString());
        request.Add("Money", "30");
        request.Add("MoneyType", "diamond");
        CustomAddG.Instance.CustomAdd(request,
            (data) =>
            {
                //emit a UseViewRequest Event
                kochavaManager.Instance.KochavaUseView((UserRoleManager.Instance.userRoleInfo.srvData.id).ToString(), "1","ads","freeADS");

            },
            null, null);
    }

	public void Sign7Preview()
	{
		PageManager.Instance.PopPage ("Sign7PopPage", Sign7Mode.show);
	}

	public void RefreshSing7PreviewText()
	{
		// Once the sign-in period has passed, the next-award button is hidden and the label is not
		// updated.
		if (Sign7PopPage.deadline ())
		{
			Sign7NextAwardBtn.SetActive (false);
			return;
		}

        int day = 0;
        int dayFlag = 0;
        PlayerModuleStatus pms = UserRoleManager.Instance.GetPlayerModuleStatus(1);
        if (pms != null)
        {
            // int3 packs a flag and a day count: 105 gives dayFlag 1 and day 5.
            dayFlag = pms.int3 / 100;
            day = pms.int3 % 100;
        }

		List<NewbieSignAward> tempList = DAO<NewbieSignAward>.GetInfosWithSqlPrepare ("select * from NewbieSignAward");
		// The day count is used as a zero-based index, so it points at the next day's award; when
		// it reaches the table's size, the label is left unchanged.
		if (day < tempList.Count)
		{
			NewbieSignAward nextAward = tempList[day];//今天+1
			Props temp = DAO<Props>.GetById (nextAward.item1_id);
			Sign7NextAward.Text = "NEXT AWARD : "+Localization.Instance.GetText (temp.name) + "  X" + nextAward.item1_num;

		}
	}
    public void RefreshBoxText()
    {
        foreach (KeyValuePair<int, PropInfo> kvp in StorageManager.Instance.consumableDict)
        {
            if (kvp.Value.propCfg.sub_type == 23)
            {
                // Shows collected stars over the star box's required stars, for example "12/30".
                StartBoxNeedStar.Text = StageManager.Instance.GetTotalStarGot().ToString() + "/" + kvp.Value.propCfg.condition.ToString();
                List<LootItem> temp = new List<LootItem>();
                // Loot rows are looked up by the box prop's id, and only the first row is shown.
                temp = DAO<LootItem>.GetInfosWithSql(string.Format("select * from LootItem where pkg_id={0}", kvp.Value.propCfg.id));
                if (temp != null && temp.Count > 0)
                {
                    
                    // A max of 0 shows the item name without a count suffix.
                    if (temp[0].max == 0)
                    {
                        StartBoxNextAward.Text = "NEXT AWARD : " + Localization.Instance.GetText(StorageManager.Instance.GetProps(temp[0].item_id).name);
                    }
                    else
                    {
                        StartBoxNextAward.Text = "NEXT AWARD : " + Localization.Instance.GetText(StorageManager.Instance.GetProps(temp[0].item_id).name) + " X " + temp[0].max;
                    }
                    

                }
            }
        }
    }
}
