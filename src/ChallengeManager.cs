/*
 * Tracks one run of a challenge mode across its stages, driven by the server's replies to the
 * challenge-end request. Each reply goes through SetInfo, which stores a battle level ID and an
 * award level ID, caches their table rows and adds up gold and award lists. When a stage is
 * cleared, CheckLevelFinish saves the player and lansquenet state and LoadNextLevel reports the
 * win. From the reply it either moves the scene index to the award level and loads it, or loads
 * the next level's scene, each after three seconds. EndChallenge kills the remaining pawns,
 * reports the run with win set to 0 and shows the final result, with gold recomputed from the
 * running totals. The static accessors and counters all go through the component held by GameRoot,
 * and a separate serializable class holds tunable values for a camera close-up.
 */
using UnityEngine;
using System;
using Ixvovik;
using System.Collections.Generic;
using Response;
using LitJson;

/// <summary>
/// Holds inspector-editable settings for a camera close-up of the kind in closeUpType;
/// [Serializable] lets Unity save and show it as a field of a component.
/// </summary>
[Serializable]
public class CloseUpNormalEvent
{
    public GameEndCloseUpType closeUpType;
    public float blendInTime = 1f;   //切到镜头的时间
    public float closeUpDuration = 5f;   //镜头拉近持续时间
    public float closeUpFov = 15f; //镜头拉近感
    public float blendOutTime = 1f; //切出镜头的时间
    public float tipSoundDelayTime = 1f; //播放提示音效的时间
    public float tipSoundDuration = 1f; //播放提示音效持续时间
    public AudioClip tipSound;
    public float backgroundSoundScale = 0.01f;
    public string tipText = string.Empty;
    public float tipTextDuiation = 1f;

    public float gameEventTimeScale = 0.5f;
    public float distanceScale = 0.3f;
    public float minCloseUpEndFov = 45f;
    public float minDistance = 3f;
    public float fovModules = 0.7f;
    public float cameraSpeed = 4f;
    public float disableDamageDelay = 1f;
    public float poseDuration = 3f;

    public bool isPlayTipSound = false;
    public bool isDisplayTipText = false;
    public bool isHideAvatar = false;
}

public class ChallengeManager : MonoBehaviour
{
    private float _skipScoreCirt = 1f;

    /// <summary>
    /// True only when the global game mode is a challenge and this object's own flag is set; the
    /// setter changes only the flag, so reading back can still give false outside challenge mode.
    /// </summary>
    public bool IsOnChallenge
    {
        get { return GlobalMiscData.Instance.isChallengeGame() && _isOnChallenge; }
        set { _isOnChallenge = value; }
    }

    #region 奖励关
    /// <summary>
    /// Returns the accumulated award lists trimmed to the number of stages counted so far, as a new
    /// outer list that shares the inner lists. Example: five lists stored and TotalStage 3 give the
    /// first three; TotalStage 0 gives an empty list.
    /// </summary>
    public List<List<SrvAward>> AllAwards          //当前关卡所有奖励
    {
        get
        {
            List<List<SrvAward>> retAwards = new List<List<SrvAward>>();
            for (int i= 0; i < _allAwards.Count; i++)
            {
                if (i == TotalStage)
                    break;
                retAwards.Add(_allAwards[i]);
            }

            return retAwards;
        }
    }

    /// <summary>
    /// Index into _levels of the scene being played: 0 for the battle level, and 1 for the award
    /// level after CurrentScenePassed; SetInfo resets it to 0.
    /// </summary>
    public static int SceneIndex
    {
        get { return Instance._sceneIndex; }
    }

    public bool LevelComplete
    {
        get { return _levelComplete; }
        set { _levelComplete = value; }
    }

    public StageType CurrentStageType
    {
        get { return _stageType; }
        set { _stageType = value; }
    }

    /// <summary>
    /// Filled from the grade field of the server reply in LoadNextLevel.
    /// </summary>
    public int Grade
    {
        get;
        set;
    }

