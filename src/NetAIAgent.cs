/*
 * Runs a networked bot's action loop. Actions are AbilityParams pushed onto a FIFO queue and
 * executed one at a time by reusable Ability instances looked up by type. Once the born animation
 * has finished, each frame polls the current ability; when it stops running, the next queued param
 * starts. On the room host, an empty queue advances through hostAiActions to produce new params.
 * Pushed params are also forwarded to the action sender, and the class applies incoming damage,
 * handles death and shows or hides the unit's UI panel.
 */
using System.Collections.Generic;
using Ixvovik;
using System.Collections;
using UnityEngine;


public class NetAIAgent : AIBehaviorAgent
{
	public enum AbilityType
	{
		None = 0,
		Idle,
		MovePos,
		MovePath,
		AttackUnit,
		UseSkill,
		RotateToTarget,
		Born,
	}

	protected Ability curAbility;

	protected AbstractActionSender actionSender;

	public static int Max_Ability_Cache_Num = 5;

	public static int Max_Ability_Cache_TIME = 2000;

	protected Queue<AbilityParam> abilityQueue = new Queue<AbilityParam>();

	/// <summary>
	/// Maps the int value of an AbilityType to its single Ability instance; CallAbility re-runs
	/// Init on that instance for each param.
	/// </summary>
	protected Hashtable abilityMap = new Hashtable();

	public AbstractActionSender ActionSender {
		get {
			return actionSender;
		}
	}

	// if this bot is Host, will finish then centain action
	public AbilityType[] hostAiActions;

	/// <summary>
	/// Starts at -1 so the first increment in UpdateStateMachine selects hostAiActions[0].
	/// </summary>
	private int curAiIndex = -1;

	/// <summary>
	/// Gates the whole action loop; it is set only from OnAniOver while the state machine is in
	/// Born.
	/// </summary>
	protected bool isBornCompleted = false;

	public override void EnableAI ()
	{
		_botMoveAgent.EnableNavMesh ();
	}

	public override void DisableAI ()
	{
		_botMoveAgent.DisableNavMesh ();
	}

	protected override void InitWeapons()
	{
		
	}
	#region instance callbacks
	public virtual bool IsFly()
	{
		return false;
	}

	public override void OnAniOver ()
	{
		if(_stateMech.CurrentState == AI_STATE.Born)
		{
			isBornCompleted = true;
		}
	}

	/// <summary>
	/// Runs on each birth: clears leftover params and rebuilds abilityMap with fresh ability
	/// instances.
	/// </summary>
	protected override void OnBorn()
	{
		_weaponManager.Init ((Pawn)_acOwner, _acOwner._hand);		

		_acOwner.SelfUIAgent.CanvasTransfrom = _uiManager.GetComponent<RectTransform> ();
		_acOwner.SelfUIAgent.Init (_acOwner);
		setHidingPostureWhenMoveEnd = false;

        InitWeapons();

        abilityQueue.Clear();
		InitAbilityList ();
	}

	public override void OnDie (bool isSuicide = false)
	{
        EventDispatcher.SendEvent(EventKeys.OnUnitDead.ToString(), _acOwner);
		if(GVEManager.Instance.IsRoomHost)
		{
			GVETaskLevel.Instance.OnAIDead(gameObject, AcOwner.ConfigData.unitId);
		}
		_acOwner._ragdollAgent.ResetRagdoll();
		AniAgent.CrossFade("Base.Die", 0.1f);
		_stateMech.SetNextState(AI_STATE.Dead, false);
		_stateMech.LockState = true;

		DisableAI();

		if(_weaponManager.MasterWeapon != null)
		{
			_weaponManager.MasterWeapon.StopFire(false);
		}

		// 清除AI占据的掩体
		if (_curAtkBunker != null) {
			_curAtkBunker.Clear ();
		}

		if (_curMovBunker != null) {
			_curMovBunker.Clear ();
		}

        if(AcOwner.SelfUIAgent != null)
        {
            AcOwner.SelfUIAgent.HidePanel(true);
        }

        // Invoke calls the method named Disabled on this component after 3 seconds.
        Invoke ("Disabled", 3f);
	}

	#endregion

	#region abilities
	protected virtual void MoveByPath ()
	{		
        Route path = spawnPos.path;
        MovePathParam m = new MovePathParam();
        m.fromIndex = 0;
        m.isLoop = false;
        m.moveSpeed = AcOwner.ConfigData.speed;
        m.path = path.PathPositions;
        m.serverNotify = false;
        PushAbilityParam(m);
	}
	protected virtual void Idle()
	{
		IdleParam m = new IdleParam();
        PushAbilityParam(m);
	}
	protected virtual void Born()
	{
		BornParam m = new BornParam();
		PushAbilityParam (m);
	}
    protected virtual void MovePos()
    {
    }
    #endregion
    #region brain

