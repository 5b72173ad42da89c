/*
 * Prepares a battle from the pre-battle page. Init switches panels by game mode, records the
 * selected stage, sets the tutorial phase, and rebuilds the static skills list with the medical
 * kit and energy items, each capped by the per-mode carry limit. Buying runs BuyPropers, then
 * CheckPropersCount, which writes the shared count and price fields, then BuyPop, which reads them
 * for its confirmation pop-up, so CheckPropersCount must run first. GoBattleBtn sends a
 * challenge-start or stage-start request, chosen by game mode, through the old HTTP call or the
 * newer service depending on GameRoot.netStatVersion, and on success loads the battle scene.
 */
using UnityEngine;
using Ixvovik;
using UnityEngine.UI;
using Response;
using LitJson;
using System.Collections.Generic;
using System;
using BattleType = PreparePage.BattleType;

public class WeaponReplace : PageBase
{

    /// <summary>
    /// Used only by Ok_Return to go back.
    /// </summary>
    private TopMenu topback = new TopMenu();

    /// <summary>
    /// Cast to int as the key for GetGoodsIdsById. Init sets it for SinglePVE and Challenge only;
    /// TeamPVE keeps whatever value it already holds.
    /// </summary>
    private BattleType _battleType = BattleType.NormalPvE;
    private WeaponData weaponData;
    public WeaponReplaceWidget _MainWeapon;
    public LevelInfoWidget _levelInfo;

    public GameObject Closebtn;
    public GameObject single;
    public GameObject cooperation;
    public GameObject Intoduce;

    public GameObject show3D;
    public GameObject Fram_mask;

    public GameObject _goBattlebtn;
    public GameObject _goTeambtn;

    public PlayerWidgets _playerWideget;

    private StageLevel _stagename;
    private StageSelect _stageselct;

    public Text Btn_BattleCost;

    /// <summary>
    /// Static, so every instance shares one list. After a full rebuild it holds the medical kit
    /// entry, then the energy entry, each with its capped count; an Add method that returns early
    /// adds nothing.
    /// </summary>
    public static List<EquipSkill> skills;
    /// <summary>
    /// Written by CheckPropersCount and read by BuyPop and its purchase loop: count is how many
    /// units fit under the limit, and price is count times the unit price.
    /// </summary>
    int count;
    int price;

    public Label MedicalKit;
    public Label Energy;

    void Update()
    {

        // Polls the saved BattleCost string every frame and writes the button text only when it
        // differs.
        if (Btn_BattleCost.text != PlayerPrefs.GetString("BattleCost"))
        {
            Btn_BattleCost.text = PlayerPrefs.GetString("BattleCost");
        }
    }

    public override void Init(params object[] options)
    {
        // options[1] must be a GameMode and options[0] a StageSelect or null; a mode outside the
        // three cases changes no panels.
        GlobalMiscData.GameMode state = (GlobalMiscData.GameMode)options[1];

        switch (state)
        {
            case GlobalMiscData.GameMode.SinglePVE:

                single.SetActive(true);
                cooperation.SetActive(false);                
                show3D.SetActive(false);//其他的 先出3D先取消
                _stageselct = (StageSelect)options[0];
                _levelInfo.gameObject.SetActive(true);
                _battleType = BattleType.NormalPvE;
                break;

            case GlobalMiscData.GameMode.TeamPVE:


                single.SetActive(false);
                cooperation.SetActive(true);
                show3D.SetActive(false);
                _stageselct = (StageSelect)options[0];
                break;

            case GlobalMiscData.GameMode.Challenge:
                single.SetActive(true);
                cooperation.SetActive(false);
                show3D.SetActive(true);
                // Challenge shows the 3D player preview, initialised with srvData.primary, and
                // hides the level info.
                _playerWideget.Init(UserRoleManager.Instance.userRoleInfo.srvData.primary);
                _levelInfo.gameObject.SetActive(false);
                _battleType = BattleType.Chlg;
                break;
        }



        if (_MainWeapon != null)
        {
            _MainWeapon.Init(0, WeaponPosType.Primary, WeaponPosType.Secondary);
        }

        // This block reads _stageselct, which only the two PvE cases assign during this call.
        if (options[0] != null)
        {

            // BattleBtn later hands this last unlocked level of the selected chapter to
            // AssistFightPage.
            _stagename = StageManager.Instance.GetLastUnLockedStageLevelOfChapter(_stageselct.cIndex, _stageselct.cType);

            if (_levelInfo != null)
            {
                _levelInfo.Init(_stageselct);
            }



            // save currentSectionID to SectionManager
            if (options[0] is StageSelect)
            {
                int id = StageManager.Instance.GetStageLevelIdWithStageSelect(_stageselct);
                SectionManager.Instance.SetSubLevelId(id);
            }

            //新手引导部分关卡需要在这个地方设置
            int maxStageId = StageManager.Instance.GetMaxStageLevelIdWinnedInNormalMode();
            // A maximum won id of 0 means no normal-mode stage has been won. With the tutorial
            // neither at End nor finished, the phase moves to Gun_Combat_Usage.
            if (maxStageId == 0 && GlobalMiscData.TutorialPhase != TutorialPhase.End
                && GlobalMiscData.FinishTutorial == false)
            {
                GlobalMiscData.TutorialPhase = TutorialPhase.Gun_Combat_Usage;
            }

        }

        // A new list replaces the shared one, dropping entries from an earlier opening before the
        // two Add calls append in order.
        skills = new List<EquipSkill>();
        skills.Clear();

        AddMekit();
        AddEnergy();


    }