    public string Token
    {
        get { return _token; }
        set { _token = value; }
    }

    public int PlayerCurrentHP
    {
        get { return _playerCurrentHP; }
    }

    public int PlayerCurrentSP
    {
        get { return _playerCurrentSP; }
    }

    public int TotalStage
    {
        get { return _totalStage; }
    }

    public int TotalNormalStage
    {
        get { return _totalNormallStage; }
    }

    /// <summary>
    /// Resets only the last-level index to -1, so CurrentLevelIndex becomes 0; the other counters
    /// are left for ResetStage.
    /// </summary>
    public void Init()
    {
        _lastLevelIndex = -1;
    }
    /// <summary>
    /// Clears run-wide totals and snapshots at the start of a new run; it leaves _levels and the
    /// indices alone, and the next SetInfo resets those.
    /// </summary>
    public void ResetStage()
    {
        totalChlgGold = 0;
        totalGold = 0;
        _totalStage = 0;
        _allAwards.Clear();
        _totalNormallStage = 0;
        _playerCurrentHP = 0;
        _hitPointLs.Clear();
        _lansID.Clear();
    }

    /// <summary>
    /// Loads the data of one server reply: the battle and award level IDs, their table rows, the
    /// gold amounts and the per-stage award lists. It must run before CurrentLevelID, GetLevelInfo
    /// or LoadAwardLevel, which read what it stores.
    /// </summary>
    public void SetInfo(int levelID,int awardLevelID,List<List<SrvAward>> allAwards,
        int gold,int awardGold,int chlgGold)
    {
        _levelComplete = false;

        // Each reply starts a fresh pair, so the indices go back to the battle level with no level
        // passed yet.
        _firstLevelIndex = 0;
        _lastLevelIndex = -1;
        _sceneIndex = 0;
        _levels.Clear();

        // Position matters: index 0 is the battle level and index 1 the award level, matching
        // SceneIndex and IsBattleLevel.
        _levels.Add(levelID);
        _levels.Add(awardLevelID);

        ChallengeLevel curLevelInfo = DAO<ChallengeLevel>.GetById(levelID);
        ChallengeLevel awardLevelInfo = DAO<ChallengeLevel>.GetById(awardLevelID);
        _levelInfo.Clear();
        // Dictionary.Add throws on a repeated key, so when both IDs are the same the row is added
        // only once.
        if (levelID == awardLevelID)
        {
            _levelInfo.Add(awardLevelID, awardLevelInfo);
        }
        else
        {
            _levelInfo.Add(levelID, curLevelInfo);
            _levelInfo.Add(awardLevelID, awardLevelInfo);
        }

        // Only the outer list of the last reply is cleared; its inner lists were already added by
        // reference to _allAwards, so accumulated awards keep their contents.
        if (_stageReward != null)
        {
            _stageReward.Clear();
            _stageReward = null;
        }

        // Per-reply amounts are kept for EndChallenge, while the totals add them up. Example: gold
        // 30 and awardGold 10 on each of two replies give totalGold 80.
        Gold = gold;
        AwardGold = awardGold;
        ChlgGold = chlgGold;
        totalChlgGold += chlgGold;
        totalGold += gold;
        totalGold += awardGold;
        _stageReward = allAwards;

        // Appends every stage list of this reply, so _allAwards grows across replies until
        // ResetStage.
        for (int i = 0; i < _stageReward.Count;++i )
            _allAwards.Add(_stageReward[i]);
    }

    /// <summary>
    /// The indexer throws KeyNotFoundException for an ID the last SetInfo did not cache, and for
    /// every ID after EndChallenge clears the cache.
    /// </summary>
    public ChallengeLevel GetLevelInfo(int levelID)
    {
        return _levelInfo[levelID];
    }

    /// <summary>
    /// Returns the component held by GameRoot, not necessarily this object; the static members
    /// below all read and write through it.
    /// </summary>
    public static ChallengeManager Instance
    {
        get { return GameRoot.Instance.challengeManager; }
    }

