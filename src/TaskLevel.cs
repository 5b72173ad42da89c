/*
 * Runs a level's enemy waves as a scene singleton. Each frame after StartSpawnEnemy, Update checks
 * whether all waves are done, advances only the wave at the head of a FIFO queue, and enqueues
 * AUTO and TIMER waves. EVENT and EVENT_AUTO waves are enqueued by OnEventFire when a matching
 * event ID fires. Spawn and SpawnVehicle build units from database records and prefabs. OnAIDead
 * routes each death to the owning wave and fires follow-up events, move notifications and listener
 * callbacks, while ProceedToNextStage pauses spawning during the stage transition.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Ixvovik;

public class TaskLevel : MonoBehaviour
{
	public BossMode bossMode;
	public SpawnWaveGroup[] randomSpawnWaveTemplate;
	static TaskLevel _instance;

	[Tooltip("")]
	public SpawnWaveConfig[] _waves;
	[Tooltip("")]
	public bool _forceLansquenetCrouch;
	public int _levelId;
	public static TaskLevel Instance
	{
		get
		{
			return _instance;
		}
	}

	/// <summary>
	/// This is the size of the shared Pawn.AlivedPawns collection, not a count kept by the waves.
	/// SpawnWaveConfig uses it for its alive limits.
	/// </summary>
	public int AlivedBots
	{
		get
		{
			return  Pawn.AlivedPawns.Count;
		}
	}

	//队列
	protected Queue<SpawnWaveConfig> _waveQueue;

	//是否所有波次已生成
	private bool _isAllWaveFinish = false;
	/// <summary>
	/// TIMER waves measure their waveDelay from this time, which is set in Start.
	/// </summary>
	private float _startTime;

	//是否启用检查所有波次的完成
	bool _checkAllDead = false;

	bool _isStart = false;
	public bool IsStart
	{
		get { return _isStart; }
	}

	public bool IsFinishSpawn
	{
		get { return this._isAllWaveFinish; }
	}

	protected List<LevelEventListener> _eventListeners = new List<LevelEventListener>();
	 
	/// <summary>
	/// All-dead settings are copied in by StartAllDeadCheck from the most recently finished wave,
	/// overwriting any earlier ones.
	/// </summary>
	protected int _eventIDOnAllDead = 0;
	protected bool _notifyShowResultOnAllDead = false;
	protected bool _notifyShowAwardTimeOnAllDead = false;
	protected bool _notifyPlayerMoveOnAllDead = false;
	protected float _notifyPlayerMoveOnAllDeadDelayTime = 0;
	protected bool _pauseSpawn = false;
	

	/// <summary>
	/// A second TaskLevel destroys only its own component and skips registration, so the first
	/// instance keeps receiving calls.
	/// </summary>
	void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
		}
		else
		{
			Destroy(this);
			return;
		}

        PVEGameManager.Instance.gameLevel = this;
        _waveQueue = new Queue<SpawnWaveConfig>();

	}

	// Use this for initialization
	void Start()
	{
		_startTime = Time.time;
		for ( int i = 0; i < _waves.Length; ++i )
        {
			_waves[i].Init();
		}
	}

	void OnDestroy()
    {
		if ( _instance == this )
		{
			_instance = null;
		}

		_eventListeners.Clear();
		_eventListeners = null;
	}

	/// <summary>
	/// Pre-incremented by NotifySpawnNextTutorialWave, so the first call fires event ID 1, the next
	/// fires 2, and so on.
	/// </summary>
	private int _tutorialWaveEventID;

	/// <summary>
	/// Only the head of the queue is handled, so a SQUAD wave waiting for room blocks every wave
	/// behind it. The head is dequeued only after UpdateSpawn leaves it finished.
	/// </summary>
	void ProcessWaveQueue()
	{
		if ( _waveQueue.Count == 0 )
		{
			return;
		}

		SpawnWaveConfig wave = _waveQueue.Peek();
		if ( !wave.CheckIsActive(this) )
		{
			return;
		}

		wave.UpdateSpawn(this);

		if ( !wave.IsFinished )
		{
			return;
		}

		_waveQueue.Dequeue();
	}

	/// <summary>
	/// AUTO waves are enqueued on the first frame. TIMER waves are enqueued once more than
	/// waveDelay seconds have passed since Start; with waveDelay 2, that is the first frame after 2
	/// seconds.
	/// </summary>
	void CheckNeedActiveWave()
    {
		for ( int i = 0; i < _waves.Length; ++i )
		{
			switch ( _waves[i].activeType )
			{
				case SpawnWaveActiveType.AUTO:
					if ( !_waves[i].IsQueued )
					{
						_waveQueue.Enqueue(_waves[i]);
						_waves[i].IsQueued = true;
					}
					break;
				case SpawnWaveActiveType.TIMER:
					if ( !_waves[i].IsQueued && Time.time - _startTime > _waves[i].waveDelay )
					{
						_waveQueue.Enqueue(_waves[i]);
						_waves[i].IsQueued = true;
					}
					break;
			}
		}
	}

	// Update is called once per frame
	void Update()
	{
		// Nothing is spawned or enqueued until StartSpawnEnemy runs, or while a stage transition
		// has paused spawning.
		if ( !_isStart || _pauseSpawn )
		{
			return;
		}

		if ( CheckAllWavesFinish() )
		{
			return;
		}

		ProcessWaveQueue();

		CheckNeedActiveWave();
	}

	void GameOver()
	{
		Debug.Log("Game Over!");
	}

	/// <summary>
	/// The result is latched in _isAllWaveFinish and stays set once reached. While any EVENT wave
	/// has isCheckFinish off, the method still returns false, so Update keeps processing the queue
	/// for that wave.
	/// </summary>
	bool CheckAllWavesFinish()
	{
		if ( _isAllWaveFinish )
		{
			for ( int i = 0; i < _waves.Length; ++i )
			{
				if ( _waves[i].activeType == SpawnWaveActiveType.EVENT && !_waves[i].isCheckFinish )
				{
					return false;
				}
			}

			return true;
		}

		// Not finished while anything is queued. Otherwise every AUTO, TIMER and EVENT_AUTO wave
		// must be finished, and EVENT waves only when isCheckFinish is set. A wave that never ran
		// has IsFinished false, so an unfired EVENT_AUTO wave keeps the level unfinished.
		bool allFinish = true;
		if ( _waveQueue.Count > 0 )
		{
			allFinish = false;

		}

		if ( allFinish )
		{
			for ( int i = 0; i < _waves.Length; ++i )
			{
				switch ( _waves[i].activeType )
				{
					case SpawnWaveActiveType.AUTO:
						if ( !_waves[i].IsFinished )
						{
							allFinish = false;
						}
						break;
					case SpawnWaveActiveType.EVENT:
						if ( _waves[i].isCheckFinish && !_waves[i].IsFinished )
						{
							allFinish = false;
						}
						break;
					case SpawnWaveActiveType.TIMER:
						if ( !_waves[i].IsFinished )
						{
							allFinish = false;
						}
						break;
                    case SpawnWaveActiveType.EVENT_AUTO:
                        if (!_waves[i].IsFinished)
                        {
                            allFinish = false;
                        }
                        break;
				}
			}
		}

		_isAllWaveFinish = allFinish;

		return _isAllWaveFinish;
	}

	/// <summary>
	/// Always adds four skills, one for each skill slot of the bot record, each with its weight.
	/// Spawn calls this only for bots that have an AIBehaviorAgent.
	/// </summary>
	static void EquipSkillForBot(ActorData data, BotBase bb)
	{
		EquipSkill skill1 = new EquipSkill(bb.iSkillType, bb.iSkillID, 99, 0);
		EquipSkill skill2 = new EquipSkill(bb.iSkillType1, bb.iSkillID1, 99, 0);
		EquipSkill skill3 = new EquipSkill(bb.iSkillType2, bb.iSkillID2, 99, 0);
		EquipSkill skill4 = new EquipSkill(bb.iSkillType3, bb.iSkillID3, 99, 0);

		skill1.SkillWeight = bb.iSkillWeight;
		skill2.SkillWeight = bb.iSkillWeight1;
		skill3.SkillWeight = bb.iSkillWeight2;
		skill4.SkillWeight = bb.iSkillWeight3;

		data.skills.Add(skill1);
		data.skills.Add(skill2);
		data.skills.Add(skill3);
		data.skills.Add(skill4);
	}

	static void EquipStrickForBot(ActorData data, BotBase bb)
	{
		StrickData st = new StrickData();
		st.sType = bb.iStrickType;
		st.sValue = bb.iStrickValue;
		st.sValueFactor = bb.iStrickValueFactor;
		st.sDamageFactor = bb.iStrickDamageFactor;
		st.sDuration = bb.iStrickDuration;
		data.strick = st;
		data.st = bb.iStrickValue;
	}

	/// <summary>
	/// Returns null when the bot record's prefab path is blank. Otherwise it instantiates the
	/// prefab at the spawn point, builds ActorData from the BotBase and BotProp records, registers
	/// ActionController bots as enemies, spawns the pawn and notifies listeners.
	/// </summary>
	public GameObject Spawn(SpawnItem item)
	{
		Vector3 createPos = item._spawnPoint.transform.position;
		Quaternion createRot = item._spawnPoint.transform.rotation;

		int dbId = item._dbId;
		BotBase bb = DAO<BotBase>.GetById(dbId);
		Object createdObj = null;

		if (bb.szPrefabPath.Trim().Equals(string.Empty))
		{
			Log.E("id {0} enemy's prefab path is null ", dbId);
			return null;
		}

		string path = "Characters/Prefabs/Bots/" + bb.szPrefabPath;
		createdObj = Resources.Load(path);

		GameObject go = Instantiate(createdObj, createPos, createRot) as GameObject;

		Pawn enemyAI = go.GetComponent<Pawn>();
		BotProp myBotProp = DAO<BotProp>.GetById(bb.iAttrType);

		ActorData data = new ActorData();
		// Example: wave incLevel 2 plus record level 3 gives 5. In a challenge game the record
		// level is replaced by the grade, so grade 7 gives 9. A total of 0 is raised to 1.
		int level = item._incLevel + bb.iLevel;
		if ( GlobalMiscData.Instance.isChallengeGame() )
		{
			level = level - bb.iLevel + ChallengeManager.Instance.Grade;
		}
		if ( level == 0 )
		{
			level = 1;
		}

		data.dbid = dbId;
		data.name = bb.szDisplayName;
		data.level = level;
		data.titleColor = bb.szTitle;
		data.rewardScoreFactor = bb.fRewardScoreFactor;
		data.atkLansChance = item._atkLansChance;
		// Example: base 100, growth 10 and level 5 give 150, and a health factor of 1.5 gives 225.
		// Any result of 0 or less becomes 1.
		data.hp = (int)((myBotProp.fBaseHP + myBotProp.fGrowHP * level) * bb.fHealthFactor);
		if ( data.hp <= 0 )
		{
			data.hp = 1;
		}
		data.armor = myBotProp.fBaseArmor + myBotProp.fGrowArmor * level;
		data.weaponDamage = (int)((myBotProp.fBaseDamage + myBotProp.fGrowDamage * level) * bb.fDamageFactor);
		data.skillPower = myBotProp.fBaseSkillDamage + myBotProp.fGrowSkillDamage * level;
		data.aiHitPercent = myBotProp.fHitPercent * bb.fHitRateFactor;
		data.speed = bb.fMoveSpeed;
		data.tag = bb.iTag;
		data.headIcon = bb.szHeadIconID;
		data.botWeaponIds = new int[] { bb.iMainWeaponResId };
		data.dropId = bb.iDropItemTableID;
		data.spawnPoint = item._spawnPoint.transform;
		data._needBornAnim = bb.iPlaySpawnAnim == 1; // 0 without animation 1 with
		data.damagePercent = myBotProp.fDamagePercent;
		data.energyFactor = myBotProp.fEnergyFactor;
		data.iUnitype = bb.iUnitType;
		

		EquipStrickForBot(data, bb);
		enemyAI.InitWithData(data);

		AIBehaviorAgent ai = go.GetComponent<AIBehaviorAgent>();
		if (null != ai)
		{
			ai.spawnPos = item._spawnPoint.GetComponent<SpawnPoint>();
			go.transform.rotation = item._spawnPoint.transform.rotation;
			EquipSkillForBot(data, bb);

			AIBehaviorAgent aiAgent = go.GetComponent<AIBehaviorAgent>();
			BotAIConfig conf = DAO<BotAIConfig>.GetById(bb.iAIID);
			aiAgent._botAIConfig = conf;
			aiAgent.InitBot();
		}

		if (enemyAI is ActionController)
		{
			ActorManager.Instance.RegisterActor(enemyAI as ActionController, GROUP_ID.Enemy);
		}

		go.GetComponent<Pawn>().Spawn();
		if (bb.iUnitType == 10)
		{
			PVEUIManager.Instance.indicator.ShowBossWarning();
		}

		Instance.TriggerEvent_OnUnitSpawn(go);


		return go;
	}

	/// <summary>
	/// Asserts that the vehicle record exists, then instantiates its prefab at the item's spawn
	/// point and initialises it with a fresh ActorData and the item's level.
	/// </summary>
	public static GameObject SpawnVehicle(VehicleItem vehicle)
	{
		VehicleInfo data = DAO<VehicleInfo>.GetById(vehicle.dbid);
		Assert.Be(data != null, string.Format("invalid vehicle data id : {0}", vehicle.dbid));

		string szPath = string.Format("PVE/VH/{0}", data.szPrefabPath);
		GameObject ret = Instantiate(Resources.Load(szPath), vehicle.SpawnPoint.transform.position, vehicle.SpawnPoint.transform.rotation) as GameObject;
		VehicleController vehicleController = ret.GetComponent<VehicleController>();
		ActorData actorData = new ActorData();
		vehicleController.InitWithData(actorData, data, vehicle.incLevel);
		vehicleController.Spawn();
		return ret;
	}

	/// <summary>
	/// Arms a one-shot check that OnAIDead runs on each death until AlivedBots reaches 0, after
	/// which it clears itself.
	/// </summary>
	public void StartAllDeadCheck(int eventID, bool notifyShowResult, bool notifyShowAwardTime, bool notifyPlayerMove, float notifyPlayerMoveDelayTime)
	{
		this._checkAllDead = true;
		this._eventIDOnAllDead = eventID;
		this._notifyShowResultOnAllDead = notifyShowResult;
		this._notifyShowAwardTimeOnAllDead = notifyShowAwardTime;
		this._notifyPlayerMoveOnAllDead = notifyPlayerMove;
		this._notifyPlayerMoveOnAllDeadDelayTime = notifyPlayerMoveDelayTime;
	}

	public void TalkFrameShow(SpawnWaveConfig config)
	{
		PVEUIManager.Instance.showStoryFrame(config.content, config.talktime);
	}
	/// <summary>
	/// Listeners always receive the ID, even 0. Only positive IDs go on to OnEventFire, which can
	/// enqueue waves and show talk frames.
	/// </summary>
	public void FireEvent(int eventID)
	{
		TriggerEvent_OnWaveDead(eventID);

		if ( eventID > 0 )
		{
			OnEventFire(eventID);
		}
	}

	public void StartSpawnEnemy()
	{
		this._isStart = true;
	}

	public void StopSpawnEnemy()
	{
		this._isStart = false;
	}

	protected Route nextStageEnterRoute;
    /// <summary>
    /// Spawning pauses at once. After one second the player is moved, and one second after that
    /// spawning resumes. Invoke looks methods up by name, so renaming the follow-up methods breaks
    /// this chain.
    /// </summary>
    public void ProceedToNextStage(Route enterRoute, StageType stageType = StageType.Pass)
	{
		this._pauseSpawn = true;
		this.nextStageEnterRoute = enterRoute;
		Invoke("ProceedToNextStage_Transmit", 1.0f);
	}

	public void NotifySpawnNextTutorialWave() {		
		this.FireEvent(++_tutorialWaveEventID);
	}

	/// <summary>
	/// In PvE, each lansquenet agent attacking a LansquenetPoint that has a next group is sent to
	/// that group. The local player is then stopped, placed at the route start and sent to its
	/// current bunker.
	/// </summary>
	protected void ProceedToNextStage_Transmit()
	{
		var player = ActorManager.Instance.LocalPlayer._aiAgent as AIPlayer;
		if (!PvpManager.IsPvPMode) {
			var agents = player._lansquenetMng.lansquenetList;
			for (int i = 0; i < agents.Count; i++) {
				if (agents[i]._curAtkBunker != null) {
					var attackPoint = agents[i]._curAtkBunker as LansquenetPoint;
					if (attackPoint != null && attackPoint.nextGroup != null) {
						agents[i].TransferToAttackPos(attackPoint.nextGroup);
					}
				}
			}
		}
		player.StopMove();
		ActorManager.Instance.LocalPlayer.transform.position = nextStageEnterRoute.GetStartPosition();
		Bunker bunker = player.CurrentBunker;
		
		player.FindPathToPos(bunker.gameObject.transform.position, bunker);
		
		//给玩家一些时间跑路才开始出下一波兵
		Invoke("ProceedToNextStage_Finish", 1);
	}

	protected void ProceedToNextStage_Finish()
	{
		this._pauseSpawn = false;
	}

	/// <summary>
	/// Listeners are called in the order they were added, and a listener added twice is called
	/// twice.
	/// </summary>
	public void AddEventListener(LevelEventListener listener)
	{
		this._eventListeners.Add(listener);
	}

	public void ClearEventListener()
	{
		this._eventListeners.Clear();
	}

	protected void TriggerEvent_OnUnitSpawn(GameObject spawn)
	{
		SpawnEventArgs args = new SpawnEventArgs();

		args.sender = this.gameObject;
		args.spawn = spawn;
		for ( int i = 0; i < this._eventListeners.Count; ++i )
		{
			this._eventListeners[i].OnUnitSpawn(args);
		}
	}

	protected void TriggerEvent_OnWaveDead(int eventIDOnWaveAllDead)
	{
		WaveAllDeadEventArgs args = new WaveAllDeadEventArgs();

		args.sender = this.gameObject;
		args.eventID = eventIDOnWaveAllDead;

		for ( int i = 0; i < this._eventListeners.Count; ++i )
		{
			this._eventListeners[i].OnWaveAllDead(args);
		}
	}

	public void OnPlayerEvent(AIPlayer player, PlayerEvent evtType)
	{
		for ( int i = 0; i < _waves.Length; ++i )
		{
			_waves[i].OnPlayerEvent(player, evtType);
		}
	}

	/// <summary>
	/// Finds the first wave that tracked the unit. If that wave has finished spawning and has no
	/// tracked units left, its all-dead event and move notification fire, with the player made
	/// invincible for 1.5 seconds.
	/// </summary>
	public void OnAIDead(GameObject ai)
	{
		for ( int i = 0; i < _waves.Length; ++i )
		{
			SpawnWaveConfig wave = _waves[i];
			if ( wave.OnUnitDead(ai) )
			{
				if ( wave.IsFinished && wave.GetAlivedBotsCount() <= 0 )
				{
					if ( wave.eventIDOnWaveAllDead > 0 )
					{
						FireEvent(wave.eventIDOnWaveAllDead);
					}

					if ( wave.notifyPlayerMoveOnWaveAllDead )
					{
						ActorManager.Instance.LocalPlayer.SetInvincible(true, 1.5f);
						NotifyPlayerMove();
					}

					// Both paths stop the loop, because a unit belongs only to the wave that
					// removed it.
					break;
				}
				break;
			}
		}

		// The level-wide all-dead reaction runs once the shared alive count reaches 0, then
		// disarms until the next StartAllDeadCheck.
		if ( _checkAllDead && AlivedBots == 0 )
		{
			if ( _eventIDOnAllDead > 0 )
			{
				FireEvent(_eventIDOnAllDead);
			}

			if ( _notifyPlayerMoveOnAllDead )
			{
				ActorManager.Instance.LocalPlayer.SetInvincible(true, 1.5f);
				NotifyPlayerMove();
			}

			_checkAllDead = false;
		}


		UnitDeadEventArgs args = new UnitDeadEventArgs();

		args.sender = this.gameObject;
		args.dead = ai;

		for ( int i = 0; i < this._eventListeners.Count; ++i )
		{
			this._eventListeners[i].OnUnitDead(args);
		}
	}

	/// <summary>
	/// Acts only in challenge games: an Award stage shows the award result, while any other stage
	/// is marked passed before its result is shown.
	/// </summary>
	private void ShowStageResult()
	{
		if ( GlobalMiscData.Instance.isChallengeGame() )
		{
			if ( ChallengeManager.Instance.CurrentStageType == StageType.Award )
			{
				PVEUIManager.Instance.ShowChallengeAwardStageResult();
			}
			else
			{
				ChallengeManager.CurrentLevelPassed();
				PVEUIManager.Instance.ShowChallengeStageResult(ChallengeManager.LastLevelIndex);
			}
		}
	}

	private void NotifyPlayerMove()
	{
		(ActorManager.Instance.LocalPlayer._aiAgent as AIPlayer).OnNotifyMove();
	}

	/// <summary>
	/// The random group is chosen before any spawning starts, so UpdateSpawn uses the swapped
	/// items. Move notifications are delayed through Invoke by method name.
	/// </summary>
	public void OnWaveSpawnStart( SpawnWaveConfig wave )
	{
		wave.RandomSpawnGroupItem(this, randomSpawnWaveTemplate);
		if ( wave.eventIDOnWaveStart > 0 )
		{
			FireEvent(wave.eventIDOnWaveStart);
		}

		if ( wave.notifyPlayerMoveOnWaveStart )
		{
			Invoke("NotifyPlayerMove", wave.notifyPlayerMoveOnWaveStartDeleyTime);
		}
	}

	public void OnWaveSpawnEnd( SpawnWaveConfig wave )
	{
		if ( wave.eventIDOnWaveFinish > 0 )
		{
			FireEvent(wave.eventIDOnWaveFinish);
		}

		if ( wave.notifyPlayerMoveOnWaveFinish )
		{
			Invoke("NotifyPlayerMove", wave.notifyPlayerMoveOnWaveFinishDeleyTime);
		}
	}

	/// <summary>
	/// Talk frames match on talkFrameID whatever the wave's activeType. EVENT waves are enqueued
	/// only while repeats remain, and a maxRepeatCount of 0 or less means unlimited. EVENT_AUTO
	/// waves are enqueued on every matching event.
	/// </summary>
	public void OnEventFire( int eventID )
	{
		for ( int i = 0; i < _waves.Length; ++i )
		{
			SpawnWaveConfig wave = _waves[i];
			
			if ( wave.talkFrameID == eventID )
			{
				TalkFrameShow( wave );
			}

			if ( wave.eventID == eventID )
			{
				switch ( wave.activeType )
				{
					case SpawnWaveActiveType.EVENT:
						if ( wave.maxRepeatCount <= 0 || wave.CanRepeat )
						{
							_waveQueue.Enqueue(wave);
						}
						break;
                    case SpawnWaveActiveType.EVENT_AUTO:
                        _waveQueue.Enqueue(wave);
                        break;
				}
			}
		}
	}
}