    public void AddMekit()
    {
        // The goods id array is indexed by item: index 1 is the medical kit here and index 0 the
        // energy item in AddEnergy. BuyPropers indexes the same array with its argument.
        var code = StageManager.Instance.GetGoodsIdsById((int)_battleType);

        if (code == null)
        {
            return;
        }

        var card = DAO<PurchaseItem>.GetById(code[1]);

        if (card == null)
        {
            return;
        }

        // The skill is found by matching its iItemResId column to the purchase item's first item
        // id. No match means no entry is added and the label keeps its text.
        var skill = DAO<SkillBase>.GetInfoWithCondition("SkillBase", "iItemResId", card.item1_id);

        if (skill == null)
        {
            return;
        }

        int cnt = 0;
        var limit = DAO<PropLimit>.GetById(card.item1_id);
        // A missing prop record counts as 0 owned.
        var pe = StorageManager.Instance.GetPropInfoWithType(PropType.Consumable, card.item1_id);
        var itemCount = pe == null ? 0 : pe.count;

        if (GlobalMiscData.Instance._gameMode == GlobalMiscData.GameMode.Challenge)
        {
            // The carried count is the smaller of the mode limit and the owned count: with a limit
            // of 3, owning 5 gives 3 and owning 2 gives 2. In TeamPVE, or in a chapter type
            // outside the three cases, it stays 0.
            cnt = limit.chlg_limit > itemCount ? itemCount : limit.chlg_limit;
        }
        else if (GlobalMiscData.Instance._gameMode == GlobalMiscData.GameMode.SinglePVE)
        {
            switch (SectionManager.Instance.CurChapterType)
            {
                case ChapterType.Normal:
                    cnt = limit.pve_limit > itemCount ? itemCount : limit.pve_limit;
                    break;

                case ChapterType.Difficult:
                    cnt = limit.pve_h_limit > itemCount ? itemCount : limit.pve_h_limit;
                    break;

                case ChapterType.NightMare:
                    cnt = limit.pve_n_limit > itemCount ? itemCount : limit.pve_n_limit;
                    break;
            }
        }

        MedicalKit.Text = "X" + cnt.ToString();

        // The entry stores the skill id with the capped count, matching the label.
        EquipSkill property = new EquipSkill(0, skill.id, cnt, 0);
        skills.Add(property);

    }