    public static int FirstLevelIndex
    {
        get { return Instance._firstLevelIndex; }
        set { Instance._firstLevelIndex = value; }
    }

    public static int LastLevelIndex
    {
        get { return Instance._lastLevelIndex; }
        set { Instance._lastLevelIndex = value; }
    }

    /// <summary>
    /// _levels holds two entries, so LastLevelIndex must be 0 or 1; after SetInfo it is -1 until
    /// CurrentLevelPassed runs, and reading this then throws.
    /// </summary>
    public static int LastLevelID
    {
        get { return Instance._levels[LastLevelIndex]; }
    }

    /// <summary>
    /// One past the last level passed: -1 gives 0, and 0 gives 1.
    /// </summary>
    public static int CurrentLevelIndex
    {
        get { return LastLevelIndex + 1; }
    }

    /// <summary>
    /// Picks the battle or the award level ID according to SceneIndex.
    /// </summary>
    public static int CurrentLevelID
    {
        get { return Instance._levels[SceneIndex]; }
    }

    /// <summary>
    /// Two table lookups: the current level's row gives lv_bunker, which is then looked up as a
    /// BunkerConfig ID. The result follows SceneIndex, so it changes after CurrentScenePassed.
    /// </summary>
    public static BunkerConfig CurrBunkerConfig()
    {
        int curLevelID = CurrentLevelID;

        // 从ChallengeLevel取 lv_bunker
        ChallengeLevel challengeLevel = DAO<ChallengeLevel>.GetById(curLevelID);
        int bunkerId = challengeLevel.lv_bunker;

        // 从BunkerConfig取
        BunkerConfig bunkerConfig = DAO<BunkerConfig>.GetById(bunkerId);

        return bunkerConfig;
    }

    public static int WeeklyMaxScore
    {
        get { return Instance._weeklyMaxScore; }
        set { Instance._weeklyMaxScore = value; }
    }

    public static int WeeklyMaxLevelIndex
    {
        get { return Instance._weeklyMaxlyLevelIndex; }
        set { Instance._weeklyMaxlyLevelIndex = value; }
    }

    public static int HistoryMaxScore
    {
        get { return Instance._histroryMaxScore; }
        set { Instance._histroryMaxScore = value; }
    }

    public static int HistoryMaxLevelIndex
    {
        get { return Instance._hitsoryMaxyLevelIndex; }
        set { Instance._hitsoryMaxyLevelIndex = value; }
    }

    public static bool IsOnSkip
    {
        get { return Instance._isOnSkip; }
        set { Instance._isOnSkip = value; }
    }
    #endregion

    /// <summary>
    /// Returns one stage's award list from the last reply only, or null when the index is negative
    /// or out of range, or when no reply has been stored.
    /// </summary>
    public List<SrvAward> GetAwardsByLevelIndex(int index)
    {
        if (index > -1 && _stageReward!=null && index < _stageReward.Count)
        {
            return _stageReward[index];
        }

        return null;
    }

    /// <summary>
    /// Counts battle stages only; ShowStageResult calls it together with CurrentLevelPassed for
    /// non-award stages.
    /// </summary>
    public static void CurrentNoramlLevelPassed()
    {
        Instance._totalNormallStage += 1;
    }

    /// <summary>
    /// Counts every cleared stage and moves the last-level index forward; _totalStage plus one is
    /// sent as the id of the next report.
    /// </summary>
    public static void CurrentLevelPassed()
    {
        Instance._totalStage += 1;
        Instance._lastLevelIndex++;
    }

    public static void CurrentScenePassed()
    {
        Instance._sceneIndex += 1;
    }

    /// <summary>
    /// Even indices are battle levels and odd ones award levels: 0 battle, 1 award, 2 battle.
    /// </summary>
    public static bool IsBattleLevel(int index)
    {
        return (index % 2 == 0);
    }

    public static bool IsBoundsLevel(int index)
    {
        return !(IsBattleLevel(index));
    }

