/*
 * Sets up and runs one PVE battle from Unity's Start. It spawns the local player from a pooled
 * prefab, fills its ActorData from the user's role info or challenge values, and registers it with
 * ActorManager. StartGame then resets tasks, scores and pawns, moves the player in according to
 * _enterMode, and starts enemy spawning. Win and lose events from PVEGameEvents reach OnGameWin
 * and OnGameLose, which look up close-up camera settings from closeUpTypes by GameEndCloseUpType.
 * Entry and exit steps use the cached player AI, which Init sets inside StartGame after the
 * resets.
 */
using System.Collections.Generic;
using UnityEngine;
using Ixvovik;
using DG.Tweening;

public class GameRoutine : MonoBehaviour {
	/// <summary>
	/// Set in the inspector; StartGame switches on it to decide how the player reaches the first
	/// bunker.
	/// </summary>
	public enum EnterMode
	{
		MOVE_BY_PATH,
		CROUCH_AT_BUNKER,
		MOVE_AFTER_SHOW,
	}

	/// <summary>
	/// Set in the inspector; OnGameWin switches on it to pick the win sequence.
	/// </summary>
	public enum ExitMode
	{
		SLOW_MOTION_EXIT,
		RUN_EXIT,
		POSE_EXIT,
	}



	/// <summary>
	/// Inspector list of close-up settings. Start copies it into closeUpTypes, keyed by each
	/// entry's closeUpType.
	/// </summary>
	public CloseUpNormalEvent[] closeUpConfigs;
	/// <summary>
	/// Cached AI of the local player, assigned by Init. It stays null until StartGame calls Init.
	/// </summary>
	private AIPlayer player;
	/// <summary>
	/// Name of the child transform used both as the spawn position in CreatePlayer and as the
	/// MOVE_BY_PATH start point in MakePlayerEnter.
	/// </summary>
	private string enterPointPlayerName = "Player_Spawn_Points";
	private string enter0Name = "EnterPoint";
	private string bunker0Name = "Bunker0";
	private int leaveMode = 0;
	public EnterMode _enterMode;
	public ExitMode _exitMode;
	/// <summary>
	/// Set by the win and lose callbacks before they call CloseUp, and sent along with every
	/// close-up event.
	/// </summary>
	private bool _isWin;

	Dictionary<GameEndCloseUpType, CloseUpNormalEvent> closeUpTypes = new Dictionary<GameEndCloseUpType, CloseUpNormalEvent>();

	/// <summary>
	/// The last task OnGameLose looked at. When the loop stops on a player-death task, that task is
	/// the one kept.
	/// </summary>
	private Task _failed;

	public Task FailedTask
	{
		get
		{
			return _failed;
		}
	}

#region lifecycles
	/// <summary>
	/// Order matters here. The player is spawned and registered with ActorManager before StartGame,
	/// because Init reads ActorManager.Instance.LocalPlayer.
	/// </summary>
	void Start() {
		PVEGameManager.Instance.DataManager.ResetTempData();

		//Create player
		GameObject playerGo = CreatePlayer();
		ActionController playerAC = playerGo.GetComponent<ActionController>();

		//reset challenge data
		if (GlobalMiscData.Instance.isChallengeGame())
		{
			ChallengeBattleDataManager.Instance.ResetTempInfo();
		}

		else
		{
			ChallengeBattleDataManager.Instance.Disable();
		}

		//Init player data
		ActorData playerData = InitPlayerData();
		playerAC.InitWithData(playerData);

		//register player
		ActorManager.Instance.RegisterActor(playerAC, GROUP_ID.LocalPlayer);

		//init camera
		PVECameraController.Instance.Init(0);

		//register game event
		UnRegisterGameEvent();

		// Handlers are removed first so that registration happens at most once. Outside challenge
		// mode, stage ids 1020 and 1030 get no win/lose handlers, so no end close-up is played
		// from this class there.
		if(GlobalMiscData.Instance._gameMode == GlobalMiscData.GameMode.Challenge)
		{
			RegisterGameEvent();
		}
		else
		{
			if(SectionManager.Instance.stageLevel.id != 1020 &&
			   SectionManager.Instance.stageLevel.id != 1030)
			{
				RegisterGameEvent();
			}
		}    

		//init close up events
		for(int i = 0; i < closeUpConfigs.Length; i++)
		{
			// Dictionary.Add throws on a duplicate closeUpType, which would abort the rest of
			// Start, including StartGame.
			closeUpTypes.Add(closeUpConfigs[i].closeUpType, closeUpConfigs[i]);
		}

		//set challenggeManager
		ChallengeManager.Instance.IsOnChallenge = GlobalMiscData.Instance.isChallengeGame();

		//start now
		StartGame();
	}
	#endregion  // lifecycle

