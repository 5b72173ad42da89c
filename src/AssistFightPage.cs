/*
 * Lets the player pick an optional hired friend from a list, then start either a challenge run or
 * a stage battle with a server request. Init stores the passed stage and builds one
 * AssistFightWidget for each game friend that has a primary entry, with the highest ff first. The
 * selected friend arrives as an event and is kept in the static curWidget, which the attack
 * button, GoBattle and the server callbacks all read. GoBattle picks the endpoint by game mode and
 * by GameRoot.netStatVersion. On success, the callback stores the run data in the challenge or
 * stage managers and loads the battle scene.
 */
using LitJson;
using Ixvovik;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AssistFightPage : PageBase
{
    public GameObject content;
    private List<StageLevel> _stageLevelList;
    private StageLevel _stagename;
    /// <summary>
    /// Static, so every instance shares the selection and it outlives the page.
    /// OnLevelSelectedInNew sets it, and the battle path reads it to decide on the fid argument and
    /// on PVEGameManager.friendId.
    /// </summary>
    public static AssistFightWidget curWidget;
    bool isFireClicked;
    /// <summary>
    /// Filled from the selected widget just before a request and reported to
    /// TalkingDataUtils.HireFriend in the success callback. With no friend selected the cost is
    /// reset to 0, while the times value keeps whatever it held last.
    /// </summary>
    int _hireFriendCost;
    int _hireFirendTimes;
    /// <summary>
    /// Optional field; when it is assigned and not empty, its text is sent as the id argument of a
    /// challenge start.
    /// </summary>
    public InputField input;
    private StageSelect _stageSelected = StageSelect.Default;
    /// <summary>
    /// With a friend selected, the battle starts only if OnAssistFight passes the diamond check;
    /// with none selected, it starts straight away.
    /// </summary>
    public void OnAttackBtnClicked()
    {
        if (curWidget != null && curWidget.IsSelected)
        {
            if (OnAssistFight())
            {
                GoBattle();
            }
        }
        else
        {
            GoBattle();
        }
    }

    /// <summary>
    /// Returns the selected widget itself, not a number.
    /// </summary>
    public static AssistFightWidget firendID
    {
        get
        {
            return curWidget;
        }
    }

    #region New UI

    void GoBattle()
    {
        UIAudioManager.Instance.StopBgMusic();

        if (curWidget != null && curWidget.IsSelected)
        {
            // Stored before any request is sent, and the success callbacks assign the same
            // expression again; -1 means no friend.
            PVEGameManager.friendId = curWidget != null && curWidget.IsSelected ? curWidget.friendInfo.InfoData.id : -1;
        }

        EventDispatcher.SendEvent(TutorialMainUI.EventType.HireFriend_Fire_Clicked.ToString());

        // Challenge mode starts a run with the optional fid and id arguments; any other mode
        // starts the stage that SectionManager currently holds.
        if (GlobalMiscData.Instance._gameMode == GlobalMiscData.GameMode.Challenge)
        {
            Dictionary<string, string> arguments = new Dictionary<string, string>();
            if (curWidget != null && curWidget.IsSelected)
            {
                // The id is turned into a string by joining it with an empty string, because the
                // argument map holds only strings.
                arguments.Add("fid", curWidget.friendInfo.InfoData.id + string.Empty);
                _hireFriendCost = curWidget.gemsCount;
                _hireFirendTimes = curWidget.invitCount;
            }
            else
            {
                _hireFriendCost = 0;
            }
            if (input && input.text != string.Empty)
            {
                arguments.Add("id",input.text);
            }
            // A netStatVersion of 1 posts through HttpManager.SendPopError; any other value goes
            // through ChallengeStartService. Both branches run the same success handling.
            if (GameRoot.netStatVersion == 1)
            {
                // The success callback and both failure callbacks reset isFireClicked to false.
                HttpManager.Instance.SendPopError(UIURLDefs.ChallengeStart, "post", arguments,
                (JsonData data) =>
                {
                    isFireClicked = false;
                    UIAudioManager.Instance.StopBgMusic();
                    // Reads the run's level, alevel, grade and gold figures as ints; they are
                    // passed to SetInfo only after the awards are parsed.
                    int level = (int)data["level"];
                    int alevel = (int)data["alevel"];
                    int grade = (int)data["grade"];//等级
                    int gold = (int)data["gold"];
                    int againGold = (int)data["agold"];
                    int chlgGold = (int)data["chlg_gold"];

                    ChallengeBattleDataManager.Instance.Clear();

                    ChallengeManager.Instance.Token = (string)data["token"];
                    //首先设置等级信息，再处理奖励
                    ChallengeManager.Instance.Grade = grade;

                    // awards is a JSON array of arrays. Each inner element is turned back into
                    // JSON text and mapped to a SrvAward, so srvAwards keeps the same nesting; for
                    // example, [[a,b],[c]] gives two lists holding 2 and 1 awards.
                    List<List<Response.SrvAward>> srvAwards = new List<List<Response.SrvAward>>();
                    JsonData jdAwards = data["awards"];
                    for (int i = 0; i < jdAwards.Count; i++)
                    {
                        List<Response.SrvAward> srvAward = new List<Response.SrvAward>();
                        for (int j = 0; j < jdAwards[i].Count; j++)
                        {
                            string json = jdAwards[i][j].ToJson();
                            srvAward.Add(JsonMapper.ToObject<Response.SrvAward>(json));
                        }
                        srvAwards.Add(srvAward);
                    }
                    TalkingDataUtils.HireFriend(_hireFirendTimes, _hireFriendCost);
                    //第一次进入通天塔
                    if (ChallengeDataManager.Instance.IsFirstEnter)
                    {
                        TalkingDataUtils.OnFirstChallengeEnter();
                    }

                    // ResetStage runs before SetInfo and before the stage type is set;
                    // StartChallenge follows once the new data is in place.
                    ChallengeManager.Instance.ResetStage();

                    ChallengeManager.Instance.SetInfo(level, alevel, srvAwards, gold, againGold, chlgGold);
                    ChallengeManager.Instance.CurrentStageType = StageType.Challenge;
                    ChallengeBattleDataManager.Instance.StartChallenge();
                    // The scene name comes from the scene_id of the returned level; for example,
                    // scene_id 3 gives challenge_3.
                    string levelName = string.Format("challenge_{0}", ChallengeManager.Instance.GetLevelInfo(level).scene_id);
                    Debug.Log("levelName:" + levelName);
                    PageManager.Instance.GoScene(levelName);
                    // Assigned after the scene load is requested, using curWidget as it stands
                    // when the response arrives.
                    PVEGameManager.friendId = curWidget != null && curWidget.IsSelected ? curWidget.friendInfo.InfoData.id : -1;
                    if (!ChallengeManager.Instance.IsFirstChallengeCompleted())
                    {
                        ChallengeManager.Instance.SaveFirstChallengeCompleted(true);//通关之前缓存，通关时置成功
                    }
                }, (int code) => { isFireClicked = false; }
                , (int code) => { isFireClicked = false; });
            }
            else
            {
                // Same success and failure handling as the HttpManager branch above.
                ChallengeStartService.Instance.challengeStart(arguments, (JsonData data) =>
                {
                    isFireClicked = false;
                    UIAudioManager.Instance.StopBgMusic();
                    int level = (int)data["level"];
                    int alevel = (int)data["alevel"];
                    int grade = (int)data["grade"];//等级
                    int gold = (int)data["gold"];
                    int againGold = (int)data["agold"];
                    int chlgGold = (int)data["chlg_gold"];

                    ChallengeBattleDataManager.Instance.Clear();

                    ChallengeManager.Instance.Token = (string)data["token"];
                    //首先设置等级信息，再处理奖励
                    ChallengeManager.Instance.Grade = grade;

                    List<List<Response.SrvAward>> srvAwards = new List<List<Response.SrvAward>>();
                    JsonData jdAwards = data["awards"];
                    for (int i = 0; i < jdAwards.Count; i++)
                    {
                        List<Response.SrvAward> srvAward = new List<Response.SrvAward>();
                        for (int j = 0; j < jdAwards[i].Count; j++)
                        {
                            string json = jdAwards[i][j].ToJson();
                            srvAward.Add(JsonMapper.ToObject<Response.SrvAward>(json));
                        }
                        srvAwards.Add(srvAward);
                    }
                    TalkingDataUtils.HireFriend(_hireFirendTimes, _hireFriendCost);
                    //第一次进入通天塔
                    if (ChallengeDataManager.Instance.IsFirstEnter)
                    {
                        TalkingDataUtils.OnFirstChallengeEnter();
                    }

                    ChallengeManager.Instance.ResetStage();

                    ChallengeManager.Instance.SetInfo(level, alevel, srvAwards, gold, againGold, chlgGold);
                    ChallengeManager.Instance.CurrentStageType = StageType.Challenge;
                    ChallengeBattleDataManager.Instance.StartChallenge();
                    string levelName = string.Format("challenge_{0}", ChallengeManager.Instance.GetLevelInfo(level).scene_id);
                    Debug.Log("levelName:" + levelName);
                    PageManager.Instance.GoScene(levelName);
                    PVEGameManager.friendId = curWidget != null && curWidget.IsSelected ? curWidget.friendInfo.InfoData.id : -1;
                    if (!ChallengeManager.Instance.IsFirstChallengeCompleted())
                    {
                        ChallengeManager.Instance.SaveFirstChallengeCompleted(true);//通关之前缓存，通关时置成功
                    }
                }, (int code) => { isFireClicked = false; }
                , (int code) => { isFireClicked = false; });
            }
            
           
        }
        else
        {

            // The stage request carries the level id, the player's server id as pid, and fid when
            // a friend is selected.
            int stageId = SectionManager.Instance.CurLevelId;
            TalkingDataUtils.GoLevel(stageId);
            //发送记录战斗状态
            Dictionary<string, string> arguments = new Dictionary<string, string>();
            arguments.Add("id", stageId + string.Empty);
            UserRoleInfo _userRoleInfo = UserRoleManager.Instance.userRoleInfo;
            arguments.Add("pid", _userRoleInfo.srvData.id.ToString());

            if (curWidget != null && curWidget.IsSelected)
            {
                arguments.Add("fid", curWidget.friendInfo.InfoData.id + string.Empty);
                _hireFriendCost = curWidget.gemsCount;
                _hireFirendTimes = curWidget.invitCount;
            }
            else
            {
                _hireFriendCost = 0;
            }

            if (GameRoot.netStatVersion == 1)
            {
                HttpManager.Instance.SendPopError(UIURLDefs.StageStart, "post", arguments,
                (JsonData data) =>
                {
                    isFireClicked = false;
                    UIAudioManager.Instance.StopBgMusic();
                    //开始进入
                    StageLevel sl = DAO<StageLevel>.GetById(stageId);
                    if (sl != null)
                    {
                        TalkingDataUtils.HireFriend(_hireFirendTimes, _hireFriendCost);
                        PVEGameManager.friendId = curWidget != null && curWidget.IsSelected ? curWidget.friendInfo.InfoData.id : -1;
                        TalkingDataUtils.pve_begin(stageId);
                        
                        // The chapter story page opens only when all of these hold: SinglePVE
                        // mode, a newly unlocked chapter, its start story not yet shown, and this
                        // stage being that chapter's first level. The scene then loads from the
                        // page's completedAction; in every other case it loads at once.
                        if (StageManager.Instance.IsNewChapterUnLocked() && !StageManager.Instance.IsNewestChapterStoryStartShowed()
                    && (GlobalMiscData.Instance._gameMode == GlobalMiscData.GameMode.SinglePVE))
                        {
                            int unLockedChapterId = StageManager.Instance.GetNewestChapterUnLocked();
                            if (StageManager.Instance.GetFirstStageLevelIdOfChapter(unLockedChapterId) == stageId)
                            {
                                // The page key is built from the chapter id; for example, chapter
                                // 4 gives ChapterStoryPopPage_4_S.
                                ChapterStoryPopPage chapterstorypage = (ChapterStoryPopPage)PageManager.Instance.PopPage("ChapterStoryPopPage_" + unLockedChapterId + "_S");
                                chapterstorypage.completedAction = () =>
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
                        HudManager.Instance.PopSimpleAlertView(string.Format("db not config the sceneName of {0}", stageId), false);
                    }
                }, (int code) => { isFireClicked = false; }
                , (int code) => { isFireClicked = false; });
            }
            else
            { 
                // Same handling as the HttpManager branch above, through StageStartService.
                StageStartService.Instance.stageStart(arguments,(JsonData data)=>{
                    isFireClicked = false;
                    UIAudioManager.Instance.StopBgMusic();
                    //开始进入
                    StageLevel sl = DAO<StageLevel>.GetById(stageId);
                    if (sl != null)
                    {
                        TalkingDataUtils.HireFriend(_hireFirendTimes, _hireFriendCost);
                        PVEGameManager.friendId = curWidget != null && curWidget.IsSelected ? curWidget.friendInfo.InfoData.id : -1;
                        TalkingDataUtils.pve_begin(stageId);
                        
                        if (StageManager.Instance.IsNewChapterUnLocked() && !StageManager.Instance.IsNewestChapterStoryStartShowed()
                    && (GlobalMiscData.Instance._gameMode == GlobalMiscData.GameMode.SinglePVE))
                        {
                            int unLockedChapterId = StageManager.Instance.GetNewestChapterUnLocked();
                            if (StageManager.Instance.GetFirstStageLevelIdOfChapter(unLockedChapterId) == stageId)
                            {
                                ChapterStoryPopPage chapterstorypage = (ChapterStoryPopPage)PageManager.Instance.PopPage("ChapterStoryPopPage_" + unLockedChapterId + "_S");
                                chapterstorypage.completedAction = () =>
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
                        HudManager.Instance.PopSimpleAlertView(string.Format("db not config the sceneName of {0}", stageId), false);
                    }
                },(int code)=>{ isFireClicked = false; }
                ,(int code)=>{ isFireClicked = false; });
            }
            
        }

        // Sent right after the request is issued, without waiting for the response.
        if (GlobalMiscData.TutorialPhase == TutorialPhase.Challenge)
        {
            EventDispatcher.SendEvent(TutorialChallenge.EventType.Tutorial_ClickSelectAssistFire.ToString());
        }
    }

    #region level
    /// <summary>
    /// The selection handler stays registered for the object's whole life, from Start to OnDestroy,
    /// not just while it is enabled.
    /// </summary>
    void Start()
    {
        AttachEvent();
    }
    void OnDestroy()
    {
        DetachEvent();
    }

    private void AttachEvent()
    {
        EventDispatcher.RegEvent(UIEventKeyDef.UI_SAP_Level_Selected_Cancl, OnLevelSelectedInNew);
    }

    private void DetachEvent()
    {
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_SAP_Level_Selected_Cancl, OnLevelSelectedInNew);
    }

    public override void Init(params object[] options)
    {
        // options[0] must be a StageLevel; an empty options array throws here.
        _stagename = (StageLevel)options[0];
        RefreshData();
    }

    private void RefreshData()
    {
        // Only friends whose InfoData.primary is not null are listed.
        List<int> ids = FriendManager.Instance.GetListWithType(FriendPlatformType.gamefriend);
        List<FriendInfo> list = new List<FriendInfo>();
        for (int i = 0; i < ids.Count; i++)
        {
            FriendInfo t = FriendManager.Instance.GetFriendInfo(ids[i]);
            if (t.InfoData.primary != null)
            {
                list.Add(t);
            }
           
        }
        list.Sort(delegate (FriendInfo t1, FriendInfo t2)
        {
            // Returns a positive value when t2 has the larger ff, which sorts in descending order;
            // for example, 90, 300, 120 becomes 300, 120, 90.
            return t2.InfoData.ff - t1.InfoData.ff;
        });

        Refresh(list);
    }


    private object[] OnLevelSelectedInNew(bool hasCallback, object[] options)
    {
        // An event with no option only deselects the current widget. curWidget keeps pointing at
        // that widget, so the battle path then depends on its IsSelected.
        AssistFightWidget lpw = (options.Length > 0) ? (AssistFightWidget)options[0] : null;
        // The old widget is deselected before the new one is selected, so picking the same widget
        // again leaves it selected.
        if (curWidget != null) curWidget.Select(false);
        if (lpw != null)
        {
            curWidget = lpw;
            curWidget.Select(true);
        }
        return null;
    }
    #endregion
    public void Refresh(List<FriendInfo> list)
    {
        // The prefab is loaded once and copied for each friend. Each copy gets an _i suffix on its
        // name and is parented to content without keeping world position, so it keeps its local
        // layout.
        UnityEngine.Object operationPrefab = Resources.Load("Prefabs/UI/NewWidget/AssistantInfo");
        for (int i = 0; i < list.Count; i++)
        {
            GameObject go = Instantiate(operationPrefab) as GameObject;
            go.name += "_" + i;
            AssistFightWidget operationWidget = go.GetComponent<AssistFightWidget>();
            go.transform.SetParent(content.transform, false);
            operationWidget.Init(list[i]);
        }

        // The content height is 120 units per row; for example, 5 friends give 600. Earlier rows
        // are not removed, so every call adds more rows.
        content.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 120 * list.Count);
    }

    private bool OnAssistFight()
    {
        // A hire needs at least 50 diamonds. Below that, the diamond popup opens and the battle
        // does not start. Nothing is deducted here.
        if (UserRoleManager.Instance.userRoleInfo.srvData.diamond < 50)
        {
            HudManager.Instance.PopDiamondPopView();
            return false;
        }
        else
        {
            return true;
        }

    }
    #endregion
}