    public bool IsFirstChallengeCompleted()
    {
        return LocalDataManager.Instance.GetIsFirstChallengeCompleted();
    }

    public void SaveFirstChallengeCompleted(bool isCompleted)
    {
        LocalDataManager.Instance.SaveFirstChallengeCompleted(isCompleted);
    }



    #region 奖励关
    private int _histroryMaxScore = 0;
    private int _hitsoryMaxyLevelIndex = 0;
    private int _historyMaxLevelIndexOfMaxScore = 0;
    private int _weeklyMaxScore = 0;
    private int _weeklyMaxlyLevelIndex = 0;
    private int _firstLevelIndex = 0;  
    /// <summary>
    /// Starts at 0, but Init and SetInfo set it to -1 before use.
    /// </summary>
    private int _lastLevelIndex = 0;

    private bool _isOnSkip = false;         //标记是否是由于奖励界面跳转到战斗界面
    private bool _isOnChallenge = false; //标记是否处于挑战模式

    private AsyncOperation _asyncOperation;
    private bool _isInLoadingAward = false;

    private string levelName = string.Empty;

    /// <summary>
    /// After SetInfo it holds two IDs: [0] the battle level and [1] the award level.
    /// </summary>
    private List<int> _levels = new List<int>();           //关卡列表
    /// <summary>
    /// Its inner lists are the same objects as the lists of the replies they came from.
    /// </summary>
    private List<List<SrvAward>> _allAwards = new List<List<SrvAward>>(); //累计奖励
    private List<List<SrvAward>> _stageReward = null;    //当前章节奖励

    private int _sceneIndex = 0;                           //当前战斗场景

    public List<EquipSkill> items = new List<EquipSkill>();

    private Dictionary<int, ChallengeLevel> _levelInfo = new Dictionary<int, ChallengeLevel>();

    private bool _levelComplete = false;
    private StageType _stageType = StageType.Challenge;
    private string _token = string.Empty;
    private int _playerCurrentHP = 0;
    private int _playerCurrentSP = 0;
    /// <summary>
    /// Parallel with _lansID: the HP at a position belongs to the lansquenet whose config ID is at
    /// the same position.
    /// </summary>
    public List<int> _hitPointLs = new List<int>();
    public List<int> _lansID = new List<int>();
    private int _totalStage = 0;                            //当前已通关总数（包括战斗和奖励）
    private int _totalNormallStage = 0;                     //当前已通关普通战斗总关卡数
    public int Gold = 0;                                    //关卡本身奖励金币
    public int AwardGold = 0;                               //关卡额外奖励金币
    public int ChlgGold = 0;                                //神秘商人金币数
    /// <summary>
    /// Sum of gold and AwardGold over every SetInfo since ResetStage.
    /// </summary>
    public int totalGold = 0;                               //累计奖励金币
    public int totalChlgGold = 0;                           //累计神秘商人金币

    /// <summary>
    /// Invoked by name three seconds after a reply whose two level IDs match. It frees unused
    /// assets, marks the stage as an award stage, resets tasks for the award level in _levels[1]
    /// and starts loading its scene.
    /// </summary>
    private void LoadAwardLevel()
    {
        UnityEngine.Resources.UnloadUnusedAssets();
        GameRoot.GC();
        CurrentStageType = StageType.Award;
        _levelComplete = false;

        int levelId = _levels[1];

        TaskManager.Instance.ResetTaskWithStageId(levelId);
        string sceneName = ChallengeManager.Instance.GetLevelInfo(levelId).scenename;
        // This local shadows the field that LoadScene reads, so this path leaves that field as it
        // was. With no arguments, Format returns the name with doubled braces collapsed, and a
        // single brace in it would throw FormatException.
        string levelName = System.String.Format(sceneName);
        // Loading starts without waiting, and the returned operation is not kept.
        Application.LoadLevelAsync(levelName);
    }

