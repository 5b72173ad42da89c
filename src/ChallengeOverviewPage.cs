/*
 * Fills the challenge overview page from player and challenge data each time it is entered. It
 * shows the role's icon, level, experience, power, record, gold and coin limits, entry cost and
 * VIP badge. The stage items come from the LinkUs component, and each is linked back to this page.
 * The stage at maxIndex is marked current with the week score and gets the current-effect marker,
 * and a friend icon is placed on the stage given by maxStage. Friend icons are destroyed at the
 * start of the next Refresh. Per-stage award markers come from a database query keyed by stage
 * number, and the widget that draws one award is here too.
 */
using System.Collections.Generic;
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One stage award: the stage number from param1, plus the item id and amount.
/// </summary>
public class AwardShowData
{
    public int stageNum;
    public int id;
    public int count;
}

public class ChallengeOverviewPage : PageBase {

	public Button battleBtn;
    public Label record;
	public Label goldLimit;
	public Label coinLimit;
	public Label lv;
	public Label name;
	public ProgressBar xpProgress;
	public Label power;
    public Label firePower;
    public PlayerIconWidget widget;
	public Label spCost;
	public LinkUs items;
    public Image _vipBg;
    public Label _lbVip;

    public GameObject awardShowPrefab;
    public GameObject friendIconPrefab;
    public GameObject currentEffect;
    /// <summary>
    /// The last TotalStage written to PlayerPrefs under "history".
    /// </summary>
    private int historicRecord;
    /// <summary>
    /// Friend icons made in Refresh or handed in through AddToFriendCache; all are destroyed and
    /// cleared at the next Refresh.
    /// </summary>
    private List<GameObject> friendCache = new List<GameObject>();
    /// <summary>
    /// Keyed by stage number; Dictionary.Add throws if the query returns two rows with the same
    /// stage number.
    /// </summary>
    private Dictionary<int,AwardShowData> _awardShowDict = new Dictionary<int, AwardShowData>();
	
    public override void Init(params object [] options)
    {
        base.Init(options);
    }
    
    protected override void OnEnter()
    {
        base.OnEnter();
        Refresh();
    }

    protected override void OnExit()
    {
        base.OnExit();
    }

    public void Refresh()
    {
        // The data manager is initialised before any of its fields are read below.
        ChallengeDataManager.Instance.Init();

        // Removes icons from the previous Refresh so repeated page entries do not stack them.
        for(int i = 0; i < friendCache.Count; i ++)
        {
            Destroy(friendCache[i]);
        }
        friendCache.Clear();
        StageItem[] items = this.items.items;
        for(int i = 0; i < items.Length; i++)
        {
            // Gives each stage item a back reference to this page.
            items[i].ChallengePage = this;
        }
        
        widget.Refresh(UserRoleManager.Instance.userRoleInfo.srvData.icon, -1);
        name.Text = UserRoleManager.Instance.userRoleInfo.srvData.name;
        lv.Text = UserRoleManager.Instance.userRoleInfo.srvData.lv+"";
        xpProgress.SetProgress(UserRoleManager.Instance.userRoleInfo.GetLvProgress());
        power.Text = UserRoleManager.Instance.userRoleInfo.GetRoleFire() +"";
        //记录里的数据直接从服务器里取，不用从本地取
        firePower.Text =UserRoleManager.Instance.userRoleInfo.roleAttr.battlePower +"";
       
        record.Text = ChallengeDataManager.Instance.maxScore + "";
        goldLimit.Text = string.Format("{0}/{1}", ChallengeDataManager.Instance.gold, ChallengeDataManager.Instance.goldLimit);
        coinLimit.Text = string.Format("{0}/{1}", ChallengeDataManager.Instance.clgGold, ChallengeDataManager.Instance.clgGoldLimit);
        UserRoleInfo userRoleInfo = UserRoleManager.Instance.userRoleInfo;
        // The gold cost grows with the square of the level: 500 + 5·lv², so level 10 costs 1000.
        spCost.Text = string.Format("{0}:{1}", Localization.Instance.GetText("p009"), 500 + 5*userRoleInfo.srvData.lv*userRoleInfo.srvData.lv);

        int maxIndex = ChallengeDataManager.Instance.maxIndex;
        // A negative maxIndex is clamped to 0, so the first stage becomes current.
        if(maxIndex <= 0)
        {
            maxIndex = 0;
        }
        // Only the item whose index equals maxIndex is marked current; if maxIndex is not below
        // items.Length, no item is.
        for(int i = 0; i < items.Length; i++)
        {
            if(i != maxIndex)
            {
                items[i].SetCurrent(false,0);
            }
            else
            {
                items[maxIndex].SetCurrent(true,ChallengeDataManager.Instance.weekScore);
                currentEffect.transform.SetParent(items[maxIndex].gameObject.transform, false);
                // A TotalStage above maxStage is kept in historicRecord and saved to PlayerPrefs
                // under "history".
                if(ChallengeManager.Instance.TotalStage > ChallengeDataManager.Instance.maxStage)
                {
                    historicRecord = ChallengeManager.Instance.TotalStage;
                    PlayerPrefs.SetInt("history",historicRecord);
                }
                if(friendIconPrefab != null)
                {
                    GameObject friendIconGo = (GameObject) Instantiate(friendIconPrefab,Vector3.zero,Quaternion.identity);
                    // maxStage is treated as 1-based, so stage 3 puts the icon on items[2]; 0
                    // falls back to the first item.
                    if(ChallengeDataManager.Instance.maxStage != 0)
                    {
                        friendIconGo.transform.SetParent(items[ChallengeDataManager.Instance.maxStage-1].gameObject.transform, false);
                    }
                    else
                    {
                        friendIconGo.transform.SetParent(items[0].gameObject.transform, false);
                    }
                    // Offsets the icon by (11, 60) inside its stage item.
                    friendIconGo.transform.localPosition = new Vector3(11,60,0);
                    friendCache.Add(friendIconGo);
                }
            }
        }

        //显示vip
        if(UserRoleManager.Instance.userRoleInfo.srvData.vip > 0)
        {
            _vipBg.gameObject.SetActive(true);
            _lbVip.Text = string.Format(Localization.Instance.GetText("charge008"), UserRoleManager.Instance.userRoleInfo.srvData.vip);
        }
        else
        {
            _vipBg.gameObject.SetActive(false);
        }

        RefreshAwardShow();
    }

