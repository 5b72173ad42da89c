/*
 * Runs a PvP battle scene: a static pause and time-scale switch, the local player plus one client
 * actor per other entry in PvpManager._pvpCharDic, music and effect audio, an off-screen enemy
 * warning, and dispatcher event handlers. Awake sets the singleton and registers the handlers that
 * OnDestroy removes. StartLevel(int) is the entry point: it spawns the actors and loads the audio
 * agent, then clears battle data and starts music. Respawns go through PlayerReborn, either
 * directly from its event or after a 3-second wait started by OfflineReborn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using Ixvovik;

namespace Ixvovik
{
    public class LevelManager : MonoBehaviour
    {
        
        /// <summary>
        /// _timeScaleWanted holds the scale to restore on unpause, and it also receives TimeScale
        /// writes made while paused.
        /// </summary>
        static bool _pause;
        static float _timeScaleWanted = 1f;
        public static bool Pause
        {
            get {
                return _pause;
            }
            set {
                // The scale is saved only on a false-to-true change, so a second Pause = true
                // cannot save 0: at scale 1.5, pausing twice and then unpausing restores 1.5.
                if (value && _pause == false) {
                    _timeScaleWanted = Time.timeScale;
                }

                _pause = value;

                if (_pause) {
                    Time.timeScale = 0;
                }
                else {
                    Time.timeScale = _timeScaleWanted;
                }
            }
        }

        public static float TimeScale
        {
            get {
                return Time.timeScale;
            }
            // While paused the value is only stored for the unpause; otherwise fixedDeltaTime
            // scales with it, which keeps about 30 physics steps per real second, e.g. scale 0.5
            // gives 1/60.
            set {
                if (Pause)
                    _timeScaleWanted = value;
                else {

                    Time.timeScale = value;
                    Time.fixedDeltaTime = Time.timeScale * 1.0f/30.0f;
                }
            }
        }

        /// <summary>
        /// This takes effect only in the editor, where AddPlayer then reads stats from debugMode
        /// instead of the role data.
        /// </summary>
        public bool isDebug;
        public bool robotDebug; // debug off line or player
        public DebugMode debugMode;

        public GameObject _player;
        public GameObject _client;
        ActorManager _actorManager;
        public ActorManager ActorManager
        {
            get
            {
                return _actorManager;
            }
        }

        public float _groudHeight;

        public int _aiLevel = 1; // ai 难度等级

        /// <summary>
        /// Set in Awake and cleared in OnDestroy, so Instance is null before and after this
        /// component's lifetime.
        /// </summary>
        static LevelManager _instance;
        public static LevelManager Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Created in InitialLevel and null until then.
        /// </summary>
        MMEffectAgent _effectAgent;

        public GameObject _battleUI;

        public AudioClip[] _backgroundMusic;
        public AudioClip _winMusic;
        public AudioClip _failedMusic;

        AudioSource _audioSource;
        PvpGameRoutine _pvpGameRoutine;

        /// <summary>
        /// Reset by StartLevel(int) and set by OnLastEnemyDie.
        /// </summary>
        public bool LevelEnd { get; set; }

       

        /// <summary>
        /// 玩家set数据
        /// </summary>
        /// <param name="data"></param>
        void TryToUseDebugData(ActorData data)
        {
            // Outside the editor, or with isDebug off, the data is left untouched.
            if (!Application.isEditor || !isDebug)
                return;

            data.hp = debugMode.debugPlayer.hp;

            data.armor = debugMode.debugPlayer.armor;
            data.criticalPercent = debugMode.debugPlayer.critPercent;

            data.speed = debugMode.debugPlayer.speed;
            data.propStrength = debugMode.debugPlayer.propStrength;
            data.propCdFactor = debugMode.debugPlayer.propCdFactor;
            data.reloadSpeedFactor = 1;
            // PvP mode gets skills 1104 to 1106 with one use each; otherwise it gets 1001 to 1003
            // with counts from debugPlayer.
            if(PvpManager.IsPvPMode){
                data.skills.Add(new EquipSkill(0, 1104, 1, 0));
                data.skills.Add(new EquipSkill(0, 1105, 1, 0));
                data.skills.Add(new EquipSkill(0, 1106, 1, 0));
            }
            else{
                data.skills.Add(new EquipSkill(0, 1001, debugMode.debugPlayer.grenadeCount, 0));
                data.skills.Add(new EquipSkill(0, 1002, debugMode.debugPlayer.rpgCount, 0));
                data.skills.Add(new EquipSkill(0, 1003, debugMode.debugPlayer.medicalKitCount, 0));
            }
        }

        public void PlayBackGround()
        {
            // A music setting of 0 leaves the clip unset and nothing playing.
            if(LocalDataManager.Instance.GetSettingMusicState() == 0) return;
            _audioSource.loop = true;
            // Integer Random.Range excludes the upper bound, so i runs from 0 to Length - 1.
            int i = UnityEngine.Random.Range(0, _backgroundMusic.Length);
            _audioSource.clip = _backgroundMusic[i];
            _audioSource.Play();
        }

        /// <summary>
        /// 播放结算音乐
        /// </summary>
        public void PlayWinMusic()
        {
            // Looping is turned off so the result tune plays once, unlike the looping background
            // clip.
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


        void Awake()
        {
            _instance = this;
            // ActorManager.Instance is cached here and used for every spawn, registration and
            // enemy scan.
            _actorManager = ActorManager.Instance;

            _audioSource = GetComponent<AudioSource>();

            // Every handler registered here is removed in OnDestroy, so a new event needs a line
            // in both places.
            EventDispatcher.RegEvent("SpawnEnemy", AddEnemy);
            EventDispatcher.RegEvent("LevelFinish", OnLevelFinish);
            EventDispatcher.RegEvent("LastEnemyDie", OnLastEnemyDie);
            EventDispatcher.RegEvent("LockAllControll", OnLockAllControll);
            EventDispatcher.RegEvent("EndTriggerEnter", OnEndTriggerEnter);

            EventDispatcher.RegEvent("PlayerReborn", PlayerReborn);

            EventDispatcher.RegEvent("LockPvpUiControll", OnLockPvpUiControll);
            EventDispatcher.RegEvent("OfflineReborn", OfflineReborn);

            // The scene needs an object named LevelConfig that carries a PvpGameRoutine; that
            // routine supplies net IDs, spawn positions, respawns and bunkers.
            _pvpGameRoutine = GameObject.Find("LevelConfig").GetComponent<PvpGameRoutine>();
        }

        void Start() {
            EventDispatcher.SendEvent("OnEnterPvpGame");
        }
        
        void OnDestroy()
        {
            // This is sent before the handlers are removed and before _instance is cleared, so
            // listeners still see a live Instance.
            EventDispatcher.SendEvent("OnLeavePvpGame");
            
            EventDispatcher.UnRegEvent("SpawnEnemy", AddEnemy);
            EventDispatcher.UnRegEvent("LevelFinish", OnLevelFinish);
            EventDispatcher.UnRegEvent("LastEnemyDie", OnLastEnemyDie);
            EventDispatcher.UnRegEvent("LockAllControll", OnLockAllControll);
            EventDispatcher.UnRegEvent("EndTriggerEnter", OnEndTriggerEnter);
            EventDispatcher.UnRegEvent("PlayerReborn", PlayerReborn);

            EventDispatcher.UnRegEvent("LockPvpUiControll", OnLockPvpUiControll);
            EventDispatcher.UnRegEvent("OfflineReborn", OfflineReborn);

            // Destroys the PvpFirstUI object if one still exists, then tells PvpManager that the
            // battle has ended.
            if (PvpFirstUI.Instance != null)
                Destroy(PvpFirstUI.Instance.gameObject);
            
            PvpManager.OnPvpBattleEnd();
            _pvpGameRoutine = null;
            _instance = null;
        }

        /// <summary>
        /// Resets the HObjectManager dictionaries and EotManager data statically, without needing a
        /// LevelManager instance.
        /// </summary>
        public static void ClearStaticData()
        {
            HObjectManager.ClearAllDic();
            EotManager.ClearData();
        }

        /// <summary>
        /// Spawns the actors through InitialLevel, then clears battle data and starts music, and
        /// finally hides the PVE battle controls.
        /// </summary>
        public void StartLevel(int levelID)
        {
            LevelEnd = false;

            InitialLevel(0);

            StartLevel();

            PVEUIManager.Instance.HideBattleControl();
        }

        public void InitialLevel(int level_id)
        {
            // InitNetID runs before AddPlayer and AddClient, which register actors by net ID.
            _pvpGameRoutine.InitNetID();

            AddPlayer();

            AddClient();

            // 初始化音效管理器
            GameObject obj = UnityEngine.GameObject.Instantiate(Resources.Load("Prefabs/Env_audio_config")) as GameObject;
            // The effect-audio methods below use this agent, so they need InitialLevel to have run
            // first.
            _effectAgent = obj.GetComponent<MMEffectAgent>();
        }

        // 敌人不在视野内时，提示玩家左右
        private void LateUpdate() {
            // The flags record whether any living Enemy-group actor is past the left edge (screen
            // x < 0) or the right edge (x > Screen.width); the loop stops once both are set.
            bool leftSideHasEnemy = false;
            bool rightSideHasEnemy = false;
            List<ActionController> enemyactionlistleft = _actorManager.GetEnemyBysID(GROUP_ID.Enemy);
            // A null enemy list leaves both flags false, which clears any warning that is shown.
            if(enemyactionlistleft != null){
                Camera camera = PVECameraController.Instance.Core;
                Vector3 ret = Vector3.zero;
                for(int i = 0;i < enemyactionlistleft.Count; i ++){
                    if(enemyactionlistleft[i].IsAlived == false)
                        continue;
                    ret = camera.WorldToScreenPoint(enemyactionlistleft[i].transform.position);
                    if (ret.x < 0) {
                        leftSideHasEnemy = true;
                    }
                    if (ret.x > Screen.width) {
                        rightSideHasEnemy = true;
                    }
                    if (leftSideHasEnemy && rightSideHasEnemy)
                        break;
                }
            }
            // ShowEnemyWarning goes out only when a flag changes: an enemy moving from x = -20 to
            // x = 300 sends (false, false) once, not every frame.
            if (leftSideHasEnemy != _enemyLeft || rightSideHasEnemy != _enemyRight) {
                _enemyLeft = leftSideHasEnemy;
                _enemyRight = rightSideHasEnemy;
                EventDispatcher.SendEvent("ShowEnemyWarning", _enemyLeft, _enemyRight);
            }
        }

        /// <summary>
        /// These are the last flags sent with ShowEnemyWarning, compared against in each
        /// LateUpdate.
        /// </summary>
        private bool _enemyLeft = false;
        private bool _enemyRight = false;

        object[] OnLockAllControll(bool needCallBack, object[] options)
        {
            // options[0] is the lock flag; locking hides the whole battle UI and unlocking shows
            // it again.
            _battleUI.SetActive(!(bool)options[0]);

            return null;
        }

        object[] OnLockPvpUiControll(bool needCallBack, object[] options){
            return null;
        }

        void StartLevel()
        {
            // Battle data is cleared before the background music starts.
            PVEGameManager.Instance.ClearBattleData();

            PlayBackGround();
        }

        
        #region client action

        void AddPlayer()
        {
            // Builds the local player in this order: stats from debug data or role attributes, hp
            // from PvpManager.SelfData, then weapons, registration, spawn, camera and position.
            GameObject obj = GameObject.Instantiate<GameObject>(_player);

            ActorData data = new ActorData();

            if (isDebug && Application.isEditor) {
                TryToUseDebugData(data);
            }
            else if (UserRoleManager.Instance.userRoleInfo != null) {
                data.hp = UserRoleManager.Instance.userRoleInfo.roleAttr.maxHp;
                data.armor = UserRoleManager.Instance.userRoleInfo.roleAttr.defense;
                data.criticalPercent = UserRoleManager.Instance.userRoleInfo.roleAttr.critRate;
                // Factors are added to 1: a reloadSpeedFactor of 0.2 gives 1.2, and a
                // moveSpeedFactor of 0.1 gives speed 5.5.
                data.reloadSpeedFactor = 1 + UserRoleManager.Instance.userRoleInfo.roleAttr.reloadSpeedFactor;
                data.speed = 5.0f
                    * (1 + UserRoleManager.Instance.userRoleInfo.roleAttr.moveSpeedFactor);
                data.propStrength = UserRoleManager.Instance.userRoleInfo.roleAttr.propStrength;
                data.propCdFactor = UserRoleManager.Instance.userRoleInfo.roleAttr.propCdFactor;
                if (PvpManager.IsPvPMode){
                    // Each of the three consumables (3031, 3021, 3011) goes through the same
                    // steps: the owned count, or 0 if it is not in storage, capped by that prop's
                    // pvp_limit and floored at 0. Owning 7 with a limit of 3 gives 3.
                    int count = 0;
                    PropLimit skilllimit = DAO<PropLimit>.GetById(3031);
                    PropInfo skillprop = StorageManager.Instance.GetPropInfoWithType(PropType.Consumable, 3031);
                    count = skillprop == null? 0 : skillprop.count;
                    count = Mathf.Min(count, skilllimit.pvp_limit);
                    if(count < 0) count = 0;
                    data.skills.Add(new EquipSkill(0, 1104, count, 0));
                    count = 0;
                    PropLimit propfirstaidpdk = DAO<PropLimit>.GetById(3021);
                    PropInfo propfirstaid = StorageManager.Instance.GetPropInfoWithType(PropType.Consumable, 3021);
                    count = propfirstaid == null? 0 : propfirstaid.count;
                    count = Mathf.Min(count, propfirstaidpdk.pvp_limit);
                    if(count < 0) count = 0;
                    data.skills.Add(new EquipSkill(0, 1105, count, 0));
                    count = 0;
                    PropLimit propgrenadepdk = DAO<PropLimit>.GetById(3011);
                    PropInfo propgrenade = StorageManager.Instance.GetPropInfoWithType(PropType.Consumable, 3011);
                    count = propgrenade == null? 0 : propgrenade.count;
                    count = Mathf.Min(count, propgrenadepdk.pvp_limit);
                    if(count < 0) count = 0;
                    data.skills.Add(new EquipSkill(0, 1106, count, 0));

                }
                else{
                    // Outside PvP the three skills get fixed counts of 2, 1 and 2.
                    data.skills.Add(new EquipSkill(0, 1001, 2, 0));
                    data.skills.Add(new EquipSkill(0, 1002, 1, 0));
                    data.skills.Add(new EquipSkill(0, 1003, 2, 0));

                }
            }
            
            // hp always ends up as SelfData.hp, overriding whichever branch above set it.
            data.hp = PvpManager.SelfData.hp;
            if (UserRoleManager.Instance.userRoleInfo == null) {
                // With no role info, this branch configures and registers the actor only in the
                // editor. It builds weapons from the SelfData weapon ids at level 70 and 5 stars,
                // with all six widgets at that level.
                if (Application.isEditor) {
                    data.playerWeapons = new WeaponData[PvpManager.SelfData.weapons.Count];
                    for(int i = 0; i < data.playerWeapons.Length; i++){
                        WeaponSrvData wData = new WeaponSrvData();
                        wData.lv = 70;
                        wData.star=5;
                        wData.weapon_id = PvpManager.SelfData.weapons[i].id;
                        wData.widgets = new int[6]{wData.lv,wData.lv,wData.lv,wData.lv,wData.lv,wData.lv};
                        WeaponData newWeaponData = new WeaponData();
                        newWeaponData.Init(wData);
                        data.playerWeapons[i] = newWeaponData;
                    }
                    // Speed here is 6 plus 6 times moveSpeed, e.g. 0.5 gives 9, and it replaces
                    // the value set earlier.
                    data.speed = PvpManager.SelfData.moveSpeed * 6f + 6f ;
                    ActionController ac = obj.GetComponent<ActionController>();
                    ac.InitWithData(data);
                    // The actor is registered as LocalPlayer and bound to SelfNetID before Spawn;
                    // its side is set afterwards on the AI agent.
                    _actorManager.RegisterActor(ac, GROUP_ID.LocalPlayer);
                    ac.RegisterNetID(PvpManager.SelfNetID);
                    ac.Spawn();
                    ac._aiAgent.Side = PvpManager._selfSide;
                    if (PvpManager._selfSide == 0) {
                        PVECameraController.Instance.Init(0);

                    }
                    else {
                        PVECameraController.Instance.Init(180f);

                    }
                    AIPlayerBase aiagent = ac._aiAgent as AIPlayerBase;
                    // The position comes from PvpGameRoutine using the side, the sidePos stored
                    // for SelfNetID, and SelfPos; SelfNetID has to be a key of _pvpCharDic.
                    _pvpGameRoutine.SetPos(PvpManager._selfSide, PvpManager._pvpCharDic[PvpManager.SelfNetID].sidePos, PvpManager.SelfPos, 0, aiagent);
                }
            }
            else {
                UserRoleInfo userinfo = UserRoleManager.Instance.userRoleInfo;
                // Speed is the base times (1 + moveSpeed): a base of 5 and a moveSpeed of 0.2 give
                // 6.
                data.speed = UserRoleInfo.moveSpeedBaseValue + UserRoleInfo.moveSpeedBaseValue* PvpManager.SelfData.moveSpeed;
                data.crit = userinfo.roleAttr.critRate;
                // The slot count follows SelfData.weapons.Count; slot 0 takes the primary weapon,
                // and slot 1 takes the secondary only when the count is exactly 2.
                data.playerWeapons = new WeaponData[PvpManager.SelfData.weapons.Count];
                data.playerWeapons[0] = userinfo.GetPrimaryWeapon();
                if (data.playerWeapons.Length == 2) {
                    data.playerWeapons[1] = userinfo.GetSecondaryWeapon();
                }

                ActionController ac = obj.GetComponent<ActionController>();
                ac.InitWithData(data);
                _actorManager.RegisterActor(ac, GROUP_ID.LocalPlayer);
                ac.RegisterNetID(PvpManager.SelfNetID);
                ac.Spawn();
                ac._aiAgent.Side = PvpManager._selfSide;

                if (PvpManager._selfSide == 0) {
                    PVECameraController.Instance.Init(0);

                }
                else {
                    PVECameraController.Instance.Init(180f);

                }
                AIPlayerBase aiagent = ac._aiAgent as AIPlayerBase;
                _pvpGameRoutine.SetPos(PvpManager._selfSide, PvpManager._pvpCharDic[PvpManager.SelfNetID].sidePos, PvpManager.SelfPos, 0, aiagent);
            }
        }
        void AddClient()
        {
            // Spawns one client actor for each _pvpCharDic entry except the local net ID, named by
            // index in enumeration order: Soldier_PVP_Client0, Soldier_PVP_Client1, and so on.
            int index = 0;
            foreach(KeyValuePair<int, PvpManager.PvpCharInfo> pair in PvpManager._pvpCharDic){
                if (pair.Key != PvpManager.SelfNetID) {
                    GameObject obj = GameObject.Instantiate<GameObject>(_client);
                    obj.name = "Soldier_PVP_Client" + index;
                    ActorData data = new ActorData();
                        // Stats start from debugPlayer. Then hp, speed (fixed at 6) and weapons
                        // are replaced from the entry's data, while skill counts stay as
                        // debugPlayer's.
                        data.hp = debugMode.debugPlayer.hp;
                        data.armor = debugMode.debugPlayer.armor;
                        data.criticalPercent = debugMode.debugPlayer.critPercent;
                        data.speed = debugMode.debugPlayer.speed;
                        data.propStrength = debugMode.debugPlayer.propStrength;
                        data.propCdFactor = debugMode.debugPlayer.propCdFactor;
                        data.reloadSpeedFactor = 1;

                        data.skills.Add(new EquipSkill(0, 1104, debugMode.debugPlayer.grenadeCount, 0));
                        data.skills.Add(new EquipSkill(0, 1105, debugMode.debugPlayer.rpgCount, 0));
                        data.skills.Add(new EquipSkill(0, 1106, debugMode.debugPlayer.medicalKitCount, 0));
                        data.hp = pair.Value._data.hp;
                        data.speed = 6f;
                        data.playerWeapons = new WeaponData[pair.Value._data.weapons.Count];
                        for (int i = 0; i < data.playerWeapons.Length; i++)
                        {
                            WeaponSrvData wData = new WeaponSrvData();
                            // Client weapons are built at level 50 and 5 stars, with all six
                            // widgets at that level.
                            wData.lv = 50;
                            wData.star=5;
                            wData.weapon_id = pair.Value._data.weapons[i].id;
                            wData.widgets = new int[6] { wData.lv, wData.lv, wData.lv, wData.lv, wData.lv, wData.lv };
                            WeaponData newWeaponData = new WeaponData();
                            newWeaponData.Init(wData);
                            data.playerWeapons[i] = newWeaponData;
                        }
                    ActionController ac = obj.GetComponent<ActionController>();
                    ac.InitWithData(data);
                    
                    // Unlike the local player, the net ID is bound before the actor is registered,
                    // and the group is GROUP_ID.Player.
                    ac.RegisterNetID(pair.Key);
                    _actorManager.RegisterActor(ac, GROUP_ID.Player);
                    ac.Spawn();
                    ac._aiAgent.Side = pair.Value._data.side; //得到模仿玩家的side

                    // 渲染模仿玩家manager中玩家的头顶信息
                    String cname = pair.Value._data.name;
                    int clevel = pair.Value._data.pvpLevel;
                    // The level name shown is the localized text of the name that GetPvpLevelInfo
                    // returns for that pvpLevel.
                    String clevelname = Localization.Instance.GetText(
                            PvpManager.GetPvpLevelInfo(clevel).name
                            );
                    ac.SelfUIAgent.SetName(cname, clevelname);

                    // 渲染对应的模仿玩家ai等级
                    AIPlayerBase aiagent = ac._aiAgent as AIPlayerBase;

                    AIOffline aioff = obj.GetComponent<AIOffline>();
                    // The entry's botId becomes the AILevel of the object's AIOffline component.
                    aioff.AILevel = pair.Value._data.botId;

                    // Clients are placed with their own side and randomPos, not SelfPos.
                    _pvpGameRoutine.SetPos(pair.Value._data.side, PvpManager._pvpCharDic[pair.Key].sidePos, pair.Value._data.randomPos, 0, aiagent);

                    index++;
                }
            }
        }
        #endregion

        #region audio


        public void PlayComboAudio()
        {
            _effectAgent.Play("combo_kill");
        }

        public void PlayGrandAudio()
        {
            // Integer Random.Range(1, 5) gives 1 to 4, so one of grand1 to grand4 plays.
            int i = UnityEngine.Random.Range(1, 5);
            _effectAgent.Play(string.Format("grand{0}", i));
        }

        public void PlayHeadshotAudio()
        {
            // As with grand, one of headshot1 to headshot4 is picked.
            int i = UnityEngine.Random.Range(1, 5);
            _effectAgent.Play(string.Format("headshot{0}", i));
        }

        public void PlayHeartbeatAudio()
        {
            _effectAgent.Play("heartbeat");
        }

        public void StopHeartBeatAudio()
        {
            _effectAgent.Stop("heartbeat");
        }

        public void PlayWinAudio()
        {
            // Result audio goes through the AudioSource music methods, not through _effectAgent.
            PlayWinMusic();
        }

        public void PlayFailedAudio()
        {
            PlayFailedMusic();
        }

        #endregion

        #region Event Response
        object[] AddEnemy(bool needCallBack, object[] options)
        {
            return null;
        }

        object[] OnLevelFinish(bool needCallBack, object[] options)
        {
            // Background is stopped through AudioManager.Instance, not through this component's
            // _audioSource.
            AudioManager.Instance.StopBackground();
            return null;
        }
        
        object[] OnEndTriggerEnter(bool needCallBack, object[] options)
        {
                // A LocalPlayer must already be registered with the ActorManager.
                _actorManager.LocalPlayer._aiAgent.OnBattleFinish(true);

            return null;
        }

        // 击杀最后一个敌人后的慢动作展示
        object[] OnLastEnemyDie(bool needCallBack, object[] bool_options_killlive_false_killdie_true)
        {
            // options hold [0] the killed flag, [1] the dead AIBehaviorAgent and [2] the
            // ActionController player; the casts throw if the layout differs.
            bool killed = (bool)bool_options_killlive_false_killdie_true[0];
            AIBehaviorAgent deadAgent = (AIBehaviorAgent)bool_options_killlive_false_killdie_true[1];
            ActionController player = (ActionController)bool_options_killlive_false_killdie_true[2];
            // 开始慢动作
            EventDispatcher.SendEvent("SlowTime", 0.2f, 1.5f);

            // 锁定控制
            EventDispatcher.SendEvent("LockAllControll", true);

            // 相机转向倒霉蛋
            EventDispatcher.SendEvent("LookAtTarget", deadAgent.AcOwner._spine);

            // The LockAllControll event sent above reaches OnLockAllControll in this class, which
            // hides _battleUI during the slow-motion view.
            Debug.Log(string.Format("OnLastEnemyDie {0} {1} {2}", killed, deadAgent, player));
            LevelEnd = true;

            return null;
        }

        object[] PlayerReborn(bool needCallBack, object[] options){
            // The event is ignored outside PvP mode. options hold [0] the net ID, [1] the position
            // and [2] the side.
            if(PvpManager.IsPvPMode){
                int netID = (int)options[0];
                ActionController ac = HObjectManager.GetObjByNetID(netID) as ActionController;
                // Only the local player's respawn resets the camera for its side.
                if(ac._aiAgent.IsLocalPlayer){
                    if (PvpManager._selfSide == 0) {
						PVECameraController.Instance.Init(0);
                    }
                    else {
						PVECameraController.Instance.Init(180f);
                    }
                }
                // sidePos is read from _pvpCharDic for the reborn net ID, which must be a key
                // there.
                _pvpGameRoutine.SetPos((int)options[2], PvpManager._pvpCharDic[netID].sidePos, (int)options[1], 0, ac._aiAgent);
                // ReBorn runs after positioning, and OnMoveToDestination is announced after that.
                ac.ReBorn();
                EventDispatcher.SendEvent("OnMoveToDestination");
            }
            return null;
        }

        public Bunker GetRandomBunker(int side, int sidePos)
        {
            // Forwards to PvpGameRoutine for the given side and sidePos.
            return _pvpGameRoutine.GetRandomBunker(side, sidePos);
        }

        object[] OfflineReborn(bool needCallback, object[] options)
        {
            // options hold [0] the net ID and [1] the side; UpdateReborn repacks them into the
            // layout PlayerReborn reads.
            int netID = (int)options[0];
            int side = (int)options[1];
            StartCoroutine(this.UpdateReborn(netID, side));
            return null;
        }


        IEnumerator UpdateReborn(int netID, int side)
        {
            // The countdown uses scaled Time.deltaTime, so the 3 s wait is game time and stalls
            // while Pause holds timeScale at 0.
            float timeCount = 3.0f;
            while (timeCount > 0)
            {
                timeCount -= Time.deltaTime;
                yield return null;
            }
            // Integer Random.Range(0, 999) gives a position from 0 to 998.
            object[] options = new object[3];
            options[0] = netID;
            // The position goes into slot 1 and the side into slot 2, as PlayerReborn reads them.
            options[1] = UnityEngine.Random.Range(0, 999);
            options[2] = side;
            PlayerReborn(false, options);
        }
        #endregion
    }
}
