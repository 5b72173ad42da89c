/*
 * Drives enemy spawning for a level as a per-scene singleton. While started, each frame it asks
 * the current wave to activate and spawn, and moves to the next wave once that one reports
 * finished. Waves report back through OnTaskLevelEvent: a UnitSpawn event raises a pending-bot
 * count and normally sends the spawn to GVEBotManager, while in debug mode the bot is built
 * locally at once. Spawn instantiates the prefab, derives level-scaled stats and lowers the
 * pending count. After a checked wave finishes, the death that empties the field raises
 * AllUnitDead.
 */
using UnityEngine;
using System;
using Ixvovik;

public class GVETaskLevel : MonoBehaviour {
    /// <summary>
    /// Set by the first instance to wake; any later instance destroys its own component.
    /// </summary>
    private static GVETaskLevel _instance;
    public GVESpawnWave[] _waves;

    private bool _isStart;

    private bool _pauseSpawn;

    private bool _isAllWaveFinish;

    private float _startTime;

    /// <summary>
    /// Armed by CheckFinish and consumed by OnAIDead, so AllUnitDead fires once per arming.
    /// </summary>
    private bool _checkAllDead;
    /// <summary>
    /// Index of the wave being processed; it may go past the last wave, which CheckAllWavesFinish
    /// treats as all waves done.
    /// </summary>
    private int _waveIndex;
    private int _unitIndex;
    /// <summary>
    /// Units announced by UnitSpawn but not yet built by Spawn; this is added to the alive bots to
    /// cap spawning.
    /// </summary>
    private int _botPenddingCount;

    public bool IsStart {
        get { return _isStart; }
    }

    public bool IsFinishSpawn {
        get { return _isAllWaveFinish; }
    }

    public static GVETaskLevel Instance {
        get { return _instance; }
    }

    private void Start() {
        _startTime = Time.time;
        // Waves need this back-reference before any of their methods run, since they report every
        // event to the manager.
        for(int i = 0; i < _waves.Length; i++) {
            _waves[i].Init(this);
        }
    }

    private void Awake() {
        if(_instance == null) {
            _instance = this;
            GVEBotManager.Instance.RegisterGVETaskLevel(this);
        }
        else {
            // Destroy(this) removes only this component and leaves the duplicate's GameObject in
            // place.
            GameObject.Destroy(this);
            return;
        }
    }

    public void UpdateWaveAndSpanwIndex(int waveIndex, int spawnIndex) {
        this._waveIndex = waveIndex;
        // The index is stored even when it is out of range, so the next Update finds every wave
        // done.
        if(waveIndex >= _waves.Length) {
            return;
        }
        // Resumes the wave at the given item without resetting its spawn timer.
        _waves[waveIndex].ActiveAndSetSpawnIndex(spawnIndex);
        this._unitIndex = spawnIndex;
    }

    public void StartSpawn() {
        _isStart = true;
        _checkAllDead = false;
    }

    public void StopSpawn() {
        _isStart = false;
    }