    public void OnStoreBtnClicked()
    {
        PageManager.Instance.GoPage("ChallengeStorePage");
    }

    public void OnRuleBtnClicked()
    {
        // The marker is hidden while the rule popup is open and shown again by the popup's close
        // callback.
        currentEffect.gameObject.SetActive(false);
       TextPopPage textPopPage = PageManager.Instance.PopPage("TextPopPage",Localization.Instance.GetText("challenge004"),Localization.Instance.GetText("surrule001")) as TextPopPage;
       textPopPage.SetCloseCallback(()=>
           {
                currentEffect.gameObject.SetActive(true);
           }
       );
    }

    /// <summary>
    /// Looks up the VIP config and the EpBuy row for the next purchase (bought count + 1).
    /// Purchases left are ep_count − ep_bought, so 5 allowed with 2 bought leaves 3. If the stored
    /// day equals today's DayOfYear − 1 and none are left, only a limit popup shows: a VIP upgrade
    /// prompt below VIP 10, otherwise the count-over popup. Otherwise a purchase offer opens, and
    /// confirming it checks diamonds before posting BuyEp.
    /// </summary>
    void OnEpNotEnouph()
    {
        PlayerDailyStats dailyStats = UserRoleManager.Instance.userRoleInfo.srvData.dailyStats;
        int vip = UserRoleManager.Instance.userRoleInfo.srvData.vip;
        VipLevel vipConfig = DAO<VipLevel>.GetById(vip);
        EpBuy epBuy = DAO<EpBuy>.GetById(dailyStats.ep_bought + 1);
        int leftBuyCount = vipConfig.ep_count - dailyStats.ep_bought;
        if(dailyStats.day == System.DateTime.UtcNow.DayOfYear - 1 && leftBuyCount == 0)
        {
            if(vip < 10)
            {
                HudManager.Instance.PopEpBuyExceptVipUpdate();
            }
            else
            {
                HudManager.Instance.PopEpBuyCountOver();
            }
            
            return;
        }
        HudManager.Instance.PopEpNotEnough(true, epBuy.diamond, epBuy.ep, leftBuyCount, delegate()
        {
            if(epBuy.diamond > UserRoleManager.Instance.userRoleInfo.srvData.diamond)
            {
                HudManager.Instance.PopDiamondPopView();
            }
            else
            {
                HttpManager.Instance.SendPopError(UIURLDefs.BuyEp, "post", null,
                    delegate (LitJson.JsonData succData) {
                        PlayerDailyStats dailyStatsSrv = UserRoleManager.Instance.userRoleInfo.srvData.dailyStats;
                        TalkingDataUtils.BuyEp(dailyStatsSrv.ep_bought);
                        UIAudioManager.Instance.PlayEffect(UIAudioDefs.Ef_Buy_TiLi, 1, false);
                    },
                    null, null);
            }
        });
    }

