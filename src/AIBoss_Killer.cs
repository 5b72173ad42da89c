/*
 * Runs a three-phase boss whose phase changes wait for a short staged show. While the boss is
 * alive, Update_Phase checks health each frame. Below p2HPRate or p3HPRate it calls PlayStageShow
 * every frame until that state machine has stopped the current tree, turned the boss toward the
 * local player, waited, re-enabled navigation and returned true; only then is the tree swapped.
 * Each phase method sets the grenade and bunker-search timers, restarts its tree and binds the
 * bunkers or the route found in Start. In Phase2 grenades are counted to flag poison throws, and
 * reaching the path end kills the local player.
 */
using UnityEngine;
using System;
using BehaviorDesigner.Runtime;
using Ixvovik;

public class AIBoss_Killer : BotAgent
{
	private enum BehaviorType
	{
		Phase1,
		Phase2,
		Phase3
	}
	
	private enum PlayShowState 
	{
		None,
		RotateTowards,
		PlayAnim,
		Update,
		StopAnim,
	}

	/// <summary>
	/// Indexed by the phase being left: the show into Phase2 reads entry 0, and the show into
	/// Phase3 reads entry 1.
	/// </summary>
	public StageShowInfo[] stageShowInfos = null;
	public float throwGrenadeTime = 10f;
	public int useGrenadeCycle = 3;
	public string playerBunkerName01;
	public string playerBunkerName02;
	public string spawnPositionName01;
	public string spawnPositionName02;
	public float p2HPRate = 0.5f;
	public float p3HPRate = 0.1f;
	public float indicatorTime = 10f;
	public float pauseTime = 5f;
	
	public int countThrowGrenadeTimes;
	
	GameObject playerBunker01 = null;
	GameObject playerBunker02 = null;
	GameObject routeObject = null;
	
	BehaviorType _currentBehaviorType = BehaviorType.Phase1;
	PlayShowState playShowState = PlayShowState.None;
	
	Quaternion rotation;
	float showStageStartTime = 0f;
	float showDuration = 0f;
	
	/// <summary>
	/// Turning stops within 0.5 degrees, and each call turns at most 5 degrees. A 90-degree turn
	/// closes in 18 calls, and the 19th call returns true.
	/// </summary>
	float rotationEpsilon = 0.5f;
	float maxLookAtRotationDelta = 5f;

	int throwGrenadeCount = 0;

	SharedBool _isThrowPoison;
	
	protected override void OnBorn ()
	{
		base.OnBorn ();
		
		// Timer 14 repeats from birth using fSeekAttackBunkerInterval, so _botAIConfig must be
		// set.
		_evtTimers[14].ScheduleAfterDelay(0f, _botAIConfig.fSeekAttackBunkerInterval, true);
		_currentBehaviorType = BehaviorType.Phase1;
	}
	
	void Start ()
	{
		// A blank name skips the lookup and leaves the bunker null, and Phase1 and Phase2 then
		// bind that null.
		if (!playerBunkerName01.Trim().Equals(string.Empty))
		{
			playerBunker01 = GameObject.Find(playerBunkerName01);
			if (playerBunker01 == null)
			{
				Debug.LogError("player bunker0 not config!");
			}
		}
		
		if (!playerBunkerName02.Trim().Equals(string.Empty))
		{
			playerBunker02 = GameObject.Find(playerBunkerName02);
			if (playerBunker02 == null)
			{
				Debug.LogError("player bunker0 not config!");
			}
		}
		
		BotBase bot = DAO<BotBase>.GetById(_acOwner.ConfigData.dbid);
		routeObject = GameObject.Find(bot.szRoute);
		
		if (routeObject == null)
		{
			Debug.LogError(string.Format("route : {0} not config!", bot.szRoute));
		}
	}
	
	protected override void Update ()
	{
		base.Update();
		
		if (_acOwner.IsAlived)
		{
			Update_Phase();
		}
	}
	