	#region  TASK
	void RegisterGameEvent() {
		PVEGameEvents.Instance.OnGameWin += OnGameWin;
		PVEGameEvents.Instance.OnGameLose += OnGameLose;
	}

	/// <summary>
	/// Removing a handler that was never added does nothing for C# events, so this can run before
	/// any registration.
	/// </summary>
	void UnRegisterGameEvent() {
		PVEGameEvents.Instance.OnGameWin -= OnGameWin;
		PVEGameEvents.Instance.OnGameLose -= OnGameLose;
	}
	#endregion  // event

    public void Init() {
        // Uses direct casts: if the registered agent is not an AIPlayer, this throws instead of
        // leaving player null.
        player = (AIPlayer)((ActionController)ActorManager.Instance.LocalPlayer)._aiAgent;
    }


	#region create methods
	GameObject CreatePlayer() {
		// transform.Find returns null when the child is missing, and the position read below then
		// throws.
		Transform spawnPoint = transform.Find(enterPointPlayerName);

		string resourceName = "Characters/Prefabs/Soldier_PVE";
		// Levels with a Chase boss use a separate soldier prefab.
		if (TaskLevel.Instance.bossMode == BossMode.Chase) {
			resourceName = "Characters/Prefabs/Soldier_PVE_Chase";
		}
		GameObject playerGO = PoolUtils.Spawn(resourceName, spawnPoint.gameObject.transform.position, spawnPoint.gameObject.transform.rotation, EPoolType.Unit);
		// Unparents the pooled object so the soldier sits at the scene root.
		playerGO.transform.SetParent(null);
		playerGO.name = "Soldier";

		return playerGO;
	}

	/// <summary>
	/// Builds the player's stats from the role info. With no role info, only the editor debug path
	/// fills the data; otherwise the defaults remain. Speed example: moveSpeedFactor 0.2 gives 5 *
	/// 1.2 = 6.
	/// </summary>
	ActorData InitPlayerData() {

		// init player data
		UserRoleInfo roleInfo = UserRoleManager.Instance.userRoleInfo;
		ActorData ret = new ActorData();
		if (roleInfo != null) {
			ret.hp = roleInfo.roleAttr.maxHp;
			ret.sp = 0;	
			// SP starts at 0 and takes the carried challenge SP only when that value is positive.
			if(GlobalMiscData.Instance.isChallengeGame() && ChallengeManager.Instance.PlayerCurrentSP > 0)
			{
				ret.sp = ChallengeManager.Instance.PlayerCurrentSP;
			}
			ret.totalSp = 20000;
			ret.armor = roleInfo.roleAttr.defense;
			ret.playerWeapons = new WeaponData[2];

			if (GlobalMiscData.Instance.isChallengeGame() && ChallengeManager.Instance.CurrentStageType == StageType.Award)
			{
				ret.playerWeapons[0] = roleInfo.GetPrimaryWeapon();
				
				EquipSkill weaponSkill = roleInfo.GetWeaponSkill();
				
				ret.weaponSkill.Add(weaponSkill);

				ret.playerWeapons[1] = roleInfo.GetSkillWeapon();
			}

			else {
				
			ret.playerWeapons[0] = roleInfo.GetPrimaryWeapon();
			
			EquipSkill weaponSkill = roleInfo.GetWeaponSkill();
	
			ret.weaponSkill.Add(weaponSkill);

			ret.playerWeapons[1] = roleInfo.GetSkillWeapon();
			}

			ret.criticalPercent = roleInfo.roleAttr.critRate;
			// The role attribute is a bonus, so 0.25 becomes a 1.25 multiplier.
			ret.reloadSpeedFactor = 1 + roleInfo.roleAttr.reloadSpeedFactor;
			ret.propCdFactor = roleInfo.roleAttr.propCdFactor;
			ret.speed = 5f * (1 + roleInfo.roleAttr.moveSpeedFactor);
			ret.propStrength = roleInfo.roleAttr.propStrength;
			ret.hat = roleInfo.srvData.hat;
			ret.mask = roleInfo.srvData.mask;


			// Tutorial mode skips both skill assignment and LansquenetCaculator setup.
			if(GlobalMiscData.Instance._gameMode != GlobalMiscData.GameMode.Tutorial ){
				// Without a network, a fixed list of two skills is used; with one, skills come
				// from WeaponReplace.
				if (!GameRoot.HasNetWork) {
					List<EquipSkill> equipSkillList = new List<EquipSkill>();
					EquipSkill equipSkill3002 = new EquipSkill(0, 1003, 3, 0);
					EquipSkill equipSkill3007 = new EquipSkill(0, 1007, 3, 0);
					equipSkillList.Add(equipSkill3002);
					equipSkillList.Add(equipSkill3007);
					ret.skills = equipSkillList;
				} else {
		            ret.skills = WeaponReplace.skills;
				}
				LansquenetCaculator.InitLansData(ret);
			}
		}
		else if(PVELevelManager.Instance.isDebug && Application.isEditor) {
			PVELevelManager.Instance.TryToUseDebugData(ret);
		}

		// This runs even when roleInfo is null, so a running challenge always sets defaultHP from
		// the carried HP.
		if(GlobalMiscData.Instance.isChallengeGame() && ChallengeManager.Instance.IsOnChallenge)
		{
			//Set challenge player HP
			ret.defaultHP = ChallengeManager.Instance.PlayerCurrentHP;
		}

		return ret;
	}