    bool CheckEpIsEnouph()
    {
        // More than 6 is required, so exactly 6 counts as not enough.
        return UserRoleManager.Instance.userRoleInfo.srvData.ep > 6;
    }

    public void OnBattleBtnClicked()
    {
        if(UserRoleManager.Instance.userRoleInfo.srvData.lv < 0)
        {
            HudManager.Instance.PopSimpleAlertView(string.Format(Localization.Instance.GetText("stage011"), 10));
            return;
        }
        // Opens weapon selection in Challenge mode, then sends the tutorial click event only when
        // the tutorial phase is Challenge.
        PageManager.Instance.GoPage("WeaponReplace", null, GlobalMiscData.GameMode.Challenge);
        if(GlobalMiscData.TutorialPhase == TutorialPhase.Challenge)
        {
            EventDispatcher.SendEvent(TutorialChallenge.EventType.Tutorial_ClickChallengeBattle.ToString());
        }
    }

    public void AddToFriendCache(GameObject go)
    {
        friendCache.Add(go);
    }

    void RefreshAwardShow()
    {

        _awardShowDict.Clear();

        // Selects only event items that have status 1 in player_event_item and type 3 in
        // EventItem; the columns read below are cast straight to int.
        List<Dictionary<string, object>> dataList = DataStore.Instance.Query("select ei.* from player_event_item as pei, EventItem as ei where pei.status=1 and pei.item_id=ei.id and ei.type=3");
        if(dataList != null)
        {
            for(int i = 0; i < dataList.Count; i++)
            {
                AwardShowData awardShowData = new AwardShowData();
                awardShowData.stageNum = (int)dataList[i]["param1"];
                awardShowData.id = (int)dataList[i]["item1_id"];
                awardShowData.count = (int)dataList[i]["item1_num"];
                _awardShowDict.Add(awardShowData.stageNum, awardShowData);
            }
        }

        for(int i = 0; i < items.items.Length; i++)
        {
            // Stage number i + 1 maps to items[i]; stages with no award row hide their award.
            if(_awardShowDict.ContainsKey(i+1))
            {
                AwardShowData awardShowData = _awardShowDict[i+1];
                // Item id 1001 is shown as gold, and every other id as diamond.
                StageItem.AwardType awardType = awardShowData.id == 1001 ? StageItem.AwardType.Gold : StageItem.AwardType.Diamond;
                items.items[i].ShowAward(awardType, awardShowData.count);
            }
            else
            {
                items.items[i].HideAward();
            }
        }
    }
}

/// <summary>
/// Shows one stage award. Init and Refresh both expect options[0] to be the award type and
/// options[1] the count, and Init additionally runs RefreshData first.
/// </summary>
public class StageItemAwardShowWidget : WidgetBase
{
    public Image awardIcon;
    public Label countLabel;
    public Label countDesc;

	private int _awardCount = 0;

	private StageItem.AwardType _awardType = StageItem.AwardType.Diamond;

    public override void Init(params object[] options)
    {
        base.Init(options);

		_awardType = (StageItem.AwardType)options[0];

		_awardCount = (int)options[1];

        RefreshData();
        RefreshUI();
    }

    public override void Refresh(params object[] options)
    {
        base.Refresh(options);

		_awardType = (StageItem.AwardType)options[0];
		
		_awardCount = (int)options[1];

        RefreshUI();
    }

    void RefreshData()
    {
  

    }

    void RefreshUI()
    {
		Sprite icon = null;
		string countDescKey = null;

		// Gold uses the gold icon with key Challenge038; every other type uses the diamond icon
		// with Challenge037.
		if(_awardType == StageItem.AwardType.Gold)
		{
			icon = ResUtil.GetGoldIcon();
			countDescKey = "Challenge038";  
		}
		else
		{
			icon = ResUtil.GetDiamondIcon();
			countDescKey = "Challenge037";
		}

		awardIcon.overrideSprite = icon;
		countLabel.Text = "" + _awardCount;
		countDesc.Key = countDescKey;

    }
}