    public void Update()
    {
        UpdateStateMachine();

		if (AcOwner == null || !AcOwner.IsAlived) {
			return;
		}
			
		if (_appearSndTime > 0f) {
			_appearSndTime -= Time.deltaTime;
			if (_appearSndTime <= 0f && botSndEffect != null) {
				botSndEffect.PlayAppear ();
			}
		}
    }

    private void UpdateStateMachine()
    {
		if (AcOwner == null || !AcOwner.IsAlived || !isBornCompleted) {
			return;
		}

        if (curAbility != null)
        {
			// IsPaused is checked first, so a paused ability is kept without its Update being
			// called.
			if(curAbility.IsPaused || curAbility.Update () == Ability.State.Running)
			{
				return ;
			}
            // Any result other than Running ends the ability, Success and Failure alike.
            curAbility.Stop();
            curAbility = null;
        }
        if (curAbility == null)
        {
			// Queued params take priority; the host consults hostAiActions only when the queue is
			// empty, and non-host agents wait for params.
			if (abilityQueue.Count > 0) {
				CallAbility (abilityQueue.Dequeue ());
			}else if (GVEManager.Instance.IsRoomHost) {
				// call next centain ai
				curAiIndex++;
				CallNextHostAiAction ();
			}
		}
    }

	private void CallNextHostAiAction()
	{
		// Past the end the index is clamped, so the last action repeats: with [Born, Idle,
		// MovePath] the index runs 0, 1, 2 and then stays at 2.
		if (curAiIndex > hostAiActions.Length - 1) {
			curAiIndex = hostAiActions.Length - 1;
		}

		AbilityType _action = hostAiActions [curAiIndex];

		// Types without a case here push nothing, leaving the queue empty for the next frame.
		switch (_action) {
		case AbilityType.Born:
			Born ();
			break;
		case AbilityType.Idle:
			Idle ();
			break;
		case AbilityType.MovePath:
			MoveByPath ();
			break;
		case AbilityType.MovePos:
			MovePos ();
			break;
		}
	}

    /// <summary>
    /// Returns false only when no ability is registered for the type; a param rejected by Init is
    /// dropped and true is still returned, leaving the current ability running.
    /// </summary>
    public bool CallAbility(AbilityParam param)
    {
        int type = (int)param.type;
        if (!abilityMap.Contains(type))
        {
            return false;
        }
        Ability ab = abilityMap[type] as Ability;
        if (ab.Init(param))
        {
            if (curAbility != null)
            {
                curAbility.Stop();    
            }
            curAbility = ab;
            // The animation state changes only when Start succeeds; a failed Start still leaves
            // curAbility set, and its next Update decides whether it ends.
            if (curAbility.Start())
            {                
                switch (param.type)
                {
                    case AbilityType.Idle:
                        _stateMech.SetNextState(AI_STATE.Idle, false);
                        break;
                    case AbilityType.MovePos:                        
                        _stateMech.SetNextState(AI_STATE.Move, false);
                        break;
                    case AbilityType.MovePath:
                        _stateMech.SetNextState(AI_STATE.Move, false);
                        break;
                    case AbilityType.AttackUnit:
                        _stateMech.SetNextState(AI_STATE.Firing, false);
                        break;
                    case AbilityType.UseSkill:
						_stateMech.SetNextState(AI_STATE.UseSkill, false);
                        break;
					case AbilityType.RotateToTarget:
						_stateMech.SetNextState(AI_STATE.Rotate, false);
						break;
					case AbilityType.Born:
						_stateMech.SetNextState(AI_STATE.Born, false);
						break;
                }
            }
        }
        return true;
    }

	#endregion

    #region skill
    public bool StartSkill(int serialNumber)
    {
        return false;
    }

    public void ExecAllEffect()
    {
    }

    public void FinishSkill(int serialNumber)
    {
    }
    #endregion

	public override HObject SeekEnemy ()
    {
		List<int> playerIDs = GVEPlayerManager.Instance.PlayerIds;
		List<ActionController> livingPlayers = new List<ActionController> ();
		for (int i = 0, j = playerIDs.Count; i < j; ++i) {
			ActionController player = GVEPlayerManager.Instance.GetPlayerByIndex (playerIDs[i]);
			if (player.IsAlived) {
				livingPlayers.Add (player);
			}
		}
		if(livingPlayers.Count <= 0){
			return null;
		}
		// Random.Range(0,100) gives 0..99, and the remainder picks the player; e.g. with 3 living
		// players a draw of 58 chooses index 1.
		int randomIndex =  Random.Range (0, 100);
		randomIndex %= livingPlayers.Count;
        _target = livingPlayers[randomIndex];

		return _target;
    }	

	public override void OnPlayerEvent (AIPlayerBase player, PlayerEvent @event)
	{
		if (!AcOwner.IsAlived) {
			AcOwner.SelfUIAgent.HidePanel (false);
			return;
		}

		switch (@event) {
		case PlayerEvent.AimingStart:
			_acOwner.SelfUIAgent.ShowPanel ();
			break;
		case PlayerEvent.AimingEnd:
			_acOwner.SelfUIAgent.HidePanel (false);
			break;
		}
	}

