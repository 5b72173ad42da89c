/*
 * Drives a boss with two behavior-tree groups whose flow depends on TaskLevel's boss mode. In
 * Chase mode it spawns hidden and off the alive-pawn list, waits for the "BossActive" event, plays
 * a camera dash, and three seconds later shows its meshes and switches to tree group 1. In Stand
 * mode the first car throw swaps to tree group 1 once the skill's delay has passed. Death in Stand
 * mode clears stored team data, and disabling in Stand mode keeps the object active. BrokenLimb
 * runs a slow-motion camera close-up on the shield and restores the view after _CameraDuration
 * seconds.
 */
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Ixvovik;

public class AIBoss_Balu : BossAgent {
	/// <summary>
	/// Index into _btGroups used by ChangAI; it moves from 0 to 1 once, on the first car throw in
	/// Stand mode.
	/// </summary>
	int _stepAI;
	protected MeleeAgent.EBehaviorType _curBehaviorType;
	/// <summary>
	/// Point the BrokenLimb camera moves toward; GetSheildPosition reads it directly, so it must be
	/// assigned.
	/// </summary>
	public UnityEngine.Transform Sheild;
	[UnityEngine.Tooltip("镜头离boss距离")]
	public float _CameraDistant = -20f;
	[UnityEngine.Tooltip("镜头拉近时间")]
	public float _CameraNear = 0.05f;
	[UnityEngine.Tooltip("镜头特效固定时间")]
	public float _CameraDuration = 1.5f;


	protected override void Awake() {
		base.Awake();
		// Paired with the unregister in OnDestroy, so the dispatcher holds no handler for a
		// destroyed boss.
		EventDispatcher.RegEvent("BossActive", ShowBossDash);
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		EventDispatcher.UnRegEvent("BossActive", ShowBossDash);
	}

	protected override void OnBorn() {
		base.OnBorn();
		if (TaskLevel.Instance.bossMode == BossMode.Chase) {
			Route route = spawnPos.path;
			
			// Group 0 holds the hidden idle tree and group 1 the attack tree. The hide variable is
			// pointed at this object and the current tree restarted, so the tree reads the new
			// value.
			SharedGameObject obj = _btGroups[0].GetVariable("BossHide") as SharedGameObject;
			SharedGameObject route_ = _btGroups[1].GetVariable("BossAttackRoute") as SharedGameObject;
			
			if (obj != null) {
				obj.Value = gameObject;
				BehaviorDesigner.Runtime.BehaviorManager.instance.RestartBehavior(_curBt);
			} else {
				UnityEngine.Debug.LogError("没有Idle树");
			}
			
			if (route_ != null) {
				route_.Value = route.gameObject;
			} else {
				UnityEngine.Debug.LogError("没有配置路线");
			}
			
			_curBehaviorType = MeleeAgent.EBehaviorType.Default;
			
			// Stays invisible and out of Pawn.AlivedPawns until ShowBossToChase reveals it.
			SetMeshActive(false);
			
			Pawn.AlivedPawns.Remove(_acOwner);
		}
	}
	
	public override void OnWayPointTrigger(WayPointTriggerType type, WayPoint point, params object[] options)
	{
		if( type == WayPointTriggerType.MovePathEnd)
		{
			OnMoveEnd(point as AIAttackPosition);
		}
	}
	
	public override void OnDie (bool isSuicide = false)
	{
		base.OnDie(isSuicide);
		
		TaskEventData eventData = new TaskEventData();
		eventData.victim = AcOwner;
		TaskManager.Instance.OnKill(eventData);
		
		if (TaskLevel.Instance.bossMode == BossMode.Stand) {
			StorageManagerSingle.Instance.DeletePlayerTeam();
			// Removes every stored squad row except id 115, then the force rows of the removed
			// squads; the event is sent only after the store is cleared.
			DataStoreSinge.Instance.excuteSql("delete from player_lansq where id!=115");
			DataStoreSinge.Instance.excuteSql("delete from player_lansq_force where player_lansq_id!=115");
			
			EventDispatcher.SendEvent( "BossBaluDeadEvent" );
		}
	}
	
	protected override void Disabled()
	{
		// In Stand mode the object is forced back on; in other modes the override does nothing,
		// and base.Disabled is never called.
		if (TaskLevel.Instance.bossMode == BossMode.Stand) {
			gameObject.SetActive(true);
		}
	}
	
	protected override void UseSkillToPlayer (bool isActiveUse)
	{
		if (isActiveUse) {
			_evtTimers[13].Restart();
		} 

		// Timer 17 is scheduled on every call with arguments 0 and 5; timer 13 restarts only on
		// active use.
		float _fInterval = 5f;
		HEventTimer evt = _evtTimers[17];
		evt.ScheduleAfterDelay(0, _fInterval, false, null);
	}
	