    public GameObject Spawn(int waveIndex, int spawnIndex) {
        // Decremented before the range checks, so every Spawn call balances one UnitSpawn event
        // even when it returns null.
        _botPenddingCount--;
        if(waveIndex >= _waves.Length) {
            return null;
        }
        GVESpawnWave wave = _waves[waveIndex];
        if(spawnIndex >= wave.spawnItems.Length) {
            return null;
        }
        GVESpawnItem spawnItem = wave.spawnItems[spawnIndex];
        Vector3 spawnPoiot = spawnItem._spawnPoint.transform.position;
        Int32 dbId = spawnItem._dbId;
        BotBase botBase = DAO<BotBase>.GetById(dbId);
        UnityEngine.Object prefab = null;
        // The bot record's prefab path must be non-blank, because it is appended to the Resources
        // folder path below.
        Assert.Be(!botBase.szPrefabPath.Trim().Equals(string.Empty), "id {0} enemy's prefab path is null ", dbId);
        String path = "Characters/Prefabs/Bots/" + botBase.szPrefabPath;
        prefab = Resources.Load(path);
        GameObject template = GameObject.Instantiate(prefab, spawnPoiot, Quaternion.identity) as GameObject;
        //set data
        Pawn pawn = template.GetComponent<Pawn>();
        BotProp botProp = DAO<BotProp>.GetById(botBase.iAttrType);
        ActorData data = new ActorData();
        //断线重连还有波数翻番来控制怪的等级
        int realLevel = spawnItem._incLevel + botBase.iLevel;
        // spawnItem._incLevel 断线重连导致对应频次波增加的等级 botBase.iLevel 当前出怪的基础等级
        if(realLevel == 0) { //如出怪表 等级都是0时  会变成1级怪
            realLevel = 1;
        }
        data.dbid = dbId;
        data.name = botBase.szDisplayName;
        data.level = realLevel;
        data.titleColor = botBase.szTitle;
        data.rewardScoreFactor = botBase.fRewardScoreFactor;
        // Example: base HP 100, growth 10, level 3 and health factor 1.5 give (100 + 30) × 1.5 =
        // 195, truncated to int. A result at or below zero is raised to 1. Armor and skill power
        // grow the same way but without the factor.
        data.hp = (int)((botProp.fBaseHP + botProp.fGrowHP * realLevel) * botBase.fHealthFactor);
        if(data.hp <= 0) {
            data.hp = 1;
        }
        data.armor = botProp.fBaseArmor + botProp.fGrowArmor * realLevel;
        data.skillPower = botProp.fBaseSkillDamage + botProp.fGrowSkillDamage * realLevel;
        data.speed = botBase.fMoveSpeed;
        data.tag = botBase.iTag;
        data.headIcon = botBase.szHeadIconID;
        data.spawnPoint = spawnItem._spawnPoint.transform;
        data._needBornAnim = botBase.iPlaySpawnAnim == 1;
        // Uses the same id scheme the bot manager receives in SendUnitSpawn, so both sides name
        // the unit alike.
        data.unitId = GetUnitId(waveIndex, spawnIndex);
        data.iUnitype = botBase.iUnitType;
        data.botWeaponIds = new int[] { botBase.iMainWeaponResId };

        pawn.InitWithData(data);

        AIBehaviorAgent aBehaviorAgent = template.GetComponent<AIBehaviorAgent>();
        // Only bots with an AI agent get a spawn point, the spawn point's rotation, four skill
        // slots, an AI config and AI initialization.
        if(null != aBehaviorAgent) {
            aBehaviorAgent.spawnPos = spawnItem._spawnPoint.GetComponent<SpawnPoint>();
            // 设置新出生的机器人朝向
            template.transform.rotation = spawnItem._spawnPoint.transform.rotation;
            EquipSkillForBot(data, botBase);
			AIBehaviorAgent newAiBehaviorAgent = template.GetComponent<AIBehaviorAgent>();
			newAiBehaviorAgent._botAIConfig = DAO<BotAIConfig>.GetById(botBase.iAIID);
            newAiBehaviorAgent.InitBot();
        }
        template.GetComponent<Pawn>().Spawn();
        // Unit type 10 also triggers the boss warning on the UI indicator.
        if(botBase.iUnitType == 10) {//精英
            PVEUIManager.Instance.indicator.ShowBossWarning();
        }
        return template;
    }

    public void OnAIDead(GameObject ai, int id) {
        if(GVELevelManager.Instance.IsDebug) {
            GVEBotManager.Instance.KillOneBotForDebug(id);
        }
        GVEBotManager.Instance.SendUnitDead(id);
        // This only applies after a wave with isCheckFinish has finished; clearing the flag keeps
        // later deaths from repeating the event.
        if(_checkAllDead && AliveAndPendingBotsCount() == 0) {
            OnTaskLevelEvent(GVETaskLevelEvent.AllUnitDead);
            _checkAllDead = false;
        }
    }

    public int AliveAndPendingBotsCount() {
        return _botPenddingCount + GVEBotManager.Instance.AliveBots;
    }

    public void CheckFinish() {
        _checkAllDead = true;
    }

