/*
 * Runs one PVE battle level. On Awake it registers itself as the single instance and spawns the
 * battle UI. Then, depending on whether role data exists and on the game mode, it instantiates the
 * bunker and "LevelConfig" prefabs for a city, challenge or test level. GameStart stamps the start
 * time and starts background music, and the Play and Stop methods drive two audio sources, one for
 * music and one for effects. EndGame freezes the fight, stamps the end time and reports the result
 * to the server; the server callbacks and the close-up sequence both call TryShowResult, which
 * shows the win or fail screen only after both have reported. OnLevelSuccess compares the level
 * and experience recorded in Awake with the current ones to build the level-up display.
 */
using UnityEngine;
using System.Collections.Generic;


//! @brief 管理一局关卡的所有功能.
//!
//!每次战斗结算后创建时也会创建此对象,结算完成后销毁.
public class PVELevelManager : MonoBehaviour
{
    public AudioClip[] _backgroundMusics;
    public AudioClip[] awardCountDownEffect;
    public AudioClip _winMusic;
    public AudioClip _failedMusic;
    public AudioClip _closeupMissionSucc;
    public AudioClip _closeupMissionFail;

    public AudioClip _challengeStageResult;
    public AudioClip _challengeScore;

    /// <summary>
    /// Boss 1
    /// </summary>
    public AudioClip _BaLuMusic;
    /// <summary>
    /// Boss 2
    /// </summary>
    public AudioClip _RainMusic;
    /// <summary>
    /// Boss 3
    /// </summary>
    public AudioClip _chaeseMusic;

    public bool isDebug = false;

    /// <summary>
    /// 是否使用外部数据-调试
    /// </summary>
    public DebugMode debugMode;

    /// <summary>
    /// Set by the first Awake and cleared only in that same object's OnDestroy, so Instance is null
    /// before any manager wakes and after the live one is destroyed.
    /// </summary>
    static PVELevelManager _instance;
    private ActionController player;
    AudioSource _audioSource;
    private AudioSource _effectAudioSource;

    //! @brief 游戏开始时间
    private float _gameStartTime = 0;

    /// <summary>
    /// Meaningful only after EndGame has stamped the end time; until then the end time is still 0
    /// and the result is zero or negative. Example: a start at 12.5 s and an end at 95 s give 82.5
    /// s, which EndGame sends as "time".
    /// </summary>
    public float GameTime
    {
        get {
            return _gameEndTime - _gameStartTime;
        }
    }

    public float GameStartTime {
        get { return _gameStartTime; }
    }

    //! @brief 游戏结束时间
    private float _gameEndTime = 0;

    // 请求出错的原因，只有从服务器那里收到请求失败的信息时才会被赋值
    private int _errorCode;

    // 请求是否成功
    private LitJson.JsonData _responseData = null;
    /// <summary>
    /// Written by the server callbacks in EndGame before they call TryShowResult, which branches on
    /// it together with _errorCode and _responseData.
    /// </summary>
    private ResponseType _responseType;

    /// <summary>
    /// Maps each current stage task ID to 1 if complete or 0 otherwise; it is rebuilt on every
    /// EndGame that reports to the server and released in OnDestroy.
    /// </summary>
    private Dictionary<string, int> _taskTempDic;

    /// <summary>
    /// Set by TryShowResult for the close-up side and the HTTP side respectively; the result screen
    /// waits until both are true.
    /// </summary>
    private bool _isCloseUpEnd, _isRequestEnd;

    /// <summary>
    /// Snapshot of the role's level and its progress toward the next level, taken in Awake before
    /// the battle so OnLevelSuccess can show how far the bar moved.
    /// </summary>
    private int _oldLevel;
    private float _oldExpPercent;

    private static System.Action _onWin;
    private static System.Action _onFailed;

    public static PVELevelManager Instance
    {
        get
        {
            return _instance;
        }
    }

    public void TryToUseDebugData(ActorData data)
    {
        debugMode.DebugMe(data);
    }