	void Update_Phase()
	{
		switch (_currentBehaviorType)
		{
		case BehaviorType.Phase1:
		    // && short-circuits, so the show runs only once health is below the rate;
		    // ChangeBehavior's result is ignored here.
		    if ((_acOwner._hitPoint.PercentsValue < p2HPRate) && PlayStageShow())
			{
			    ChangeBehavior(BehaviorType.Phase2);
			}
			break;
		case BehaviorType.Phase2:
		    if ((_acOwner._hitPoint.PercentsValue < p3HPRate) && PlayStageShow())
			{
			    ChangeBehavior(BehaviorType.Phase3);
			}
			break;
		}
	}

	bool UpdateRotateTowards ()
	{
		float angle = Quaternion.Angle (cachedTr.rotation, rotation);
		
		//朝向已经足够接近了
		if (angle < rotationEpsilon)
		{
			return true;
		}
		else
		{
			cachedTr.rotation = Quaternion.RotateTowards(cachedTr.rotation, rotation, maxLookAtRotationDelta);
		}
		
		return false;	//朝向还不够小
	}

	void SwitchNextPlayShowState (PlayShowState nextState, float nextDuration)
	{
		playShowState = nextState;
		showDuration = nextDuration;
		// Records the start time that the PlayAnim and Update steps compare against Time.time.
		showStageStartTime = Time.time;
	}
	
	bool PlayStageShow ()
	{
		switch (playShowState)
		{
		case PlayShowState.None:
			// Stops the tree and fixes the facing toward the local player at this moment; later
			// player movement is not tracked.
			_curBt.DisableBehavior(true);
			_curBt.enabled = false;
		    rotation = Quaternion.LookRotation (ActorManager.Instance.LocalPlayer.cachedTr.position - cachedTr.position);
			SwitchNextPlayShowState(PlayShowState.RotateTowards, 0f);
		    break;
		case PlayShowState.RotateTowards:
		    if (UpdateRotateTowards())
			{
				SwitchNextPlayShowState(PlayShowState.PlayAnim, 0f);
			}
		    break;
		case PlayShowState.PlayAnim:
		    // Duration is 0 here, so this step ends on the first later frame in which Time.time
		    // has advanced.
		    if (Time.time - showStageStartTime > showDuration)
			{
				SwitchNextPlayShowState(PlayShowState.Update, stageShowInfos[(int) _currentBehaviorType].stageShowDuration);
			}
		    break;
		case PlayShowState.Update:
		    if (Time.time - showStageStartTime > showDuration)
			{
				SwitchNextPlayShowState(PlayShowState.StopAnim, 0f);
			}
		    break;
		case PlayShowState.StopAnim:
			// Resets to None, so the next threshold can run the show again.
			playShowState = PlayShowState.None;
			_botMoveAgent.EnableNavMesh();
			return true;
		}

		return false;
	}
	
	public override float UseSkillByType (SkillType skillType, GameObject target)
	{
		if (_currentBehaviorType == BehaviorType.Phase2 && skillType == SkillType.Grenade)
		{
			throwGrenadeCount++;
			// The count is never reset. Every second grenade closes a pair, and every
			// useGrenadeCycle-th pair sets poison. Example with cycle 3: counts 2 and 4 give pairs
			// 1 and 2 and no poison; count 6 gives pair 3, and 3 % 3 == 0, so IsThrowPoison
			// becomes true.
			if (throwGrenadeCount % 2 == 0 && throwGrenadeCount/2 % useGrenadeCycle == 0)
			{
				if (_isThrowPoison != null)
				{
					_isThrowPoison.Value = true;
				}
			}
		}
		
		return base.UseSkillByType (skillType, target);
	}
	