    /// <summary>
    /// Events come from the waves. For UnitSpawn, options[0] carries the spawn index as a boxed
    /// int, and the unit id uses the current wave index.
    /// </summary>
    public void OnTaskLevelEvent(GVETaskLevelEvent evt, params object[] options) {
        if(GVELevelManager.Instance.IsDebug) {
            OnTaskLevelEventDebug(evt, options);
            return;
        }
        switch(evt) {
        case GVETaskLevelEvent.WaveStart:
            break;
        case GVETaskLevelEvent.UnitSpawn:
            // The unit stays counted as pending until Spawn runs for it.
            _botPenddingCount++;
            int spawnIndex = (int) options[0];
            int unitId = GetUnitId(_waveIndex, spawnIndex);
            GVEBotManager.Instance.SendUnitSpawn(unitId, _waveIndex, spawnIndex);
            break;
        case GVETaskLevelEvent.WaveEnd:
            break;
        case GVETaskLevelEvent.AllUnitDead:
            GVEManager.Instance.ChangeState(GVEState.CheckAllDead);
            GVEBotManager.Instance.SendUnitAllDead();
            break;
        }
    }

    public void OnTaskLevelEventDebug(GVETaskLevelEvent evt, params object[] options) {
        switch(evt) {
        case GVETaskLevelEvent.WaveStart:
            Log.D("[GVETaskLevel] [Debug] WaveStart wave = {0}", _waveIndex);
            break;
        case GVETaskLevelEvent.UnitSpawn:
            // Spawn is called right away and decrements the count, so in debug mode the pending
            // count is back to its earlier value by the end of this event.
            _botPenddingCount++;
            Log.D("[GVETaskLevel] [Debug] UnitySpawn wave = {0} index = {1}", _waveIndex, options[0]);
            int spawnIndex = (int) options[0];
            GameObject obj = Spawn(_waveIndex, spawnIndex);
            GVEBotManager.Instance.RegisterBot(GetUnitId(_waveIndex, spawnIndex), obj.GetComponent<ActionController>());
            break;
        case GVETaskLevelEvent.WaveEnd:
            Log.D("[GVETaskLevel] [Debug] WaveEnd wave = {0}", _waveIndex);
            break;
        case GVETaskLevelEvent.AllUnitDead:
            Log.D("[GVETaskLevel] [Debug] AllUnitDead wave = {0}", _waveIndex);
            break;
        }
    }

    private int GetUnitId(int waveIndex, int spawnIndex) {
        // Example: wave index 2 and spawn index 7 give 3007; ids stay distinct while a wave has
        // fewer than 1000 items.
        return (waveIndex + 1) * 1000 + spawnIndex;
    }

    private void ProcessWaveQueue() {
        GVESpawnWave wave = _waves[_waveIndex];
        // A wave that cannot activate yet spawns nothing this frame.
        if(!wave.CheckIsActive()) {
            return;
        }
        wave.UpdateSpawn();
    }

    private void CheckNeedActiveWave() {
        if(!_waves[_waveIndex].IsFinished) {
            return;
        }
        // The index moves on only after the current wave reports finished; passing the last wave
        // makes CheckAllWavesFinish true on the next frame.
        _waveIndex++;
    }

    #region unity lifecircle

    void Update() {
        if(!_isStart || _pauseSpawn) {
            return;
        }
        //spawn每波敌人
        if(!CheckAllWavesFinish()) {
            ProcessWaveQueue();
            CheckNeedActiveWave();
        }
    }

    private bool CheckAllWavesFinish() {
        if(_waveIndex >= _waves.Length) {
            _isAllWaveFinish = true;
            return _isAllWaveFinish;
        }
        // On the last wave, completion follows that wave's finished flag; earlier waves leave the
        // flag unchanged.
        if(_waveIndex == _waves.Length - 1) {
            _isAllWaveFinish = _waves[_waveIndex].IsFinished;
        }
        return _isAllWaveFinish;
    }

    #endregion

    private void EquipSkillForBot(ActorData data, BotBase bb) {
        // Fills four skill slots from the bot record's skill type and id pairs, each with the same
        // two trailing arguments.
        data.skills.Add(new EquipSkill(bb.iSkillType, bb.iSkillID, 99, 0));
        data.skills.Add(new EquipSkill(bb.iSkillType1, bb.iSkillID1, 99, 0));
        data.skills.Add(new EquipSkill(bb.iSkillType2, bb.iSkillID2, 99, 0));
        data.skills.Add(new EquipSkill(bb.iSkillType3, bb.iSkillID3, 99, 0));
    }
}