	public void ThrowCarToPlayer(UnityEngine.GameObject target = null)
	{
		float delay = _weaponManager.UseSkillByType((int) SkillType.BaluThrow, target);
		// The _stepAI check makes the switch happen only once, so later throws leave the tree
		// alone; delay is the time the skill returns, so the tree changes after the throw.
		if (TaskLevel.Instance.bossMode == BossMode.Stand && _stepAI == 0) {
		
			_stepAI = 1;
			Invoke("ChangAI", delay);
		}
	}
	
	/// <summary>
	/// Stops the running tree, selects the group at _stepAI and restarts it; runs by name through
	/// Invoke.
	/// </summary>
	void ChangAI() {
		_curBt.DisableBehavior(false);
		_curBt = _btGroups[_stepAI];
		Restart();
	}
	

	private void StartAttackBehavior()
	{
		// These guards make repeat calls and calls after death no-ops, so the attack tree is not
		// restarted twice.
		if (_curBehaviorType == MeleeAgent.EBehaviorType.AttackPlayer)
			return;
		
		if (!_acOwner.IsAlived)
			return;
		
		OnChangeBehavior();
		_curBt.DisableBehavior(false);
		
		_curBehaviorType = MeleeAgent.EBehaviorType.AttackPlayer;

		if (null != _btGroups[1])
		{
			_curBt = _btGroups[1];
			BehaviorDesigner.Runtime.BehaviorManager.instance.RestartBehavior(_curBt);
			_curBt.enabled = true;
		}
		else
		{
			UnityEngine.Debug.LogError("没有设置\u05F7进战斗AI树!");
		}
	}
	
	/// <summary>
	/// Handler for "BossActive". The timed Invokes run in order at 0.5, 0.6 and 3.0 seconds after
	/// the dash starts. Returns null, so a caller asking for a callback gets no data.
	/// </summary>
	object[] ShowBossDash(bool needCallBack, object[] options) {
		BossShowController.Instance.DoAnimation( CamState.Dash ) ;
		
		Invoke("ShakeCamera", 0.5f);
		Invoke("MakeOtherBotsDie", 0.6f);

		Invoke("ShowBossToChase", 3.0f);
		
		return null;
	}
	
	void ShowBossToChase() {
		BossShowController.Instance.ShowBossAnim( 4 ) ;
		SetMeshActive(true);
		StartAttackBehavior();
	}
	
	void ShakeCamera () {
		PVECameraController.Instance.ShakeCamera( 90, 1, 9, 0.25f );
		EventDispatcher.SendEvent( "VehicleShake" );
	}
	
	void SetMeshActive (bool _active)
	{
		foreach(var renderer in GetComponentsInChildren<UnityEngine.SkinnedMeshRenderer>())
		{
			renderer.enabled = _active;
		}
	}
	
	public void BrokenLimb() {
		StateMech.SetNextState(AI_STATE.BrokenLimb);
		
		// Looks up the left upper-arm bone by its full path; if the hierarchy differs, Find
		// returns null and the broken-limb hit is skipped.
		UnityEngine.Transform target = transform.Find("Dummy001/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 L Clavicle/Bip01 L UpperArm");
		if (target != null) {
			Ixvovik.HitTriggerAgent agent = target.GetComponent<Ixvovik.HitTriggerAgent>();
			agent.OnBroken(target.position);
		}
		
		EventDispatcher.SendEvent( "SlowTime", 0.3f, 2.5f );
		
		// Controls hidden here are shown again by DelayCamera, which Invoke runs after
		// _CameraDuration seconds.
		PVEUIManager.Instance.control.HideTouchlayer();
		PVEUIManager.Instance.HideBattleControl();

		// The camera interpolates from the local player toward the shield over _CameraNear, then
		// holds the _CameraDistant offset.
		PVECameraController.Instance.CalculateInterpolationParams( Ixvovik.ActorManager.Instance.LocalPlayer.transform.position, GetSheildPosition(), 0, _CameraNear );
		PVECameraController.Instance.SetDistanceOffset( _CameraDistant );
		
		PVEUIManager.Instance.gameObject.GetComponent<UnityEngine.Animator>().enabled = true;
		
		Invoke("DelayCamera", _CameraDuration);
	}
	
	void DelayCamera() {
		PVECameraController.Instance.SetDistanceOffset( 2.5f );
		PVEUIManager.Instance.ShowBattleControl();
		PVEUIManager.Instance.control.ShowTouchlayer();
		PVEUIManager.Instance.indicator.DamgaeNumClear();
	}
	
    public UnityEngine.Vector3 GetSheildPosition() {
    	return Sheild.position;
    }

}