	bool Change2Phase1 ()
	{
		HEventTimer      throwGrenadeTimer = _evtTimers[13];
		HEventTimer searchAttackBunkerTimer = _evtTimers[12];
						 
  		throwGrenadeTimer.Enable(true);
		// Grenade timer 13 is enabled and scheduled with throwGrenadeTime, and bunker-search timer
		// 12 is switched off.
		throwGrenadeTimer.ScheduleAfterDelay(0f, throwGrenadeTime);
		searchAttackBunkerTimer.Enable(false);
		
		BehaviorTree bt = _btGroups[0];
		bt.enabled = true;
		
		BehaviorManager.instance.RestartBehavior(bt);
		
		((bt.GetVariable ("PlayerBunker1") as SharedGameObject)).Value = playerBunker01;
		((bt.GetVariable ("PlayerBunker2") as SharedGameObject)).Value = playerBunker02;
		
		_currentBehaviorType = BehaviorType.Phase1;
		_curBt = bt;
		
		return false;
	}
	
	bool Change2Phase2 ()
	{
		HEventTimer      throwGrenadeTimer = _evtTimers[13];
		HEventTimer searchAttackBunkerTimer = _evtTimers[12];
						 
  		throwGrenadeTimer.Enable(true);
		throwGrenadeTimer.ScheduleAfterDelay(0f, throwGrenadeTime);
		searchAttackBunkerTimer.Enable(false);
		
		BehaviorTree bt = _btGroups[1];
		bt.enabled = true;
		
		BehaviorManager.instance.RestartBehavior(bt);
		
		// Cached so that UseSkillByType can flag a throw; if the tree lacks the variable it stays
		// null and is skipped there.
		_isThrowPoison = bt.GetVariable ("IsThrowPoison") as SharedBool;
		if (_isThrowPoison == null)
		{
			Debug.LogError("there is no IsThrowPoison config in behavior 2");
		}
		
		((bt.GetVariable ("PlayerBunker1") as SharedGameObject)).Value = playerBunker01;
		((bt.GetVariable ("PlayerBunker2") as SharedGameObject)).Value = playerBunker02;
		
		_currentBehaviorType = BehaviorType.Phase2;
		_curBt = bt;
		
		return false;
	}
	
	bool Change2Phase3 ()
	{
		HEventTimer      throwGrenadeTimer = _evtTimers[13];
		HEventTimer searchAttackBunkerTimer = _evtTimers[12];

  		// Phase3 turns off both timers and binds only the route.
  		throwGrenadeTimer.Enable(false);
		searchAttackBunkerTimer.Enable(false);
		
		BehaviorTree bt = _btGroups[2];
		bt.enabled = true;
		
		BehaviorManager.instance.RestartBehavior(bt);
		
		((bt.GetVariable("Route") as SharedGameObject)).Value = routeObject;
		
		_currentBehaviorType = BehaviorType.Phase3;
		_curBt = bt;
		
		return false;
	}
	
	bool ChangeBehavior (BehaviorType behaviorType)
	{
		// Returns true when the boss is already in the phase. It returns false when the boss is
		// dead and after any switch, since each Change2Phase method returns false.
		if (_currentBehaviorType == behaviorType)
			return true;
		
		if (! _acOwner.IsAlived)
			return false;
		
		// The old tree is stopped and disabled before OnChangeBehavior and before the new phase is
		// set up.
		_curBt.DisableBehavior(true);
		_curBt.enabled = false;
		OnChangeBehavior ();
		
		switch (behaviorType)
		{
		case BehaviorType.Phase1:
			return Change2Phase1 ();
			
		case BehaviorType.Phase2:
			return Change2Phase2 ();
			
		case BehaviorType.Phase3:
			return Change2Phase3 ();
		}
		
		return false;
	}
	
	public override void OnPathMoveEnd()
	{
		Boom();
	}
	
	void Boom()
	{
		// Level-end checks are off while the player is killed, then turned back on.
		TaskManager.enableCheckLevelEnd = false;
		
		ActorManager.Instance.LocalPlayer.killSelf();
		
		TaskManager.enableCheckLevelEnd = true;
	}
}