    /// <summary>
    /// Reports a won stage to the server and, from the reply, sets up and loads the next stage. It
    /// is reached from CheckLevelFinish after the player state is saved.
    /// </summary>
    private void LoadNextLevel()
    {
        _levelComplete = false;
        int killed = ChallengeBattleDataManager.Instance.TotalKillCount;
        int score = ChallengeBattleDataManager.Instance.TotalScore;

        // id is the one-based number of the stage being reported and level is the battle level ID
        // of the current pair; index, win and time are sent as fixed values.
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("token", _token);
        param.Add("level", _levels[0].ToString());
        param.Add("pid", UserRoleManager.Instance.userRoleInfo.srvData.id.ToString());
        param.Add("id", (_totalStage + 1).ToString());
        param.Add("index", "4");
        param.Add("win", "1");
        param.Add("time", "100");
        param.Add("score", score.ToString() + string.Empty);
        param.Add("kills", killed.ToString() + string.Empty);
        param.Add("hs", (ChallengeBattleDataManager.Instance.CurHeadCount).ToString());

        if (ChallengeDataManager.Instance.IsFirstEnter)
        {
            TalkingDataUtils.OnFirstChallengeExit(_levels[0]);
        }

        // netStatVersion chooses the transport: 1 sends through HttpManager and any other value
        // through ChallengeEndService; both branches handle the reply the same way apart from
        // award parsing.
        if (GameRoot.netStatVersion == 1)
        {
            HttpManager.Instance.SendInBackground(UIURLDefs.ChallengeEnd,
                        "post",
                        param,
                        (JsonData data) =>
                        {
                            UIAudioManager.Instance.StopBgMusic();
                            // LitJson's explicit int conversion throws if a field is not an
                            // integer, so each of these fields must be present as a number.
                            int level = (int)data["level"];
                            int alevel = (int)data["alevel"];
                            int gold = (int)data["gold"];
                            int agold = (int)data["agold"];
                            int chlg_gold = (int)data["chlg_gold"];
                            int grade = (int)data["grade"];
                            List<List<SrvAward>> allAwards = new List<List<SrvAward>>();
                            // awards is an array of arrays, one inner array per stage. Each
                            // element is turned back into JSON text and mapped to SrvAward, so
                            // [[a,b],[c]] gives two lists holding two awards and one award.
                            JsonData cj_awards = data["awards"];
                            if (cj_awards != null)
                            {
                                Debug.Log(cj_awards.ToJson());
                                for (int i = 0; i < cj_awards.Count; ++i)
                                {
                                    List<SrvAward> awards = new List<SrvAward>();

                                    for (int j = 0; j < cj_awards[i].Count; ++j)
                                    {
                                        string awardString = cj_awards[i][j].ToJson();
                                        awards.Add(JsonMapper.ToObject<SrvAward>(awardString));
                                    }
                                    allAwards.Add(awards);
                                }
                            }

                            // Matching IDs mean the next stage is the award level. SetInfo stores
                            // the reply, ShowStageResult counts the finished stage, and
                            // CurrentScenePassed moves SceneIndex to 1, so CurrentLevelID names
                            // the award level before LoadAwardLevel runs.
                            if (level == alevel)
                            {
                                Instance.SetInfo(level, alevel, allAwards, gold, agold, chlg_gold);
                                ChallengeManager.Instance.ShowStageResult();
                                ChallengeManager.CurrentScenePassed();
                                Instance.Grade = grade;
                                // Invoke calls by method name, so renaming LoadAwardLevel or
                                // LoadScene breaks these calls without a compile error.
                                Invoke("LoadAwardLevel", 3);
                            }
                            else
                            {
                                Instance.SetInfo(level, alevel, allAwards, gold, agold, chlg_gold);
                                // ShowStageResult reads CurrentStageType before it is changed two
                                // lines below, so it uses the type of the stage just finished.
                                ChallengeManager.Instance.ShowStageResult();
                                TaskManager.Instance.ResetTaskWithStageId(level);
                                Instance.Grade = grade;
                                Instance.CurrentStageType = (StageType)DAO<ChallengeLevel>.GetById(level).levelType;
                                // Stores the scene name in the field that LoadScene reads when it
                                // runs three seconds later.
                                levelName = System.String.Format(Instance.GetLevelInfo(level).scenename);
                                Invoke("LoadScene", 3);
                            }
                        },
                        (int failCode) =>
                        {
                            // The server error code doubles as the localization key of the
                            // message; closing the popup returns to the main UI scene.
                            HudManager.Instance.PopErrPopView(
                                failCode,
                                Localization.Instance.GetText(failCode.ToString()),
                                () =>
                                {
                                    PageManager.Instance.GoScene("UIScene", new object[] { "GameMainPage" });
                                });
                        }, 
                        (int code) =>
                        {
                            // Transport-level failures show the URL and the returned code instead
                            // of a localized text.
                            string msg = string.Format("URL: {0} returned = {1}", UIURLDefs.ChallengeEnd, code);

                            HudManager.Instance.PopErrPopView(
                                code,
                                msg,
                                () =>
                                {
                                    PageManager.Instance.GoScene("UIScene", new object[] { "GameMainPage" });
                                });
                        });
        }
        else
        {
            ChallengeEndService.Instance.challengeEnd(param, (JsonData data) =>
                        {
                            UIAudioManager.Instance.StopBgMusic();
                            int level = (int)data["level"];
                            int alevel = (int)data["alevel"];
                            int gold = (int)data["gold"];
                            int agold = (int)data["agold"];
                            int chlg_gold = (int)data["chlg_gold"];
                            int grade = (int)data["grade"];
                            List<List<SrvAward>> allAwards = new List<List<SrvAward>>();
                            JsonData cj_awards = data["awards"];
                            if (cj_awards != null)
                            {
                                Debug.Log(cj_awards.ToJson());
                                // This path first maps the awards to AwardData lists and parses
                                // only when that gives a non-empty result. A stage whose own
                                // mapping gives null stops the loop, keeping the stages parsed
                                // before it.
                                List<List<AwardData>> testData = JsonMapper.ToObject<List<List<AwardData>>>(cj_awards.ToJson());
                                if (testData != null && testData.Count > 0)
                                {
                                    for (int i = 0; i < cj_awards.Count; ++i)
                                    {
                                        List<SrvAward> awards = new List<SrvAward>();
                                        List<AwardData> testAwardData = JsonMapper.ToObject<List<AwardData>>(cj_awards[i].ToJson());
                                        if (testAwardData == null)
                                        {
                                            break;
                                        }
                                        for (int j = 0; j < cj_awards[i].Count; ++j)
                                        {
                                            string awardString = cj_awards[i][j].ToJson();
                                            awards.Add(JsonMapper.ToObject<SrvAward>(awardString));
                                        }
                                        allAwards.Add(awards);
                                    }
                                }

                            }

                            if (level == alevel)
                            {
                                Instance.SetInfo(level, alevel, allAwards, gold, agold, chlg_gold);
                                ChallengeManager.Instance.ShowStageResult();
                                ChallengeManager.CurrentScenePassed();
                                Instance.Grade = grade;
                                Invoke("LoadAwardLevel", 3);
                            }
                            else
                            {
                                Instance.SetInfo(level, alevel, allAwards, gold, agold, chlg_gold);
                                ChallengeManager.Instance.ShowStageResult();
                                TaskManager.Instance.ResetTaskWithStageId(level);
                                Instance.Grade = grade;
                                Instance.CurrentStageType = (StageType)DAO<ChallengeLevel>.GetById(level).levelType;
                                levelName = System.String.Format(Instance.GetLevelInfo(level).scenename);
                                Invoke("LoadScene", 3);
                            }
                        },
                        (int failCode) =>
                        {
                            HudManager.Instance.PopErrPopView(
                                failCode,
                                Localization.Instance.GetText(failCode.ToString()),
                                () =>
                                {
                                    PageManager.Instance.GoScene("UIScene", new object[] { "GameMainPage" });
                                });
                        },
                        (int code) =>
                        {
                            string msg = string.Format("URL: {0} returned = {1}", UIURLDefs.ChallengeEnd, code);

                            HudManager.Instance.PopErrPopView(
                                code,
                                msg,
                                () =>
                                {
                                    PageManager.Instance.GoScene("UIScene", new object[] { "GameMainPage" });
                                });
                        });
        }
    }

