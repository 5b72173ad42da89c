/*
 * Runs the raid pop-up for one stage level: it shows costs, remaining attempts and coupon count,
 * sends raid and reset requests, and plays the returned rewards as an auto-scrolling list. Init
 * resolves the Stage and StageLevel from a StageSelect, then calls Reset and Refresh. A raid click
 * checks wantRaidCount, calls StartRaid to swap panels and show the touch mask, and posts the
 * request; OnRaidSuccess builds one RaidAward row per reply entry plus a completion row, and two
 * seconds later a state machine driven by Update and ChangeState scrolls one row at a time with
 * pauses until Complete calls EndRaid. Error replies end the raid at once and may open purchase
 * dialogs whose success callbacks call Refresh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 扫荡的数据显示
/// </summary>
public class RaidAward : WidgetBase
{
    public Text title;
    public Text gold;
    public Text exp;
    /// <summary>
    /// Parent for this raid's award widgets; OnRaidSuccess adds at most six.
    /// </summary>
    public GameObject awards;
}

/// <summary>
/// 扫荡准备面板
/// </summary>
[Serializable]
public class RaidReadyPannel
{
    /// <summary>
    /// Shows the coupon count that Refresh reads from storage, or "0" when the prop is absent.
    /// </summary>
    public Text raidCoupon;
}

public class RaidPopPage : PopPageBase
{
    /// <summary>
    /// Update polls only Scroll and Pause; PickNew and Complete do their work inside ChangeState.
    /// </summary>
    public enum RaidState : int   
    {
        None = 0,
        PickNew,
        Scroll,
        Pause,
        Complete,
    }

    //Audio
    public AudioClip[] prepareClips;
    /// <summary>
    /// prepareClips plays when the reply arrives, ingClips at row 5 of a ten-row raid and endClips
    /// on the completion row; each array must be non-empty where it is used, since Random.Range(0,
    /// 0) yields index 0.
    /// </summary>
    public AudioClip[] endClips;
    public AudioClip[] ingClips;
    public AudioClip awardClip;

    public RaidInfo raidInfo;
    public RaidReadyPannel raidReadyPannel;

    public GameObject raidReadyPannelGo;
    public GameObject raidIngPannelGo;
    public Button closeBtn;
    public Button raid1Btn;
    public Button raid10Btn;
    public Button resetBtn;
    public Button resetBtnLarge;

    //自动滚动
    public ScrollRect scrollRect;
    public GameObject scrollContent;

    /// <summary>
    /// Units per second added to the content's y position while scrolling.
    /// </summary>
    [Range(200f, 500f)]
    public float speed;

    private RectTransform ContentTrans;
    private GridLayoutGroup ContentGrid;

    //扫荡N次按钮文字
    public Label batchRaidBtn;
    public GameObject touchMask;

    private StageSelect stageSelect;
    private Ixvovik.StageLevel stageLevel;
    private Ixvovik.Stage stage;
    private SelectLevelPage parentPage;

    private RaidState state;
    /// <summary>
    /// Row count from the last reply; a nonzero value tells StartRaid there are rows to clear
    /// first.
    /// </summary>
    private int levelCount;
    /// <summary>
    /// Set by Refresh from the remaining attempts; zero blocks raiding and shows the reset buttons.
    /// </summary>
    private int wantRaidCount; //实际扫荡次数：最大10次
    /// <summary>
    /// duration and stateStartTime time the Pause state.
    /// </summary>
    private float duration;
    private float stateStartTime;
    /// <summary>
    /// Row being scrolled to: 1 to levelCount for reward rows, levelCount + 1 for the completion
    /// row.
    /// </summary>
    private int curIndex;
    private float cellHeight;
    /// <summary>
    /// Target content y for the current Scroll step.
    /// </summary>
    private float scrollHeight;
    private int _userLvBeforeRaid;

    /// <summary>
    /// Completion row from the last reply, read by PlayCompleteParticle.
    /// </summary>
    private GameObject completeGo;

    void Awake()
    {
        ContentTrans = scrollContent.gameObject.GetComponent<RectTransform>();
        ContentGrid = scrollContent.gameObject.GetComponent<GridLayoutGroup>();
        // One row's step, used for the content size and for every scroll target.
        cellHeight = ContentGrid.cellSize.y + ContentGrid.spacing.y;

        raid1Btn.gameObject.SetActive(true);
        raid10Btn.gameObject.SetActive(true);
        resetBtn.gameObject.SetActive(false);
        resetBtnLarge.gameObject.SetActive(false);
    }

    private void StartRaid()
    {
        // Clears rows left by a previous raid before the new one starts.
        if (levelCount != 0)
        {
            Reset();
        }

        raidReadyPannelGo.SetActive(false);
        raidIngPannelGo.SetActive(true);
        // Hidden so the page cannot be closed while a raid is running; EndRaid shows it again.
        closeBtn.gameObject.SetActive(false);

        _userLvBeforeRaid = UserRoleManager.Instance.userRoleInfo.srvData.lv; //扫荡前用户的等级，有没有提升 传值给回调函数
        touchMask.gameObject.SetActive(true);
    }

    private void EndRaid()
    {
        raidReadyPannelGo.SetActive(true);
        raidIngPannelGo.SetActive(false);
        closeBtn.gameObject.SetActive(true);

        // Re-reads attempts, coupons and button state after the raid.
        Refresh();
        touchMask.gameObject.SetActive(false);

        //更新等级后看是否有提升
        int lvAfterRequest = UserRoleManager.Instance.userRoleInfo.srvData.lv;
        // Compares against the level stored by StartRaid; the level-up dialog gets an empty
        // callback.
        if (_userLvBeforeRaid < lvAfterRequest)  //扫荡涨等级了
        {
            HudManager.Instance.PopUserLevelUpView(_userLvBeforeRaid, lvAfterRequest, () =>
            {
            }, false);
        }
    }

    private bool CanRaid()
    {
        // Only checks the count from the last Refresh; other shortages come back from the server
        // as error codes.
        if (wantRaidCount != 0)
        {
            return true;
        }

        HudManager.Instance.PopSimpleAlertView(Ixvovik.Localization.Instance.GetText("float025"), false);
        return false;
    }

    public void OnRaid1TimeClicked()  //扫荡1次
    {
        TalkingDataUtils.OnRaidByTimes(1); //记录扫荡1次的打点数
        if (!CanRaid())
        {
            return;
        }

        // The single raid sends only the level id; the ten-raid request also adds "t".
        Dictionary<string, string> random = new Dictionary<string, string>();
        int stageLevelId = StageManager.Instance.GetStageLevelIdWithStageSelect(stageSelect);       //level id
        random.Add("id", stageLevelId + string.Empty);

        // Panels switch before sending; both failure callbacks call EndRaid to restore them, while
        // on success EndRaid runs only after the animation reaches Complete.
        StartRaid();

        Ixvovik.HttpManager.Instance.Send(UIURLDefs.StageRaid, "post", random,
                                succData =>
                                {
                                    OnRaidSuccess(succData);
                                    TalkingDataUtils.OnRaidOverByTimes(1);
                                },
                                code =>
                                {
                                    EndRaid();
                                    OnRaidReturnErrorCode(code);
                                },
                                code =>
                                {
                                    EndRaid();
                                    HudManager.Instance.PopSimpleAlertView("Request failed: " + code, false);
                                }
        );
    }

    public void OnRaid10TimeClicked()  //扫荡10次
    {
        TalkingDataUtils.OnRaidByTimes(10);  //记录扫荡10次的打点数

        int vip = UserRoleManager.Instance.userRoleInfo.srvData.vip;
        // VIP below 3 is refused before the attempt count is checked.
        if (vip < 3)
        {
            HudManager.Instance.PopRaid10NeedVip3();
            return;
        }

        if (!CanRaid())
        {
            return;
        }

        Dictionary<string, string> random = new Dictionary<string, string>();
        int stageLevelId = StageManager.Instance.GetStageLevelIdWithStageSelect(stageSelect);       //level id
        random.Add("id", stageLevelId + string.Empty);
        // At most 10; with four attempts left, t is 4.
        random.Add("t", wantRaidCount + string.Empty);

        StartRaid();

        Ixvovik.HttpManager.Instance.Send(UIURLDefs.StageRaid, "post", random,
                                succData =>
                                {
                                    OnRaidSuccess(succData);
                                    TalkingDataUtils.OnRaidOverByTimes(10);
                                },
                                code =>
                                {
                                    EndRaid();
                                    OnRaidReturnErrorCode(code);
                                },
                                code =>
                                {
                                    EndRaid();
                                    HudManager.Instance.PopSimpleAlertView("Request failed: " + code, false);
                                }
        );
    }

    /// <summary>
    /// Any other code gets no message here beyond the restored panels.
    /// </summary>
    private void OnRaidReturnErrorCode(int code)
    {
        //返回错误码
        if (code == 702)  //扫荡券不足
        {
            OnCouponNotEnouph();
        }

        if (code == 103)  //体力不足
        {
            OnEpNotEnouph();
        }
    }

    //扫荡券不足
    private void OnCouponNotEnouph()
    {
        // On confirm the purchase goes through HttpManager when netStatVersion is 1 and through
        // ShopPurchaseService otherwise; either success refreshes the page.
        HudManager.Instance.PopNotEnouphCoupon(50010, () =>
        {
            Dictionary<string, string> shopPar = new Dictionary<string, string>();

            shopPar.Add("id", string.Empty + 50010);    //扫荡券对应的id是50010

            if (GameRoot.netStatVersion == 1)
            {
                Ixvovik.HttpManager.Instance.SendPopError(UIURLDefs.ShopPurchase, "post", shopPar,
                                                       succData =>
                                                       {
                                                           Refresh();
                                                       }
                    );
            }
            else
            {
                ShopPurchaseService.Instance.shopPurchase(shopPar, succData =>  //SDK充值
                {
                    Refresh();
                }, null, null);
            }
        });
    }

    //体力不足
    private void OnEpNotEnouph()
    {
        var dailyStats = UserRoleManager.Instance.userRoleInfo.srvData.dailyStats;
        int vip = UserRoleManager.Instance.userRoleInfo.srvData.vip;

        // The EpBuy row is looked up by the next purchase number: after two buys today, row 3
        // prices the next one.
        var v = Ixvovik.DAO<Ixvovik.VipLevel>.GetById(vip);
        var buy = Ixvovik.DAO<Ixvovik.EpBuy>.GetById(dailyStats.ep_bought + 1);

        // For example, an allowance of 5 with 2 bought leaves 3.
        int lastShoppingTimes = v.ep_count - dailyStats.ep_bought;

        // The limit dialogs need both dailyStats.day equal to today's UTC day of year minus one
        // and no purchases left; in every other case the buy dialog opens.
        if (dailyStats.day == DateTime.UtcNow.DayOfYear - 1 && lastShoppingTimes == 0)
        {
            if (vip < 10)
            {
                HudManager.Instance.PopEpBuyExceptVipUpdate(); //已达购买次数上限，充值升级VIP
            }
            else
            {
                HudManager.Instance.PopEpBuyCountOver(); //体力购买已达上限
            }
        }
        else
        {
            HudManager.Instance.PopEpNotEnough(true, buy.diamond, buy.ep, lastShoppingTimes, () =>
            {
                // The diamond check runs at confirm time against the current balance.
                if (buy.diamond > UserRoleManager.Instance.userRoleInfo.srvData.diamond) //买不起体力
                {
                    HudManager.Instance.PopDiamondPopView();
                }
                else
                {
                    Ixvovik.HttpManager.Instance.SendPopError(UIURLDefs.BuyEp, "post", null,
                       succData =>
                       {
                           // Read after the success callback so the purchase count includes this
                           // buy.
                           var dailyStats2 = UserRoleManager.Instance.userRoleInfo.srvData.dailyStats;// 已购买体购买次数

                           ///TalkingData      
                           TalkingDataUtils.BuyEp(dailyStats2.ep_bought);  //买了体力打点，入参为已购买次数
                           /// /TalkingData

                           UIAudioManager.Instance.PlayEffect(UIAudioDefs.Ef_Buy_TiLi);
                           Refresh();
                       }
                    );
                }
            });
        }
    }

    public void OnResetRaidTimeClicked()  //重置扫荡次数
    {
        int vip = UserRoleManager.Instance.userRoleInfo.srvData.vip;
        int resetTimes = StageManager.Instance.GetResetTimes(stageLevel.id);     //20150113 服务器新增接口

        Ixvovik.VipLevel v = Ixvovik.DAO<Ixvovik.VipLevel>.GetById(vip);

        // For example, pve_reset 3 with one reset used leaves 2.
        int lastResetNum = v.pve_reset - resetTimes;

        // The VIP 5 gate applies only to normal chapters; other chapter types go straight to the
        // remaining-count check.
        if (stageSelect.cType == ChapterType.Normal && vip < 5)
        {
            //仅PVE普通关卡，vip5等级以下无法重置
            HudManager.Instance.PopNeedVip5();
        }
        else if (lastResetNum <= 0)
        {
            //已达重置上限，充值升级vip
            HudManager.Instance.PopResetTimeOver();
        }
        else
        {
            // Shown in the confirm dialog; the request itself sends only the level id.
            int cost = stageLevel.reset_diamond;

            HudManager.Instance.PopResetTimeUseDiamond(cost, lastResetNum, () =>
            {
                Dictionary<string, string> random = new Dictionary<string, string>();
                int stageLevelId = StageManager.Instance.GetStageLevelIdWithStageSelect(stageSelect);       //level id
                random.Add("id", stageLevelId + string.Empty);

                Ixvovik.HttpManager.Instance.SendPopError(UIURLDefs.StageReset, "post", random,
                   succData =>
                   {
                       Refresh();
                   }
                );
            });
        }
    }

    /// <summary>
    /// 扫荡收到服务器返回内容
    /// </summary>
    private void OnRaidSuccess(LitJson.JsonData data)
    {
        // Prefabs are loaded once per reply and reused for every row.
        var raidAwardGo = Resources.Load("Prefabs/UI/Widgets/RaidAward");
        var awardWidgetGo = Resources.Load("Prefabs/UI/Widgets/AwardWidget_Touchable");

        var cmpCompleteGo = Resources.Load("Prefabs/UI/Widgets/Complete_ph");

        // The reply is an array with one element per raid, and each element is a list of awards.
        levelCount = data.Count;//扫荡层数
        for (int i = 0; i < levelCount; i++)
        {
            GameObject go = Instantiate(raidAwardGo, Vector3.zero, Quaternion.identity) as GameObject;

            RaidAward raidAward = go.GetComponent<RaidAward>();

            // Each element is serialized again and mapped to SrvAward by its id and count fields.
            SrvAward[] srvAwards = LitJson.JsonMapper.ToObject<SrvAward[]>(data[i].ToJson());

            int gold = 0;
            int exp = 0;

            int count = 0;
            for (int j = 0; j < srvAwards.Length; j++)
            {
                var idx = srvAwards[j].id;//服务器策划会将背包表中关卡里的奖励显示用id发送到客户端

                // Ids 1000 and 1003 fill the gold and exp texts instead of getting widgets; other
                // awards past the sixth in a row are dropped.
                if (idx != 1000 && idx != 1003)
                {
                    if (count < 6)
                    {
                        GameObject awardWidgetObj = Instantiate(awardWidgetGo, Vector3.zero, Quaternion.identity) as GameObject;
                        AwardWidget_Touchable awardWidget = awardWidgetObj.GetComponent<AwardWidget_Touchable>();

                        awardWidget.SetFloatRoot(transform);
                        awardWidget.Init(srvAwards[j].id, srvAwards[j].count);

                        awardWidget.transform.SetParent(raidAward.awards.transform, false);
                        count++;
                    }
                }
                else//带出经验与金币
                {
                    if (idx == 1000)
                    {
                        gold = srvAwards[j].count;
                    }

                    if (idx == 1003)
                    {
                        exp = srvAwards[j].count;
                    }
                }
            }

            raidAward.gold.text = gold + string.Empty;
            raidAward.exp.text = exp + string.Empty;

            // Title uses the 1-based raid number.
            raidAward.title.text = string.Format(Ixvovik.Localization.Instance.GetText("stage016"), (i + 1));
            raidAward.gameObject.transform.SetParent(scrollContent.transform, false);
        }

        // Appended after all reward rows, so it becomes the last row scrolled to.
        GameObject completeObj = Instantiate(cmpCompleteGo) as GameObject;
        completeGo = completeObj;
        completeObj.gameObject.transform.SetParent(scrollContent.transform, false);

        // With three rows and cellHeight 150 the content is 750 high.
        ContentTrans.sizeDelta = new Vector2(ContentTrans.rect.width, cellHeight * (levelCount + 2)); //+2是为了增加一个不在屏幕内的前后置子Widget

        //音效
        int index = UnityEngine.Random.Range(0, prepareClips.Length);
        UIAudioManager.Instance.PlayEffect(prepareClips[index]);

        // Invoke calls by method name, so renaming StartAnimate breaks the call without a compile
        // error.
        Invoke("StartAnimate", 2f);
    }

    void Update()
    {
        switch (state)
        {
            case RaidState.Scroll:
                // Moves by speed times frame time, so the last step can pass the target by up to
                // one frame's movement; at 300 and 60 fps that is 5 units.
                if (ContentTrans.anchoredPosition.y < scrollHeight)
                {
                    ContentTrans.anchoredPosition = new Vector2(ContentTrans.anchoredPosition.x, ContentTrans.anchoredPosition.y + Time.deltaTime * speed);
                }
                else
                {
                    //担心音效丢帧导致时间误差,timing先这么写,后期根据音乐情况动态处理
                    //10层时的中间播放音乐
                    if (curIndex == 5 && levelCount == 10)
                    {
                        int index = UnityEngine.Random.Range(0, ingClips.Length);
                        UIAudioManager.Instance.PlayEffect(ingClips[index]);
                    }
                    // Each row holds for one second before the next is picked.
                    ChangeState(RaidState.Pause, 1f);
                }
                break;
            case RaidState.Pause:
                if (Time.time - stateStartTime > duration)
                {
                    ChangeState(RaidState.PickNew);
                }
                break;
        }
    }

    private void ChangeState(RaidState newstate, float stayTime = 0)
    {
        // A nested ChangeState call overwrites the time, duration and state set here.
        stateStartTime = Time.time;
        duration = stayTime;
        state = newstate;

        switch (state)
        {
            case RaidState.PickNew:
                // With levelCount 3, curIndex 1 to 3 scroll to reward rows at 150, 300 and 450 for
                // cellHeight 150, 4 scrolls to the completion row with an end clip, and 5 goes to
                // Complete.
                ++curIndex;
                if (curIndex > levelCount + 1)
                {
                    ChangeState(RaidState.Complete);
                }
                else
                {
                    //最后两个音效
                    if (curIndex == levelCount + 1)    //对应滚动的最后一项完成item
                    {
                        int index = UnityEngine.Random.Range(0, endClips.Length);
                        UIAudioManager.Instance.PlayEffect(endClips[index]);
                    }

                    ChangeState(RaidState.Scroll);
                    // awardClip plays on every step, including the completion row.
                    UIAudioManager.Instance.PlayEffect(awardClip);
                }
                break;
            case RaidState.Scroll:
                scrollHeight = cellHeight * curIndex;
                break;
            case RaidState.Pause:
                break;
            case RaidState.Complete:
                PlayCompleteParticle();

                // Complete restores the panels, refreshes and checks for a level-up.
                EndRaid();
                break;
            default:
                break;
        }
    }

    private void PlayCompleteParticle()    //播放粒子特效
    {
        // Without a completion row or a particle system beneath it, nothing plays.
        if (completeGo == null)
        {
            return;
        }
        var particleClip = completeGo.GetComponentInChildren<ParticleSystem>();

        if (particleClip == null)
        {
            return;
        }

        UIAudioManager.Instance.PlayEffect(UIAudioDefs.Ef_Player_LvUp);
        particleClip.Play();
    }

    private void StartAnimate()
    {
        ChangeState(RaidState.PickNew);
    }

    public void OnCloseBtnClicked()
    {
        Close();

        // The survival page opens the pop-up too, and has no stage info to refresh.
        if (parentPage != null)
        {
            parentPage.RefreshCurrentStageInfo();
        }
    }

    public override void Init(params object[] options)
    {
        stageSelect = (StageSelect)options[0];
        // The as cast yields null when options[1] is not a SelectLevelPage.
        parentPage = options[1] as SelectLevelPage;

        stage = StageManager.Instance.GetStageWithStageSelect(stageSelect);
        stageLevel = StageManager.Instance.GetStageLevelWithStageSelect(stageSelect);

        // Reset runs before Refresh, clearing rows left from earlier use and activating the page.
        Reset();
        Refresh();

        TalkingDataUtils.OnRaidBtnClick();  //扫荡按钮打点计数
    }

    //需要重置的属性
    public void Reset()
    {
        curIndex = 0;
        state = RaidState.None;
        levelCount = 0;
        duration = 0;
        stateStartTime = 0;
        ContentTrans.anchoredPosition = new Vector2(ContentTrans.anchoredPosition.x, 0);

        raidReadyPannelGo.SetActive(true);
        raidIngPannelGo.SetActive(false);
        
        //清空滚动过程中加上去的节点
        int count = scrollContent.transform.childCount;
        // Destroy is deferred, so childCount and the GetChild indices stay stable for the whole
        // loop.
        for (int i = 0; i < count; ++i)
        {
            if (scrollContent.transform.GetChild(i).gameObject.name != "PlaceHolder") //不该删除的子物体，已经修死名字
            {
                Destroy(scrollContent.transform.GetChild(i).gameObject);
            }
        }

        gameObject.SetActive(true);
    }

    public void Refresh()
    {
        ////关卡名称
        string s = Ixvovik.Localization.Instance.GetText(stage.name);
        raidInfo.levelName.Text = string.Format("{0} - {1} {2}", stageSelect.cIndex, stageSelect.lIndex, s);
        //体力消耗
        raidInfo.spCost.Text = stageLevel.ep + string.Empty;
        //扫荡券消耗
        raidInfo.raidCouponCost.Text = stageLevel.tickets + string.Empty;

        int passTimes = StageManager.Instance.GetPassTimes(stageLevel.id);
        // Modulo binds before subtraction: times 10 with passTimes 103 gives 10 - 3 = 7.
        int allowSwipeTimes = stageLevel.times - passTimes % 100;

        //可扫荡次数
        // 关卡接口-passed_times 对100取余

        raidInfo.attempts.Text = string.Format("{0}/{1}", allowSwipeTimes, stageLevel.times);

        PropInfo propInfo = StorageManager.Instance.GetPropInfoWithType(PropType.Consumable, 3141);
        raidReadyPannel.raidCoupon.text = propInfo == null ? "0" : propInfo.count + string.Empty;

        //实际扫荡层数和Btn类型
        if (allowSwipeTimes < 10)
        {
            // Seven attempts left gives 7; fifteen gives 10.
            wantRaidCount = allowSwipeTimes;
        }
        else
        {
            wantRaidCount = 10;
        }

        // Both raid buttons share one condition, and the reset buttons show only at exactly zero.
        raid1Btn.gameObject.SetActive(wantRaidCount > 0);
        raid10Btn.gameObject.SetActive(wantRaidCount > 0);
        resetBtn.gameObject.SetActive(wantRaidCount == 0);
        resetBtnLarge.gameObject.SetActive(wantRaidCount == 0);

        string btnText = Ixvovik.Localization.Instance.GetText("button033");
        // The localized button text is formatted with the actual raid count.
        batchRaidBtn.Text = string.Format(btnText,wantRaidCount);
    }

    public class LevelAwards
    {
        public SrvAward[] awards;
    }

    /// <summary>
    /// JsonMapper fills these public fields by name from each reply entry.
    /// </summary>
    public class SrvAward
    {
        public int id;
        public int count;
    }
}