    void Awake()
    {
        // A second manager removes only this component (Destroy(this), not its GameObject) and
        // returns before loading anything, leaving the first instance in place.
        if (null == _instance)
            _instance = this;
        else
        {
            Destroy(this);
            return;
        }

        Object battleUIPVEObj = ResManager.GetInstance().Load("Prefabs/Pve/BattleUI_PVE");
        GameObject battleUIPVEGo = (GameObject)GameObject.Instantiate(battleUIPVEObj);
        battleUIPVEGo.name = "BattleUI";
        // In debug mode user data is initialised here with null, and the city stage is later
        // skipped.
        if (isDebug)
        {             
            UserDataManager.Instance.InitAllUserData(null);
        }

        UserRoleInfo userRoleInfo = UserRoleManager.Instance.userRoleInfo;
        if (userRoleInfo!=null)
        {
            _oldLevel = UserRoleManager.Instance.userRoleInfo.srvData.lv;
            int currExp = UserRoleManager.Instance.userRoleInfo.srvData.exp;
            int needExp = UserRoleInfo.GetNeedExpByLv(_oldLevel + 1);
            // Fraction of the way to the next level; for example 150 exp with 600 needed for the
            // next level gives 0.25.
            _oldExpPercent = (float)currExp / (float)needExp;

            // Non-challenge modes load the city stage unless debugging; challenge mode picks the
            // award loader or the common loader from the current stage type.
            if (GlobalMiscData.Instance._gameMode != GlobalMiscData.GameMode.Challenge)
            {
              
                if (!isDebug)
                {
                    LoadCityStage();
                }
            }
            else
            {
                StageType type = ChallengeManager.Instance.CurrentStageType;
                switch (type)
                {
                    case StageType.Award:
                        LoadChallengeAwardStage();
                        break;
                    default:
                        LoadChallengeCommonStage();
                        break;
                }
            }
            
        }
        else
        {
            // Without role data the level must already be in the scene. The first TaskLevel and
            // BunkersInitor found are used, and bunkers are set up only when both exist, the level
            // id is non-zero and SectionManager accepts that id.
            TaskLevel taskLevelTest = GameObject.FindObjectOfType<TaskLevel>();
            BunkersInitor bunkerInitor = FindObjectOfType<BunkersInitor>();
            if (taskLevelTest != null && bunkerInitor!=null && taskLevelTest._levelId != 0)
            {
                if (SectionManager.Instance.SetSubLevelId(taskLevelTest._levelId))
                {                      
                    bunkerInitor.Init(
                        SectionManager.Instance.PlayerBunkerHp,
                        SectionManager.Instance.EnemyBunkerHp,
                        SectionManager.Instance.BarrelHp,
                        SectionManager.Instance.BarrelDamage);     
                }
            }
        }

        // Both sources are added only if missing; the effect source gets spatialBlend 0 so it
        // plays as 2D sound regardless of position.
        if (null == _audioSource)
            _audioSource = gameObject.AddComponent<AudioSource>();
        if (null == _effectAudioSource)
        {
            _effectAudioSource = gameObject.AddComponent<AudioSource>();
            _effectAudioSource.spatialBlend = 0;
        }
    }

    /// <summary>
    /// Loads the prefab at "Stage/Challenge/{id}/Bunkers" and, only when it loads, parents it under
    /// the object "scene" without calling Init. It then instantiates
    /// "Stage/Challenge/{id}/LevelConfig" and names it "LevelConfig" so later lookups by that name
    /// find it.
    /// </summary>
    private void LoadChallengeAwardStage()
    {
        string bunkerResPath = "Stage/Challenge/{0}/LevelConfig";
        string levelConfigPath = "Stage/Challenge/{0}/Bunkers";
        string levelResPath = string.Format(levelConfigPath, ChallengeManager.CurrentLevelID);
        Object bunkerObj = ResManager.GetInstance().Load(levelResPath);
        if (bunkerObj != null)
        {
            GameObject go = (GameObject)GameObject.Instantiate(bunkerObj);
            go.transform.SetParent(GameObject.Find("scene").transform, false);
        }
        Object levelConfigObj = ResManager.GetInstance().Load(string.Format(bunkerResPath, ChallengeManager.CurrentLevelID));
        GameObject levelConfigGO = (GameObject)GameObject.Instantiate(levelConfigObj);
        levelConfigGO.name = "LevelConfig";
    }