    public void AddEnergy()
    {
         // Same steps as AddMekit, using goods index 0 and the Energy label.
         var code = StageManager.Instance.GetGoodsIdsById((int)_battleType);

        if (code == null)
        {
            return;
        }

        var card = DAO<PurchaseItem>.GetById(code[0]);

        if (card == null)
        {
            return;
        }

        var skill = DAO<SkillBase>.GetInfoWithCondition("SkillBase", "iItemResId", card.item1_id);

        if (skill == null)
        {
            return;
        }

        int cnt = 0;
        var limit = DAO<PropLimit>.GetById(card.item1_id);
        var pe = StorageManager.Instance.GetPropInfoWithType(PropType.Consumable, card.item1_id);
        var itemCount = pe == null ? 0 : pe.count;

        if (GlobalMiscData.Instance._gameMode == GlobalMiscData.GameMode.Challenge)
        {
            cnt = limit.chlg_limit > itemCount ? itemCount : limit.chlg_limit;
        }
        else if (GlobalMiscData.Instance._gameMode == GlobalMiscData.GameMode.SinglePVE)
        {
            switch (SectionManager.Instance.CurChapterType)
            {
                case ChapterType.Normal:
                    cnt = limit.pve_limit > itemCount ? itemCount : limit.pve_limit;
                    break;

                case ChapterType.Difficult:
                    cnt = limit.pve_h_limit > itemCount ? itemCount : limit.pve_h_limit;
                    break;

                case ChapterType.NightMare:
                    cnt = limit.pve_n_limit > itemCount ? itemCount : limit.pve_n_limit;
                    break;
            }
        }

        Energy.Text = "X" + cnt.ToString();

        EquipSkill property = new EquipSkill(0, skill.id, cnt, 0);
        skills.Add(property);
    }

    public void BuyPropers(int i)
    {
        // A purchase pop-up opens only while the owned count is below the limit; otherwise the
        // localized float026 alert is shown.
        if (CheckPropersCount(i))
        {
            BuyPop(i);
        }
        else
        {
            HudManager.Instance.PopSimpleAlertView(Ixvovik.Localization.Instance.GetText("float026"), false);
        }
    }

    private void BuyPop(int id)
    {
        // No null checks here: they rely on CheckPropersCount having just found the goods ids and
        // purchase item for the same index.
        var code = StageManager.Instance.GetGoodsIdsById((int)_battleType);

        var purchaseItem = DAO<PurchaseItem>.GetById(code[id]);

        var options = new SimplePopPage.Options();
        options.style = SimplePopPage.Style.HaveIcon;
        options.title = Localization.Instance.GetText("warn001");
        // The item's desc is a localization key whose text is formatted with count, the number of
        // units to buy.
        options.content = string.Format(Localization.Instance.GetText(purchaseItem.desc), count);
        options.tipLBtn = Localization.Instance.GetText("button001");
        // Shows the total from CheckPropersCount; for example, 3 missing units at 20 each give 60.
        options.tipRBtn = price.ToString();
        options.Icon = ResUtil.GetMoneyIconByType(purchaseItem.price_type);
        options.actionLBtn = ()=>{};
        options.actionRBtn = () =>
                {
                    // Compares the item's price field with the diamond balance. When the price is
                    // larger, the diamond pop-up opens and no request is sent.
                    if (purchaseItem.price > UserRoleManager.Instance.userRoleInfo.srvData.diamond)
                    {
                        HudManager.Instance.PopDiamondPopView();
                        return;
                    }

                    // Sends one purchase request per missing unit, so a count of 3 sends three
                    // requests. A failed request opens the buy-diamond pop-up, whose two actions
                    // go to ChargePage or show an advert.
                    for (int i = 0; i < count; i++)
                    {
                        StoreManager.Instance.ReqPurchaseGoods(code[id], false,

                            (awards) =>
                            {

                            },
                            (ec, em) =>
                            {
                                HudManager.Instance.BuyDiamondPop(
                                    () =>
                                    {
                                        PageManager.Instance.GoPage("ChargePage");
                                    },
                                    () =>
                                    {
                                        advertManager.Instance.showAdvert();
                                    });
                            }
                           );
                    }

                    // Rebuilds the shared skills list and both labels from the storage counts as
                    // they stand once the requests have been sent.
                    skills.Clear();
                    AddMekit();
                    AddEnergy();

                };

        HudManager.Instance.PopSimplePopView(options);
    }