	#endregion

	#region  Game logic
	/// <summary>
	/// Resumes the game first, then clears tasks, scores, pawns and battle data before positioning
	/// the player, so the enter routines work on a fresh battle state. Enemy spawning and
	/// TaskManager.OnGameStart come last. In Award and Props challenge stages, both wait for the
	/// warning UI's callback.
	/// </summary>
	public void StartGame() {

		GameRoot.Instance.ResumeGame();
		TaskManager.Instance.Clear();

		if(GlobalMiscData.Instance.isChallengeGame())
		{
			ChallengeBattleDataManager.Instance.Register2Manager();
			// Challenge runs take their tasks from the challenge level and disable level scoring.
			// Normal runs take tasks from, and score by, the section's current level.
			TaskManager.Instance.InitTaskWithStageId(ChallengeManager.CurrentLevelID);
			LevelScoreManager.Disable();
		}
		else
		{
			TaskManager.Instance.InitTaskWithStageId(SectionManager.Instance.CurLevelId);
			LevelScoreManager.Init(SectionManager.Instance.CurLevelId);
		}

		Pawn.AlivedPawns.Clear();
		PVEGameManager.Instance.ClearBattleData();

		Init();
        PVELevelManager.Instance.GameStart();

		player.AcOwner.Spawn();
		switch (_enterMode)
		{
			case EnterMode.CROUCH_AT_BUNKER:
				DirectEnterGame();
				break;

			case EnterMode.MOVE_BY_PATH:
				FindPathEnterGame();
				break;
			case EnterMode.MOVE_AFTER_SHOW:
				FindPathAfterShow();
				break;
		}
		if (GlobalMiscData.Instance.isChallengeGame())
		{
			StageType type = ChallengeManager.Instance.CurrentStageType;
			switch (type)
			{
				// The timer's parent stays hidden while the award warning shows. The callback
				// re-shows it and only then starts enemies and tasks.
				case StageType.Award:
					PVEUIManager.Instance.indicator.timmer.transform.parent.gameObject.SetActive(false);
					PVEUIManager.Instance.indicator.ShowAwardWarning(()=>{
						PVEUIManager.Instance.indicator.timmer.transform.parent.gameObject.SetActive(true);
						//waiting for targetting info present 
						TaskLevel.Instance.StartSpawnEnemy();
						TaskManager.Instance.OnGameStart(null);
					});
					PVEUIManager.Instance.EnableAwardMode(true);
					break;

				case StageType.Props:
					PVEUIManager.Instance.indicator.timmer.transform.parent.gameObject.SetActive(false);
					PVEUIManager.Instance.indicator.ShowPropsWarning(()=>{
						PVEUIManager.Instance.indicator.timmer.transform.parent.gameObject.SetActive(true);
						//waiting for targetting info present 
						TaskLevel.Instance.StartSpawnEnemy();
						TaskManager.Instance.OnGameStart(null);
					});
					break;

				// Any other challenge stage type starts immediately, like a normal run.
				default:
					TaskLevel.Instance.StartSpawnEnemy();
					TaskManager.Instance.OnGameStart(null);
					PVEUIManager.Instance.EnableAwardMode(false);
					break;
			}
		}
		else
		{
			TaskLevel.Instance.StartSpawnEnemy();
			TaskManager.Instance.OnGameStart(null);
			PVEUIManager.Instance.EnableAwardMode(false);
		}

	}