    /// <summary>
    /// Works only in challenge mode. An award stage opens the award result and counts one stage;
    /// any other stage counts a battle stage and a stage, then opens the battle result. So the
    /// counters change after the award screen opens but before the battle screen does.
    /// </summary>
    private void ShowStageResult()
    {
        if (GlobalMiscData.Instance.isChallengeGame())
        {
            if (ChallengeManager.Instance.CurrentStageType == StageType.Award)
            {
                PVEUIManager.Instance.ShowChallengeAwardStageResult();
                ChallengeManager.CurrentLevelPassed();
            }
            else
            {
                
                ChallengeManager.CurrentNoramlLevelPassed();
                ChallengeManager.CurrentLevelPassed();
                PVEUIManager.Instance.ShowChallengeStageResult(0);
            }
        }
    }

    /// <summary>
    /// Invoked by name; loads the scene stored in the levelName field by the reply handler.
    /// </summary>
    private void LoadScene()
    {
        PageManager.Instance.GoScene(levelName);
    }

    /// <summary>
    /// Marks the stage complete through Instance. When this object's own flag is set, it saves the
    /// player's HP and SP and each lansquenet's HP and config ID, then reports the stage.
    /// </summary>
    public void CheckLevelFinish()
    {
        ChallengeManager.Instance.LevelComplete = true;
        if (_levelComplete)
        {
            // HP is read as a float and the cast truncates toward zero, so 57.8 becomes 57.
            _playerCurrentHP = (int)ActorManager.Instance.LocalPlayer._hitPoint.Value;
            _playerCurrentSP = ActorManager.Instance.LocalPlayer.ConfigData.sp;
            _hitPointLs.Clear();
            _lansID.Clear();
            List<LansquenetAgent> _lansMngr = (ActorManager.Instance.LocalPlayer.AIAgent as AIPlayer)._lansquenetMng.GetLansquenets();
            // Null entries are skipped for both lists together, so the two lists stay the same
            // length and in step.
            for (int i = 0; i < _lansMngr.Count; i++)
            {
                if (_lansMngr[i] != null)
                {
                    _hitPointLs.Add((int)_lansMngr[i].AcOwner._hitPoint.Value);
                    _lansID.Add(_lansMngr[i].AcOwner.ConfigData.id);
                }
            }
            LoadNextLevel();
        }
    }