    /// <summary>
    /// Unlike the award loader, this one requires the bunkers prefab and fills its BunkersInitor
    /// from the current challenge bunker config before parenting it under "scene".
    /// </summary>
    private void LoadChallengeCommonStage()
    {
        string bunkerResPath = "Stage/Challenge/{0}/LevelConfig";
        string levelConfigPath = "Stage/Challenge/{0}/Bunkers";
        Ixvovik.BunkerConfig config = ChallengeManager.CurrBunkerConfig();

        string levelResPath = string.Format(levelConfigPath, ChallengeManager.CurrentLevelID);
        Object bunkerObj = ResManager.GetInstance().Load(levelResPath);
        GameObject bunkerGO = (GameObject)GameObject.Instantiate(bunkerObj);
        BunkersInitor bunkerInitor = bunkerGO.GetComponent<BunkersInitor>();
        bunkerInitor.Init(config.iPlayerBunkerHP, config.iEnemyBunkerHP, config.iBarrelHP, config.iBarrelDemage);
        bunkerGO.transform.SetParent(GameObject.Find(string.Format("scene")).transform, false);

        Object levelConfigObj = ResManager.GetInstance().Load(string.Format(bunkerResPath, ChallengeManager.CurrentLevelID));
        GameObject levelConfigGO = (GameObject)GameObject.Instantiate(levelConfigObj);
        levelConfigGO.name = "LevelConfig";
    }

    /// <summary>
    /// Same bunker and level-config steps as the city loader, but with no tutorial suffix, no level
    /// id check, and parenting under the scene-wide "scene" object.
    /// </summary>
    private void LoadCompaignStage()
    {
        string resPath = SectionManager.Instance.BunkerPath;
        Object res = ResManager.GetInstance().Load(resPath);
        GameObject go = (GameObject)GameObject.Instantiate(res);
        BunkersInitor bunkerInitor = go.GetComponent<BunkersInitor>();
        bunkerInitor.Init(   //写死的关卡
                    SectionManager.Instance.PlayerBunkerHp,
                    SectionManager.Instance.EnemyBunkerHp,
                    SectionManager.Instance.BarrelHp,
                    SectionManager.Instance.BarrelDamage);
        go.transform.SetParent(GameObject.Find("scene").transform, false);

        //create Level Config Resource
        string resPath1 = SectionManager.Instance.LevelConfigPath;
        Object res1 = ResManager.GetInstance().Load(resPath1);
        GameObject go2 = (GameObject)GameObject.Instantiate(res1);
        go2.name = "LevelConfig";
    }

    // 加载城市战斗场景
    private void LoadCityStage()
    {
        string tutorial = string.Empty;
        int levelId = SectionManager.Instance.stageLevel.id;
        
		// This level returns before any bunkers or LevelConfig are created, so a lookup of
		// "LevelConfig" by name finds nothing created here.
		if(levelId == 1020)
		{	//访问取宝箱这关不需要创建障碍和关卡，怪物由CityPVE统一创建
			return;
		}
        
		// Tutorial variants are separate prefabs: the suffix is appended to both paths, so a
		// bunker path "P" becomes "P_Tutorial".
		if(IsNeedTutorial(levelId))
        {
            tutorial = "_Tutorial";
        }

        // 创建障碍
        string bunkerResPath = SectionManager.Instance.BunkerPath + tutorial;
        Object bunkerObj = ResManager.GetInstance().Load(bunkerResPath);
        GameObject bunkerGO = (GameObject)GameObject.Instantiate(bunkerObj);
        bunkerGO.name = "Bunkers";
        BunkersInitor bunkerInitor = bunkerGO.GetComponent<BunkersInitor>();
        bunkerInitor.Init(
                    SectionManager.Instance.PlayerBunkerHp,
                    SectionManager.Instance.EnemyBunkerHp,
                    SectionManager.Instance.BarrelHp,
                    SectionManager.Instance.BarrelDamage);
        // Parented under a child named "scene" of this manager's own transform, not through the
        // scene-wide lookup the challenge loaders use.
        bunkerGO.transform.SetParent(transform.Find("scene"), false);

        // 创建关卡
        string levelConfigResPath = SectionManager.Instance.LevelConfigPath + tutorial;
        Object levelObj = ResManager.GetInstance().Load(levelConfigResPath);
        GameObject levelGO = (GameObject)GameObject.Instantiate(levelObj);
        levelGO.name = "LevelConfig";
    }