    /// <summary>
    /// Returns true when the owned count is below the mode limit, and on the way stores count as
    /// limit minus owned and price as count times the unit price. With a pve_limit of 5 and 2
    /// owned, count is 3, price is 3 times card.price, and the result is true; with 5 owned, count
    /// is 0 and the result is false. Early returns, other chapter types and other modes leave count
    /// and price unchanged.
    /// </summary>
    private bool CheckPropersCount(int i)
    {
        var code = StageManager.Instance.GetGoodsIdsById((int)_battleType);

        if (code == null)
        {
            return false;
        }

        var card = DAO<PurchaseItem>.GetById(code[i]);

        if (card == null)
        {
            return false;
        }

        var skill = DAO<SkillBase>.GetInfoWithCondition("SkillBase", "iItemResId", card.item1_id);

        if (skill == null)
        {
            return false;
        }

        var limit = DAO<PropLimit>.GetById(card.item1_id);
        var pe = StorageManager.Instance.GetPropInfoWithType(PropType.Consumable, card.item1_id);
        var itemCount = pe == null ? 0 : pe.count;

        if (GlobalMiscData.Instance._gameMode == GlobalMiscData.GameMode.SinglePVE)
        {
            switch (SectionManager.Instance.CurChapterType)
            {
                case ChapterType.Normal:
                    count = limit.pve_limit - itemCount;
                    price = count * card.price;
                    return limit.pve_limit > itemCount;

                case ChapterType.Difficult:
                    count = limit.pve_h_limit - itemCount;
                    price = count * card.price;
                    return limit.pve_h_limit > itemCount;

                case ChapterType.NightMare:
                    count = limit.pve_n_limit - itemCount;
                    price = count * card.price;
                    return limit.pve_n_limit > itemCount;

                default:
                    return false;
            }
        }
        else if (GlobalMiscData.Instance._gameMode == GlobalMiscData.GameMode.Challenge)
        {
            count = limit.chlg_limit - itemCount;
            price = count * card.price;
            return limit.chlg_limit > itemCount;
        }

        return false;
    }

    public void BattleBtn()
    {
        // Passes the stage level that Init stores only when it is given a stage option.
        PageManager.Instance.GoPage("AssistFightPage", _stagename);
    }