	/// <summary>
	/// Places the player straight into cover with no walk. GameObject.Find searches the whole scene
	/// by name and returns null if Bunker0 is absent, which makes the next line throw.
	/// </summary>
	private void DirectEnterGame()
	{
		//get bunker
		GameObject bunker00Go = GameObject.Find(bunker0Name).gameObject;
		Bunker bunker00 = bunker00Go.GetComponent<Bunker>();
		player.GotoBunker0(bunker00);

		MakeLansquenetEnter();
		MakeLansquenetGetPosition();
	}

	/// <summary>
	/// Teleports the player to EnterPoint, then walks it to cover. On Stand boss levels the walk
	/// waits 1.5 s. Invoke looks the method up by its name string, so renaming
	/// MakePlayerGetPosition would stop this call without a compile error.
	/// </summary>
	public void MakePlayerEnterAfterShow()
	{
		Transform enter0 = transform.FindChild(enter0Name);
		player.cachedTr.position = enter0.position;
		player.cachedTr.rotation = enter0.rotation;

		PVEUIManager.Instance.HideBattleControl();
		if(BossMode.Stand == TaskLevel.Instance.bossMode){
			Invoke("MakePlayerGetPosition", 1.5f);
		}
		else{
			MakePlayerGetPosition();
		}
	}

	/// <summary>
	/// The player is placed at the spawn point before the path search, so the walk to the bunker
	/// starts from there.
	/// </summary>
	private void FindPathEnterGame()
	{
		PVEUIManager.Instance.HideBattleControl();
		MakePlayerEnter();
		MakeLansquenetEnter();
		MakeLansquenetGetPosition();
		MakePlayerGetPosition();
	}

	/// <summary>
	/// Unlike FindPathEnterGame, this does not move the player; only lansquenets enter, and
	/// PlayerShow.StartShow begins.
	/// </summary>
	private void FindPathAfterShow()
	{
		PVEUIManager.Instance.HideBattleControl();
		MakeLansquenetEnter();
		MakeLansquenetGetPosition();
		PlayerShow.Instance.StartShow();
	}

	private void MakePlayerEnter()
	{
		GameObject enterGO = transform.Find(enterPointPlayerName).gameObject;
		player.cachedTr.position = enterGO.transform.position;
		player.cachedTr.rotation = enterGO.transform.rotation;

	}

	/// <summary>
	/// Sends the player along a path to the bunker's cover position, passing the bunker together
	/// with the target point.
	/// </summary>
	private void MakePlayerGetPosition()
	{
		GameObject bunker00Go = GameObject.Find(bunker0Name).gameObject;
		Bunker bunker00 = bunker00Go.GetComponent<Bunker>();
		Vector3 coverPos = bunker00.GetCoverPosition();
		player.FindPathToPos(coverPos, bunker00);
	}

	private void MakeLansquenetEnter()
	{
		player.OrderLansquenetEnterScene();
	}

	private void MakeLansquenetGetPosition()
	{
	}

	private void MakeLansquenetLeave()
	{
		player.OrderLansquenetLeaveScene();
	}

	#endregion

    #region  game event cb

	/// <summary>
	/// Walks the failed tasks in order. A player-death task requests its close-up and stops the
	/// loop. Other kinds each request their own close-up and the loop continues. Example: the list
	/// [TaskKillTarget, TaskPlayerDead] requests two close-ups and leaves _failed as the death
	/// task.
	/// </summary>
	void OnGameLose(PVEGameEvents.GameEventSender sender, PVEGameEvents.GameEventArgs args)
	{
        PVELevelManager.Instance.PlayCloseUpFailed();
		_isWin = false;
		GameEventTaskFail e = args as GameEventTaskFail;

		for(int i = 0; i < e.list.Count; i++)
		{
			_failed =	e.list[i];
			if(e.list[i] is TaskPlayerDead)
			{
				TalkingDataUtils.pve_dead();
				TaskPlayerDead task = e.list[i] as TaskPlayerDead;
				string text = "player dead, mission failed";
				CloseUp(task._player, text, GameEndCloseUpType.FailOnPlayerDead);
				break;
			}
			else if(e.list[i] is TaskKillTarget)
			{
				TaskKillTarget task = e.list[i] as TaskKillTarget;
				string text = "hostage dead, mission failed";
				CloseUp(task.lastKilled, text, GameEndCloseUpType.FailOnNpc);
			}
			else if(e.list[i] is TaskBossEscape)
			{
				TaskBossEscape task = e.list[i] as TaskBossEscape;
				string text = "boss escaped, mission failed";
				CloseUp(task._boss, text, GameEndCloseUpType.FailOnNpc);
			}
			else
			{
				Log.D(Log.Color.lightblue.ToString (), "LosePost");
                // Failed tasks with no close-up send GameEnd directly with false and 3f.
                EventDispatcher.SendEvent("GameEnd", new object[] { false, 3f });
			}
		}

		// In challenge mode the handlers stay registered, and TaskManager is not notified of the
		// game end here.
		if(!GlobalMiscData.Instance.isChallengeGame())
		{
			UnRegisterGameEvent();
			TaskManager.NotifyGameEnd(null);
		}
	}