    // 是否需要创建教程
    private bool IsNeedTutorial(int levelId)
    {
        // Only two level ids can need a tutorial: the first while GlobalMiscData.FinishTutorial is
        // false, and the second while PlayerPrefs has no key "Tutorial_Level11111". Every other id
        // returns false.
        if (levelId == 11010 && !GlobalMiscData.FinishTutorial)
        {
            return true;
        }
        else if(levelId == 11111 && !PlayerPrefs.HasKey("Tutorial_Level" + levelId))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    void OnDestroy()
    {
        // The duplicate removed in Awake also receives OnDestroy; returning here keeps it from
        // unloading the shared clips and clearing the live instance.
        if (_instance != this)
            return;

        if (null != _taskTempDic)
        {
            _taskTempDic.Clear();
            _taskTempDic = null;
        }

        // The background, win and fail clips are released with Resources.UnloadAsset when the
        // level object is destroyed.
        for (int i = 0; i < _backgroundMusics.Length; ++i) {
            Resources.UnloadAsset(_backgroundMusics[i]);
        }
        Resources.UnloadAsset(_winMusic);
        Resources.UnloadAsset(_failedMusic);

        _instance = null;
    }

    /// <summary>
    /// Call once the fight begins; the start time feeds GameTime, and music starts only if the
    /// music setting allows it.
    /// </summary>
    public void GameStart()
    {
        _gameStartTime = Time.time;

        PlayBackGround();
    }

    public void PlayBalu(float delay)
    {
        // Plays once on the music source after the given delay in seconds, replacing whatever that
        // source held, including background music.
        _audioSource.loop = false;
        _audioSource.clip = _BaLuMusic;
        _audioSource.volume = 0.85f;
        _audioSource.PlayDelayed(delay);
    }
    public void PlayRain()
    {
        _audioSource.loop = true;
        _audioSource.clip = _RainMusic;
        _audioSource.volume = 1;
        _audioSource.Play();
    }
    /// <summary>
    /// 不受删除boss影响
    /// </summary>
    public void PlayRainEffect()
    {
        // Uses the effect source, so StopBgMusic and the music-source methods leave this loop
        // running; the next effect method that stops the effect source ends it.
        _effectAudioSource.loop = true;
        _effectAudioSource.clip = _RainMusic;
        _effectAudioSource.volume = 2;
        _effectAudioSource.Play();
    }
    public void PlayChase(float delay)
    {
        _audioSource.loop = true;
        _audioSource.clip = _chaeseMusic;
        _audioSource.volume = 0.85f;
        _audioSource.PlayDelayed(delay);
    }
    public void PlayCloseUpSucc()
    {
		_audioSource.loop = false;
		_audioSource.clip = _closeupMissionSucc;
		_audioSource.Play();
	}
	
	public void PlayCloseUpFailed()
	{
		_audioSource.loop = false;
		_audioSource.clip = _closeupMissionFail;
		_audioSource.Play();
	}
	
	public void PlayEffect(int index)
	{
		// Stopping before the clip switch makes a repeated call restart from the beginning; index
		// must lie within awardCountDownEffect.
		_effectAudioSource.Stop();
        _effectAudioSource.loop = false;
        _effectAudioSource.clip = awardCountDownEffect[index];
		_effectAudioSource.Play();
	}

    public void PlayGuoguan()
    {
        _effectAudioSource.Stop();
        _effectAudioSource.loop = false;
        _effectAudioSource.clip = _challengeStageResult;
        _effectAudioSource.Play();
    }

    public void PlayScore()
    {
        _effectAudioSource.Stop();
        _effectAudioSource.loop = false;
        _effectAudioSource.clip = _challengeScore;
        _effectAudioSource.Play();
    }

    public void PlayBackGround()
    {
        // A stored music setting of 0 means no background music at all.
        if (LocalDataManager.Instance.GetSettingMusicState() == 0)
            return;

        // Challenge award stages always use the first background clip at volume 0.8. Other stages
        // pick a clip at random at volume 0.6; Random.Range with int arguments excludes the upper
        // bound, so the index runs from 0 to Length − 1.
        if (GlobalMiscData.Instance.isChallengeGame() && ChallengeManager.Instance.CurrentStageType == StageType.Award)
        {
            _audioSource.loop = true;
            _audioSource.clip = _backgroundMusics[0];
            _audioSource.volume = 0.8f;
            _audioSource.Play();
            return;
        }

        _audioSource.loop = true;
        int backIndex = Random.Range(0, _backgroundMusics.Length);
        _audioSource.clip = _backgroundMusics[backIndex];
        _audioSource.volume = 0.6f;
        _audioSource.Play();
    }

    public void PlayWinMusic()
    {
        _audioSource.loop = false;
        _audioSource.clip = _winMusic;
        _audioSource.Play();
    }

    public void PlayFailedMusic()
    {
        _audioSource.loop = false;
        _audioSource.clip = _failedMusic;
        _audioSource.Play();
    }

    public void StopBgMusic()
    {
        _audioSource.Stop();
    }

    public void TryShowResult(RequestFrom from, bool isWin)
    {
        // Both the close-up sequence and the server response must report before anything is shown;
        // whichever arrives first only sets its flag and returns. The HTTP callbacks store the
        // response type and data before they report.
        switch (from)
        {
            case RequestFrom.CloseUp:
                _isCloseUpEnd = true;
                break;
            case RequestFrom.Http:
                _isRequestEnd = true;
                break;
        }
        if (!_isCloseUpEnd || !_isRequestEnd)
            return;

        switch (_responseType)
        {
            case ResponseType.Success:
                if (isWin)
                {
					OnLevelSuccess(_responseData);
                    TalkingDataUtils.pve_complete(SectionManager.Instance.CurLevelId);
                }
                else
                {
                    // The failed task's description comes from the GameRoutine on the object named
                    // "LevelConfig", which the stage loaders create.
                    PVEUIManager.Instance.ShowFailed(GameObject.Find("LevelConfig").GetComponent<GameRoutine>().FailedTask.Description);
                    PlayFailedMusic();
                    StageManager.Instance.UpdateStageResult(SectionManager.Instance.CurLevelId, false);
                }
                break;
            case ResponseType.LogicError:
                // Logic errors show text localised by the numeric code itself, while system errors
                // show the generic "warn074" text followed by the code. Both return to the main UI
                // page when the popup is closed.
                HudManager.Instance.PopErrPopView(_errorCode,
                    Ixvovik.Localization.Instance.GetText(_errorCode.ToString()),
                    () =>
                    {
                        PageManager.Instance.GoScene("UIScene", "GameMainPage");
                    }
                    );
                break;
            case ResponseType.SystemError:
                string text = string.Format("{0} {1}",
                    Ixvovik.Localization.Instance.GetText("warn074"), _errorCode);

                HudManager.Instance.PopErrPopView(_errorCode,
                    text,                    
                    () =>
                    {
                        PageManager.Instance.GoScene("UIScene", "GameMainPage");
                    }
                    );
                break;
        }

    }

    //! @brief
    //! 关卡结束
    //!
    //! @param isWin 是否胜利
    public void EndGame(bool isWin)
    {
        // The end time is stamped first so the "time" argument below carries the final duration.
        _gameEndTime = Time.time;

        // 让自己无敌
        AIPlayer ai = (AIPlayer)Ixvovik.ActorManager.Instance.LocalPlayer._aiAgent;
        // The local player is made invulnerable, enemy spawning is stopped and every living pawn
        // is killed, so nothing changes the outcome while the result is pending.
        ai.god = true;

        // 停止定时创建怪物
        PVEGameManager.Instance.gameLevel.StopSpawnEnemy();

        // 幸存的怪物全部杀死
        for (int i = 0; i < Pawn.AlivedPawns.Count; i++)
        {
            Pawn.AlivedPawns[i].killSelf();
        }
        // The list is emptied after the loop so it holds no pawns afterwards.
        Pawn.AlivedPawns.Clear();

        // 停止背景音乐
        StopBgMusic();

        // 只有剧情关发送服务器
        if (SectionManager.Instance.CurLevelId != 0)
        {
            // Only a non-zero current level id reports to the server; with id 0 no request is
            // sent, and TryShowResult never hears from the HTTP side.
            if (_taskTempDic == null)
            {
                _taskTempDic = new Dictionary<string, int>();
            }
            else
            {
                _taskTempDic.Clear();
            }

            Conditions conditions = new Conditions();
            List<Task> tasks = TaskManager.CurrentStageTaskList;
            int taskCount = tasks.Count;
            for (int i = 0; i < taskCount; ++i)
            {
                // Each task becomes "id=param1|param2|status", with status "1" when complete.
                conditions.AddCondition(tasks[i].ID.ToString(), tasks[i].Param1.ToString(),
                    tasks[i].Param2.ToString(), tasks[i].IsComplete ? "1" : "0");

                // Add throws if two tasks share an ID, so task IDs in the current stage list must
                // be unique.
                _taskTempDic.Add(tasks[i].ID.ToString(), tasks[i].IsComplete ? 1 : 0);
            }

            Dictionary<string, string> args = new Dictionary<string, string>();
            args.Add("id", SectionManager.Instance.CurLevelId + "");
            args.Add("win", isWin ? "1" : "0");
            args.Add("time", GameTime.ToString());
            args.Add("result", conditions.ToString());
            args.Add("props", PVEGameManager.Instance.GetPropsParamString());
            args.Add("score", LevelScoreManager.TotalScore.ToString());
            args.Add("hs", LevelScoreManager.HeadShootCount.ToString());
            args.Add("mk1", LevelScoreManager.CombosCountStringForSrv);
            args.Add("kills", LevelScoreManager.killNum.ToString());
            args.Add("killgem", LevelScoreManager.GemKillStringForSrv);
            args.Add("pid", UserRoleManager.Instance.userRoleInfo.srvData.id.ToString());
            if (PVEGameManager.friendId != -1)
            {
                args.Add("fid", PVEGameManager.friendId.ToString());
            }
            // Both transports take the same arguments and callbacks. Success stores the data, the
            // two failure kinds store the code, and each then reports the HTTP side to
            // TryShowResult with the captured isWin.
            if (GameRoot.netStatVersion == 1)
            {

                Ixvovik.HttpManager.Instance.SendInBackground(UIURLDefs.StageEnd, "post", args,
                   (LitJson.JsonData data) =>
                   {
                       _responseData = data;
                       _responseType = ResponseType.Success;
                       TryShowResult(RequestFrom.Http, isWin);
                   },
                   (int failCode) =>
                   {
                       _errorCode = failCode;
                       _responseType = ResponseType.LogicError;
                       TryShowResult(RequestFrom.Http, isWin);
                   },
                   (int code) =>
                   {
                       _errorCode = code;
                       _responseType = ResponseType.SystemError;
                       TryShowResult(RequestFrom.Http, isWin);
                   }
                );
            }
            else
            {
                StageEndService.Instance.stageEnd(args,
                   (LitJson.JsonData data) =>
                   {
                       _responseData = data;
                       _responseType = ResponseType.Success;
                       TryShowResult(RequestFrom.Http, isWin);
                   },
                   (int failCode) =>
                   {
                       _errorCode = failCode;
                       _responseType = ResponseType.LogicError;
                       TryShowResult(RequestFrom.Http, isWin);
                   },
                   (int code) =>
                   {
                       _errorCode = code;
                       _responseType = ResponseType.SystemError;
                       TryShowResult(RequestFrom.Http, isWin);
                   }
                );
            }
        }
    }

    int getLevelResultAddExp(List<Ixvovik.LevelResult> results, string type)
    {
        // Returns the exp of the first result whose id equals type parsed as an integer, or 0 when
        // none matches. Parsing happens inside the loop, so a non-numeric type throws only when
        // the list is non-empty.
        foreach(Ixvovik.LevelResult r in results)
        {
            if(r.id == int.Parse(type))
            {
                return r.exp;
            }
        }
        return 0;
    }

    // 把条件参数转为json
    string getCondJson(string[] conds)
    {
        // Turns entries like "3=2|5|1" into {"3":1}: the key is the text before the first '=', and
        // the value is 1 only when the rest ends in "1". An empty array gives "{}", and an entry
        // without '=' throws when pair[1] is read.
        string json = "{";
        foreach (string cond in conds)
        {
            string[] pair = cond.Split('=');
            json += "\"" + pair[0] + "\":" + (pair[1].EndsWith("1") ? "1" : "0");
            json += ",";
        }
        json = json.TrimEnd(',');
        json += "}";
        return json;
    }

    // 拼接条件参数
    public class Conditions
    {
        /// <summary>
        /// Example: AddCondition("7","3","0","1") adds "7=3|0|1"; ToString joins the entries with
        /// commas, which becomes the "result" argument EndGame sends.
        /// </summary>
        public List<string> conditions = new List<string>();

        public void AddCondition(string cid, string p1, string p2, string status)
        {
            conditions.Add(string.Format("{0}={1}|{2}|{3}",
                cid, p1, p2, status));
        }

        public override string ToString()
        {
            return string.Join(",", conditions.ToArray());
        }
    }


    //! @brief
    //! 服务器返回的活动奖励
    public class SrvAward
    {
        public int id;
        public int count;
        public int star;
        public int level;
        public int rev;

        public SrvAward() { }
        public SrvAward(int _id, int _count, int _star, int _level, int _rev)
        {
            id = _id;
            count = _count;
            star = _star;
            level = _level;
            rev = _rev;
        }
    }

    //! @brief
    //! 服务器返回的玩家数据
    public class ResponsePlayer
    {
        public int exp;
        public int level;
        public int gold;
        public int diamond;

        public ResponsePlayer() { }
        public ResponsePlayer(int _exp, int _level, int _gold, int _diamand)
        {
            exp = _exp;
            level = _level;
            gold = _gold;
            diamond = _diamand;
        }

        /// <summary>
        /// Takes exp, level and diamond_acc from the T_Player; gold is always 0 through this
        /// constructor.
        /// </summary>
        public ResponsePlayer(T_Player player) {
            exp = player.exp;
            level = player.level;
            gold = 0;
            diamond = player.diamond_acc;
        }
    }
    
    //单机PVE接收包
    public void OnLevelSuccess(LitJson.JsonData data)
    {
        GameRoot.Instance.ResumeGame();
        // Tutorial progress analytics are sent only while the tutorial phase is below 50, and only
        // for the listed level ids.
        if ((int)GlobalMiscData.TutorialPhase < 50)
        {
            switch (SectionManager.Instance.CurLevelId)
            {
                case 11010: TalkingDataUtils.Tutorial_03(); break;
                case 11020: TalkingDataUtils.Tutorial_05(); break;
                case 11030: TalkingDataUtils.Tutorial_07(); break;
                case 11040: TalkingDataUtils.Tutorial_09(); break;
                case 11050: TalkingDataUtils.Tutorial_13(); break;
                case 11060: TalkingDataUtils.Tutorial_15(); break;
                case 11070: TalkingDataUtils.Tutorial_17(); break;
                case 11080: TalkingDataUtils.Tutorial_19(); break;
                default: break;
            }
        }

        if ((int)GlobalMiscData.TutorialPhase < 59 &&
            SectionManager.Instance.CurLevelId == 21030)
        {
            TalkingDataUtils.Tutorial_21();
        }

        LitJson.JsonData jsonEvents = data["awards"];
        // The "awards" node is serialised back to JSON and mapped onto SrvAward objects, so its
        // entries' keys must match SrvAward's public field names.
        SrvAward[] activityResults = LitJson.JsonMapper.ToObject<SrvAward[]>(jsonEvents.ToJson());
        int newLevel = UserRoleManager.Instance.userRoleInfo.srvData.lv;
        int needExp = UserRoleInfo.GetNeedExpByLv(newLevel + 1);
        int currExp = UserRoleManager.Instance.userRoleInfo.srvData.exp;
        // Levels gained plus progress into the current level; for example, old level 5 and now
        // level 6 with 100 of 400 exp gives 1.25, shown against the old fraction.
        float diffExpPercent = newLevel - _oldLevel + (float)currExp / (float)needExp;

        LevelUpData levelUpData = new LevelUpData();
        levelUpData.oldLevel = _oldLevel;
        levelUpData.oldExpPercent = _oldExpPercent;
        levelUpData.newExpPercent = diffExpPercent;
        levelUpData.isLevelUp = newLevel > _oldLevel;

        PVEUIManager.Instance.ShowWin(levelUpData, activityResults, LevelScoreManager.TotalScore);
		PlayWinMusic ();


        //成功
        StageManager.Instance.UpdateStageResult(SectionManager.Instance.CurLevelId, true);
    }

    
}