    public void GoBattleBtn()
    {
        //Battle方面的数据修正
        if (GlobalMiscData.Instance._gameMode == GlobalMiscData.GameMode.Challenge)
        {
            // Challenge start sends only pid, and only for a nonzero role id; the stage branch
            // always sends id and pid.
            Dictionary<string, string> diq = new Dictionary<string, string>();
            int roleID = UserRoleManager.Instance.userRoleInfo.srvData.id;
            if (roleID != 0)
            {
                diq.Add("pid", roleID.ToString());
            }
            
            //老的方式
            if (GameRoot.netStatVersion == 1)
            {

            // Version 1 uses the older HTTP call; any other version uses the start service. Both
            // success handlers apply the same steps, except that the service handler logs the
            // reply and skips awards with fewer than two entries. Both error callbacks do nothing.
            HttpManager.Instance.SendPopError(UIURLDefs.ChallengeStart, "post", diq, (data) =>
                {

                    UIAudioManager.Instance.StopBgMusic();

                    //{"code":1,"serverTime":1454224715,"token":"<token>","level":1,"alevel":2,"grade":1,"awards":[[{"type":10000,"itemId":1058,"count":20,"growth":10,"pId":0},{"type":10000,"itemId":20002,"count":300,"grGrowth":0,"pId":0},{"type":10000,"itemId":30010,"count":10,"grGrowth":0,"pId":0},{"type":10000,"itemId":50010,"count":2,"grGrowth":0,"pId":0}]]}
                    int level = (int)data["level"];
                    int alevel = (int)data["alevel"];
                    int grade = (int)data["grade"];
                    // Battle data is cleared before the token and grade are stored; then the stage
                    // is reset, the info set and the challenge started, in that order.
                    ChallengeBattleDataManager.Instance.Clear();

                    ChallengeManager.Instance.Token = (string)data["token"];
                    ChallengeManager.Instance.Grade = grade;
                    List<List<SrvAward>> awards = new List<List<SrvAward>>();
                    var awardsList = data["awards"];
                    // awards is a list of lists. Each item is re-serialized to JSON and mapped to
                    // SrvAward, keeping the outer nesting.
                    for (int i = 0; i < awardsList.Count; i++)
                    {
                        List<SrvAward> levelAwards = new List<SrvAward>();
                        for (int j = 0; j < awardsList[i].Count; j++)
                        {
                            string json = awardsList[i][j].ToJson();
                            levelAwards.Add(LitJson.JsonMapper.ToObject<Response.SrvAward>(json));
                        }
                        awards.Add(levelAwards);
                    }

                    if (ChallengeDataManager.Instance.IsFirstEnter)
                    {
                        TalkingDataUtils.OnFirstChallengeEnter();
                    }

                    ChallengeManager.Instance.ResetStage();
                    ChallengeManager.Instance.SetInfo(level, alevel, awards, 0, 0, 0);
                    ChallengeManager.Instance.CurrentStageType = StageType.Challenge;
                    ChallengeBattleDataManager.Instance.StartChallenge();
                    // The scene name comes from the level info for the returned level.
                    string levelName = string.Format(ChallengeManager.Instance.GetLevelInfo(level).scenename); ;

               Debug.Log("levelName:" + levelName);
                    PageManager.Instance.GoScene(levelName);
                    // Marks the first challenge completed the first time a challenge start
                    // succeeds.
                    if (!ChallengeManager.Instance.IsFirstChallengeCompleted())
                    {
                        ChallengeManager.Instance.SaveFirstChallengeCompleted(true);
                    }
                },(code) =>
                {
                  
                },
            (code) =>
            {
                 
            });
            }

            //新的方式
            else
            {
                ChallengeStartService.Instance.challengeStart(diq,(LitJson.JsonData data) =>{
                    Debug.Log(data.ToJson());
                    UIAudioManager.Instance.StopBgMusic();

                    //{"code":1,"serverTime":1454224715,"token":"<token>","level":1,"alevel":2,"grade":1,"awards":[[{"type":10000,"itemId":1058,"count":20,"growth":10,"pId":0},{"type":10000,"itemId":20002,"count":300,"grGrowth":0,"pId":0},{"type":10000,"itemId":30010,"count":10,"grGrowth":0,"pId":0},{"type":10000,"itemId":50010,"count":2,"grGrowth":0,"pId":0}]]}
                    int level = (int)data["level"];
                    int alevel = (int)data["alevel"];
                    int grade = (int)data["grade"];
                    ChallengeBattleDataManager.Instance.Clear();

                    ChallengeManager.Instance.Token = (string)data["token"];
                    ChallengeManager.Instance.Grade = grade;
                    List<List<SrvAward>> awards = new List<List<SrvAward>>();
                    var awardsList = data["awards"];
                    //0为没有配置数据，不必加入
                    if (awardsList.Count > 1)
                    {
                        // With zero or one award entries, awards stays empty and SetInfo gets an
                        // empty list.
                        for (int i = 0; i < awardsList.Count; i++)
                        {
                            List<SrvAward> levelAwards = new List<SrvAward>();
                            for (int j = 0; j < awardsList[i].Count; j++)
                            {
                                string json = awardsList[i][j].ToJson();
                                levelAwards.Add(LitJson.JsonMapper.ToObject<Response.SrvAward>(json));
                            }
                             awards.Add(levelAwards);
                        }
                    }

                    if (ChallengeDataManager.Instance.IsFirstEnter)
                    {
                        TalkingDataUtils.OnFirstChallengeEnter();
                    }

                    ChallengeManager.Instance.ResetStage();
                    ChallengeManager.Instance.SetInfo(level, alevel, awards, 0, 0, 0);
                    ChallengeManager.Instance.CurrentStageType = StageType.Challenge;
                    ChallengeBattleDataManager.Instance.StartChallenge();
                    string levelName = string.Format(ChallengeManager.Instance.GetLevelInfo(level).scenename); ;

               Debug.Log("levelName:" + levelName);
                    PageManager.Instance.GoScene(levelName);
                    if (!ChallengeManager.Instance.IsFirstChallengeCompleted())
                    {
                        ChallengeManager.Instance.SaveFirstChallengeCompleted(true);
                    }
                },(code) =>
                {
                  
                },
                (code) =>
                {
                 
                });
            }
            
        }
        else
        {
            //startStage
            int stageId = SectionManager.Instance.CurLevelId;

            // Stage start always sends the current level id and the player id.
            Dictionary<string, string> diq = new Dictionary<string, string>();
            diq.Add("id", stageId + "");

            UserRoleInfo userRoleInfo = UserRoleManager.Instance.userRoleInfo;

            diq.Add("pid", userRoleInfo.srvData.id.ToString());

            if (GameRoot.netStatVersion == 1)
            {
                HttpManager.Instance.SendPopError(UIURLDefs.StageStart, "post", diq,
                       (data) =>
                       {
                           UIAudioManager.Instance.StopBgMusic();

                           // A stage id missing from the StageLevel table shows an alert with that
                           // id, and no scene loads.
                           StageLevel sl = DAO<StageLevel>.GetById(stageId);
                           if (sl != null)
                           {

                               TalkingDataUtils.pve_begin(stageId);

                               // The chapter story pop-up plays only in SinglePVE, when a new
                               // chapter is unlocked, its story has not been shown, this stage is
                               // that chapter's first level and the chapter id is below 3. The
                               // scene then loads from the page's completedAction. Every other
                               // case loads the scene at once.
                               if (StageManager.Instance.IsNewChapterUnLocked() && !StageManager.Instance.IsNewestChapterStoryStartShowed()
                                   && GlobalMiscData.Instance._gameMode == GlobalMiscData.GameMode.SinglePVE)
                               {
                                   var chapterId = StageManager.Instance.GetNewestChapterUnLocked();
                                   if (StageManager.Instance.GetFirstStageLevelIdOfChapter(chapterId) == stageId
                                       && chapterId < 3)
                                   {
                                       // ChapterStoryPopPage_0_S ~ ChapterStoryPopPage_2_S
                                       var page = (ChapterStoryPopPage)PageManager.Instance.PopPage("ChapterStoryPopPage_" + chapterId + "_S");
                                       page.completedAction = () =>
                                       {
                                           PageManager.Instance.GoScene(sl.scene_name);
                                       };
                                   }
                                   else
                                   {
                                       PageManager.Instance.GoScene(sl.scene_name);
                                   }

                               }
                               else
                               {
                                   PageManager.Instance.GoScene(sl.scene_name);
                               }

                           }
                           else
                           {
                               HudManager.Instance.PopSimpleAlertView(String.Format("db not config the sceneName of {0}", stageId), false);
                           }
                       },
                       (code) =>
                       {
                         
                       },
                   (code) =>
                   {
                    
                   });
            }
            else
            {
                //请求startStage
                StageStartService.Instance.stageStart(diq,
                       (data) =>
                       {
                           UIAudioManager.Instance.StopBgMusic();

                           // Same handling as the version 1 stage-start callback.
                           StageLevel sl = DAO<StageLevel>.GetById(stageId);
                           if (sl != null)
                           {

                               TalkingDataUtils.pve_begin(stageId);

                               if (StageManager.Instance.IsNewChapterUnLocked() && !StageManager.Instance.IsNewestChapterStoryStartShowed()
                                   && GlobalMiscData.Instance._gameMode == GlobalMiscData.GameMode.SinglePVE)
                               {
                                   var chapterId = StageManager.Instance.GetNewestChapterUnLocked();
                                   if (StageManager.Instance.GetFirstStageLevelIdOfChapter(chapterId) == stageId
                                       && chapterId < 3)
                                   {
                                       // ChapterStoryPopPage_0_S ~ ChapterStoryPopPage_2_S
                                       var page = (ChapterStoryPopPage)PageManager.Instance.PopPage("ChapterStoryPopPage_" + chapterId + "_S");
                                       page.completedAction = () =>
                                       {
                                           PageManager.Instance.GoScene(sl.scene_name);
                                       };
                                   }
                                   else
                                   {
                                       PageManager.Instance.GoScene(sl.scene_name);
                                   }

                               }
                               else
                               {
                                   PageManager.Instance.GoScene(sl.scene_name);
                               }

                           }
                           else
                           {
                               HudManager.Instance.PopSimpleAlertView(String.Format("db not config the sceneName of {0}", stageId), false);
                           }
                       },
                       (code) =>
                       {
                         
                       },
                   (code) =>
                   {
                    
                   });
            }
        }



    }

    public void TeamBtn()
    {
        PageManager.Instance.GoPage("TeamPage");
    }

    public void Ok_Return()
    {
        topback.BackBtnClicked();
    }

    public void OnFashionShow()
    {
        PageManager.Instance.GoPage("FashionShowPage");
    }
}