    /// <summary>
    /// Stops spawning, kills every living pawn and disables all lansquenets of the local player.
    /// </summary>
    public void EndGame()
    {
        TaskLevel.Instance.StopSpawnEnemy();
        List<Pawn> pawns = Pawn.AlivedPawns;

        // The loop always takes the first element, so it ends only if killSelf removes that pawn
        // from AlivedPawns; a pawn that stays in the list would keep the loop running.
        while (pawns.Count > 0)
        {
            pawns[0].killSelf();
        }

        AIPlayer aiPlayer = ActorManager.Instance.LocalPlayer.AIAgent as AIPlayer;
        aiPlayer._lansquenetMng.DisableAllLansquenet();
    }

    /// <summary>
    /// Ends the run: it clears the challenge flag and the level cache, clears the field, resumes
    /// the game, reports the run with win set to 0 and shows the final result from the reply.
    /// </summary>
    public void EndChallenge()
    {
        _isOnChallenge = false;
        // After this, GetLevelInfo throws until the next SetInfo fills the cache again.
        _levelInfo.Clear();
        EndGame();

        GameRoot.Instance.ResumeGame();

        SystemTaskManager.Instance.ClearTempInfo();

        if (ChallengeDataManager.Instance.IsFirstEnter)
        {
            // _levels[0] is read here and again below, so SetInfo must have run at least once
            // before this call.
            TalkingDataUtils.OnFirstChallengeExit(_levels[0]);
        }

        int totalScore = ChallengeBattleDataManager.Instance.TotalScore;
        int totalKill = ChallengeBattleDataManager.Instance.TotalKillCount;
        int totalHead = ChallengeBattleDataManager.Instance.TotalHeadShotCount;

        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("token", _token);
        param.Add("pid", UserRoleManager.Instance.userRoleInfo.srvData.id.ToString());
        param.Add("id", (_totalStage + 1).ToString());
        param.Add("level", _levels[0].ToString());
        // index is CurrentLevelIndex, the position reached in the current pair; props comes from
        // PVEGameManager.
        param.Add("index", (_lastLevelIndex + 1) + string.Empty);
        param.Add("win", "0");
        param.Add("time", "100");
        param.Add("score", totalScore.ToString() + string.Empty);
        param.Add("kills", totalKill.ToString() + string.Empty);
        param.Add("hs", totalHead.ToString());
        param.Add("props", PVEGameManager.Instance.GetPropsParamString());

        if (GameRoot.netStatVersion == 1)
        {
            HttpManager.Instance.SendInBackground(UIURLDefs.ChallengeEnd,
                "post",
                param,
                (JsonData data) =>
                {
                    PVELevelManager.Instance.StopBgMusic();

                    // The gold shown leaves out part of the latest stage. scale is (3 - idx) / 3,
                    // so the total drops by that share of Gold, rounded, plus all of AwardGold.
                    // Example: idx 1, Gold 30, AwardGold 10 and totalGold 100 give 100 - 20 - 10 =
                    // 70. Merchant gold likewise leaves out the latest ChlgGold.
                    int idx = _lastLevelIndex + 1;
                    float scale = (3 - idx) / 3f;
                    int newGold = totalGold - (int)Mathf.Round(scale * Gold) - AwardGold;
                    PVEUIManager.Instance.ShowChallengeResult(totalScore, newGold, totalChlgGold - ChlgGold, _stageReward);
                },
                (int failCode) =>
                {
                    HudManager.Instance.PopErrPopView(
                        failCode,
                        Localization.Instance.GetText(failCode.ToString()),
                        () =>
                        {
                            PageManager.Instance.GoScene("UIScene", new object[] { "GameMainPage" });
                        });
                },
                (int code) =>
                {
                    string msg = string.Format("URL: {0} returned = {1}", UIURLDefs.ChallengeEnd, code);

                    HudManager.Instance.PopErrPopView(
                        code,
                        msg,
                        () =>
                        {
                            PageManager.Instance.GoScene("UIScene", new object[] { "GameMainPage" });
                        });
                });
        }
        else
        {
            ChallengeEndService.Instance.challengeEnd(param,
                (JsonData data) =>
                {
                    PVELevelManager.Instance.StopBgMusic();

                    int idx = _lastLevelIndex + 1;
                    float scale = (3 - idx) / 3f;
                    int newGold = totalGold - (int)Mathf.Round(scale * Gold) - AwardGold;
                    PVEUIManager.Instance.ShowChallengeResult(totalScore, newGold, totalChlgGold - ChlgGold, _stageReward);
                }, 
                (int code) =>
                {
                    string msg = string.Format("URL: {0} returned = {1}", UIURLDefs.ChallengeEnd, code);
                    HudManager.Instance.PopErrPopView(
                        code,
                        msg,
                        () =>
                        {
                            PageManager.Instance.GoScene("UIScene", new object[] { "GameMainPage" });
                        });
                }, null);

        }

        // items is set to null, so any later code that uses it needs a new list assigned first.
        items.Clear();
        items = null;
    }
    #endregion
}