	/// <summary>
	/// Unsubscribes immediately, so later win events are ignored. The exit sequence runs only when
	/// the args carry a task list.
	/// </summary>
	void OnGameWin(PVEGameEvents.GameEventSender sender, PVEGameEvents.GameEventArgs args) {
		TaskManager.NotifyGameEnd(null);
		_isWin = true;
		UnRegisterGameEvent();
		GameEventTaskWin e = args as GameEventTaskWin;

		if(null == e || null == e.list)
		{
			return;
		}

		switch (_exitMode)
		{

			case ExitMode.SLOW_MOTION_EXIT:

				Pawn target = null;
				// Focuses on the last kill of the first kill-all or kill-target task in the list.
				// If there is none, target stays null and CloseUp returns without sending
				// anything.
				for(int i = 0; i < e.list.Count; i++){
					TaskKillAll killAll = e.list[i] as TaskKillAll;
					if(null != killAll){
						target = killAll.lastKilled;
						break;
					}

					TaskKillTarget killTarget = e.list[i] as TaskKillTarget;
					if(null != killTarget){
						target = killTarget.lastKilled;
						break;
					}
				}
				ExitGameBySlowMotion(target);
				break;
			case ExitMode.RUN_EXIT:
				ExitGameByRunPath();
				break;
			case ExitMode.POSE_EXIT:
				ExitGameByPose();
				break;

		}




	}

	/// <summary>
	/// On Stand boss levels, a boss close-up is requested in addition to the bullet-time one.
	/// </summary>
	void ExitGameBySlowMotion(Pawn target) {
        PVELevelManager.Instance.PlayCloseUpSucc();
		if(BossMode.Stand == TaskLevel.Instance.bossMode){
			CloseUp(target, string.Empty, GameEndCloseUpType.BoosMotion);
		}
		CloseUp(target, string.Empty, GameEndCloseUpType.SuccessBulletTime);
	}

	void ExitGameByRunPath()
	{
	}

	/// <summary>
	/// Fetches the player from ActorManager rather than the cached field; this local variable
	/// shadows the field.
	/// </summary>
	void ExitGameByPose() {
		ActionController player = ActorManager.Instance.LocalPlayer;
		AIPlayer ai = (player._aiAgent as AIPlayer);
		ai.StopFire();

		ai.PlayWin();

		CloseUp(player, string.Empty, GameEndCloseUpType.SuccessPlayerPose);
	}

	/// <summary>
	/// Returns false and sends nothing when the target is null or no config exists for the type.
	/// Otherwise it copies the config's fields into a PlayerCloseUpEvent and dispatches it together
	/// with _isWin.
	/// </summary>
	bool CloseUp(Pawn target, string tipText, GameEndCloseUpType type) {
        if (target == null)
        {
            return false;
        }
		if(closeUpTypes.ContainsKey(type))
		{
			CloseUpNormalEvent config = closeUpTypes[type];
			Log.D(Log.Color.lightblue.ToString (), "not lose post");
			EventDispatcher.SendEvent("CloseUp", new object[] {
				new PlayerCloseUpEvent(CloseUpType.GameEvent, target) {
					BlendInTime = config.blendInTime,
					BlendOutTime = config.blendOutTime,
					CloseUpDuration = config.closeUpDuration,
					CloseUpFov = config.closeUpFov,
					PlayTipSound = config.isPlayTipSound,
					tipSound = config.tipSound,
					TipSoundDuration = config.tipSoundDuration,
					TipSoundDelayTime = config.tipSoundDelayTime,
					BackgroundSoundScale = config.backgroundSoundScale,
					DisplayTipText = config.isDisplayTipText,
					TipText = config.tipText,
					TipTextDuration = config.tipTextDuiation,
					GameEventTimeScale = config.gameEventTimeScale,
					DistanceScale = config.distanceScale,
					MinDistance = config.minDistance,
					MinCloseUpEndFov =  config.minCloseUpEndFov,
					FovModules = config.fovModules,
					CameraSpeed = config.cameraSpeed,
					DiableDamageDelay = config.disableDamageDelay,
					HideAvatar = config.isHideAvatar,
				},_isWin

			});
			return true;
		}
		return false;
	}

    #endregion
}