	public override void OnHit(Pawn attack, float damage, Vector3 hitPoint, Vector3 hitDir, BodyType type = BodyType.None, GameObject hitPart = null, bool isCrit = false, StrikeType strick = StrikeType.None, float addStrike = 0, bool needLockBlood = false)
    {
		if(!_acOwner.IsAlived || damage <= float.Epsilon)
			return;
		
		// Armor scales damage by 10000/(10000+armor): 100 damage against armor 2500 becomes
		// 100*10000/12500 = 80, and the negated value goes to TakeDamage.
		float damageReal = damage * 10000 / (10000 + _acOwner.ConfigData.armor);
		_acOwner.TakeDamage(attack, -(int)damageReal);

		if(attack.AIAgent.IsLocalPlayer)
		{
			_uiManager.ShowDamageText ((int)damageReal, hitPoint, type, isCrit);
		}
		
		if (!_acOwner.IsAlived)
		{
			// Head kills push the ragdoll five times harder than other kills, with a force of 100
			// against 20.
			int multiplier = type == BodyType.Head ? 10 : 2;
			_acOwner._ragdollAgent.ShowDead(hitPart, hitDir, multiplier * 10, hitPoint);
			_headshot = type == BodyType.Head;
			// trigger achievement event
			PVEGameManager.Instance.OnGVEKilled(attack.AIAgent, _acOwner, DAMAGE_TYPE.NONE, hitPoint);
			if (botSndEffect != null) {
				botSndEffect.PlayDeadSound ();
			}
			OnDie ();
		}
    }

	public virtual void OnHitFromNet(Pawn attack, float damage)
	{
		if(!_acOwner.IsAlived)
			return;
	
		// Network hits apply the damage as received, with no armor reduction.
		_acOwner.TakeDamage(attack, -damage);
		
		if (!_acOwner.IsAlived)
		{
			if (botSndEffect != null) {
				botSndEffect.PlayDeadSound ();
			}
			_acOwner._ragdollAgent.ShowDeadWithoutHit();
			OnDie();
		}
	}
		
    public virtual void InitAbilityList()
    {
        abilityMap.Clear();
		abilityMap.Add((int)AbilityType.AttackUnit, new AttackUnitAbility(this));
		abilityMap.Add((int)AbilityType.Idle, new IdleAbility(this));
		abilityMap.Add((int)AbilityType.MovePath, new MovePathAbility(this));
		abilityMap.Add((int)AbilityType.MovePos, new MovePosAbility(this));
		abilityMap.Add((int)AbilityType.UseSkill, new UseSkillAbility(this));
		abilityMap.Add((int)AbilityType.RotateToTarget, new RotateToTargetAbility(this));
    }

    /// <summary>
    /// Every pushed param is also sent through gveActionSender when the owner has one.
    /// </summary>
    public void PushAbilityParam(AbilityParam param)
    {
        abilityQueue.Enqueue(param);
        // send to host
		if (_acOwner.gveActionSender != null) {
			_acOwner.gveActionSender.SendAbility (param);
		}
    }

    /// <summary>
    /// Jumps straight to the end state of all pending actions: it stops the current ability, drains
    /// the queue, and, if any move param was seen, places the agent at the destination of the last
    /// one. For example, a queue of MovePos to A and then MovePath ending at B leaves the agent at
    /// B.
    /// </summary>
    public void FastClearAbilityQueue()
    {
        if (curAbility != null)
        {
            curAbility.Stop();
            curAbility = null;
        }

        Vector3 finalPosition =  Vector3.zero;
        bool haveMoveAbility = false;
        while (abilityQueue.Count > 0)
        {
            AbilityParam param = abilityQueue.Dequeue();
            switch (param.type)
            {
                case AbilityType.MovePos:
                    MovePosParam movePos = param as MovePosParam;
                    finalPosition = movePos.destPos;
                    haveMoveAbility = true;
                    break;
                case AbilityType.MovePath:
                    MovePathParam movePath = param as MovePathParam;
                    finalPosition = movePath.path[movePath.path.Length - 1];
                    haveMoveAbility = true;
                    break;
                case AbilityType.UseSkill:
                    UseSkillParam useSkill = param as UseSkillParam;
                    StartSkill(0);
                    ExecAllEffect();
                    FinishSkill(0);
                    break;
            }
        }

        if (!haveMoveAbility)
        {
            return;
        }

        transform.position = finalPosition;
    }

	#region impl for C#
	public void SetHostCurAiIndex(int index)
	{
		// Out-of-range indices are ignored, leaving curAiIndex unchanged.
		if (index >= 0 && index < hostAiActions.Length) {
			curAiIndex = index;
		}
	}

	public int GetHostCurAiIndex()
	{
		return curAiIndex;
	}
	#endregion
}
