/*
 * Defines the actions a NetAIAgent runs one at a time. Each ability is configured from an
 * AbilityParam by Init, begun by Start, polled once per frame by Update until it returns something
 * other than Running, and then ended by Stop. The agent reuses one instance per ability type, so
 * every field is reset in Init or Start rather than in the constructor. Idle decides what happens
 * next by pushing params onto the owner's queue. The two path abilities move the owner either
 * directly along straight segments or through the bot's navigation move agent.
 */
using UnityEngine;
using Ixvovik;

public class Ability
{
    /// <summary>
    /// Running keeps an ability active in the owner's state machine; any other value makes the
    /// owner call Stop and move on to the next queued param.
    /// </summary>
    public enum State
    {
        None,
        Success,
        Failure,
        Running,
    }

    protected float speedScale = 1f;
	protected bool serverNotify;
	protected bool isPaused;
    protected State state;
    protected NetAIAgent owner;
	protected int serverTime;
	protected bool isServerNotify;

    public NetAIAgent.AbilityType type;

    public Ability(NetAIAgent _owner)
    {
        owner = _owner;
    }

	public bool IsPaused {
		get {
			return isPaused;
		}
	}

	public bool IsServerNotify {
		get {
			return serverNotify;
		}
	}

    public State CurrState
    {
        get
        {
            return state;
        }
    }

    public float SpeedScale
    {
        get
        {
            return speedScale;
        }
    }


    public NetAIAgent Owner
    {
        get
        {
            return owner;
        }
    }

    /// <summary>
    /// Every override calls this before its own type check, so the type and notify flag are set
    /// even when a subclass rejects the param and returns false.
    /// </summary>
    public virtual bool Init(AbilityParam param)
    {
        this.type = param.type;
		// The param's serverNotify flag is copied to isServerNotify and to the serverNotify
		// field that IsServerNotify reads.
		this.serverNotify = this.isServerNotify = param.serverNotify;
        return true;
    }

    public virtual State Update()
    {
        return State.Success;
    }

    public virtual bool Start()
    {
        return true;
    }

    public virtual void Stop()
    {
    }

	/// <summary>
	/// NetAIAgent checks IsPaused before calling Update, so a paused ability stays current but is
	/// not polled.
	/// </summary>
	public virtual void Pause (bool paused)
	{
		isPaused = paused; 
	}
    public virtual void OnAniOver()
    {
    }
}

/// <summary>
/// Checks a single target once: Update reports Failure if the target is missing or dead and Success
/// otherwise, so this ability never stays Running.
/// </summary>
public class AttackUnitAbility: Ability
{
	protected Pawn target;
	public AttackUnitAbility(NetAIAgent c) : base(c)
	{
	}

	public override bool Init(AbilityParam param)
	{
		base.Init(param);
		if (!(param is AttackUnitParam))
		{
			return false;
		}
		target = (param as AttackUnitParam).target;
		return true;
	}

	public override State Update()
	{
		return (target == null ||target.IsAlived == false) ? State.Failure : State.Success;
	}
}

/// <summary>
/// Waits for the spawn animation: Update stays Running until OnAniOver sets isOver.
/// </summary>
public class BornAbility : Ability
{
	protected bool isOver = false;
	public BornAbility(NetAIAgent owner)
	: base(owner)
	{
	}

	public override bool Init(AbilityParam param)
	{
		base.Init(param);
		return true;
	}

	public override bool Start ()
	{
		isOver = false;
		return true;
	}

	public override void OnAniOver()
	{
		// Only the room host marks the end, so on other clients this ability keeps returning
		// Running.
		if(GVEManager.Instance.IsRoomHost)
		{
			isOver = true;
		}
	}

	public override State Update()
	{
		if(isOver)
		{
			return State.Success;
		}
		return State.Running;
	}
}

/// <summary>
/// Moves the owner's transform directly, in straight segments between path points, without the
/// navigation agent; each segment takes its distance divided by moveSpeed seconds.
/// </summary>
public class FlyPathAbility : Ability
{
    /// <summary>
    /// path
    /// </summary>
    protected Vector3[] path = null;
    /// <summary>
    /// current index
    /// </summary>
    protected int curPathIdx = 0;
    /// <summary>
    /// if true then reset index 0 and recycle
    /// </summary>
    protected float moveSpeed = 0;
    protected bool isLoop = false;
    /// <summary>
    /// is moving
    /// </summary>
    protected bool isMoving = false;

    /// <summary>
    /// path start pos
    /// </summary>
    protected Vector3 startPos;
    /// <summary>
    /// cur dest pos
    /// </summary>
    protected Vector3 destPos;
    /// <summary>
    /// current move past time
    /// </summary>
    protected float curMoveTime;
    /// <summary>
    /// total move time
    /// </summary>
    protected float totalMoveTime;
    /// <summary>
    /// trans component
    /// </summary>
    protected Transform trans;

    public FlyPathAbility(NetAIAgent owner)
        : base(owner)
    {
    }

    public override bool Init(AbilityParam param)
    {
        base.Init(param);
        if (!(param is MovePathParam))
        {
            return false;
        }
        MovePathParam paramMovePath = (MovePathParam)param;
        isLoop = paramMovePath.isLoop;
        moveSpeed = paramMovePath.moveSpeed;
        path = paramMovePath.path;
        curPathIdx = paramMovePath.fromIndex;
        isMoving = false;
        return true;
    }

    public override bool Start()
    {
        isMoving = false;
        // An empty path fails Start and leaves isMoving false, so a later Update reports Failure.
        if (path.Length <= 0)
        {
            return false;
        }
        isMoving = true;

        trans = ((AIBehaviorAgent)owner).transform;

        SetNextTarget();
        return true;
    }

    public override State Update()
    {
        if (!isMoving)
        {
            return State.Failure;
        }
        if(isPaused)
        {
            return State.Running;
        }

        curMoveTime += Time.deltaTime;
        // Vector3.Lerp clamps its fraction to 0..1; e.g. a 10-unit segment at speed 5 lasts 2
        // seconds, and after 0.5 seconds the owner is a quarter of the way, 2.5 units along.
        trans.position = Vector3.Lerp(startPos, destPos, curMoveTime / totalMoveTime);
        if (curMoveTime >= totalMoveTime)
        {
            curPathIdx++;
            // 当前路线上的点还有？
            if (curPathIdx <= path.Length - 1)
            {
                SetNextTarget();
            }
            else
            {
                if (isLoop)
                {
                    // Here curPathIdx equals path.Length, so the modulo wraps it to the first
                    // point; with 4 points, index 4 becomes 0.
                    curPathIdx = curPathIdx % path.Length;
                    SetNextTarget();
                }
                else
                {
                    return State.Success;
                }
            }
        }else
        {
            trans.LookAt(destPos);
        }
        return State.Running;
    }

    public override void Stop()
    {
        isMoving = false;
        curPathIdx = -1;
    }

    private void SetNextTarget()
    {
        // With the owner inactive, the previous segment's start, destination and timing stay in
        // place, so Update keeps lerping toward the old destination.
        if (!((AIBehaviorAgent)owner).gameObject.activeSelf)
        {
            return;
        }
        startPos = trans.position;
        destPos = path[curPathIdx];
        curMoveTime = 0;
        totalMoveTime = Vector3.Distance(startPos, destPos) / moveSpeed;
    }
}

/// <summary>
/// Decides the owner's next actions rather than acting itself: on the room host it looks for an
/// enemy, then queues rotate-and-skill params for each skill that is in range and ready, or queues
/// a move to a bunker attack point.
/// </summary>
public class IdleAbility : Ability
{
    public IdleAbility(NetAIAgent owner)
        : base(owner)
    {
    }

    public override bool Init(AbilityParam param)
    {
        base.Init(param);
        return true;
    }

    public override bool Start()
    {
        return true;
    }
	    
    public override State Update()
    {
		// Non-host clients end the idle ability immediately and do no target search.
		if (!GVEManager.Instance.IsRoomHost) {
			return State.Success;
		}		
		
		HObject target = owner.SeekEnemy ();
		if(target == null)
		{
			return State.Running;
		}
		AIAgent pawnBot = (target as Pawn).AIAgent;
		if (pawnBot == null)
		{
			return State.Running;
		}

		bool inWeaponRange = false;
		bool hasReadySkill = false;
		// Every skill is checked, so several ready skills each queue their own rotate-then-use
		// pair, in skill order.
		for (int i = 0; i < owner._weaponManager.SkillList.Count; ++i) {
			float skillRange = owner._weaponManager.GetSkillRangeByIndex (i);
			HSkillRoutine skill = owner._weaponManager.SkillList [i];
			if (!skill._checkSkillRange || IsInSkillRange (target.gameObject, skillRange)) {
				inWeaponRange = true;
				if (skill.CanUse ()) {
					hasReadySkill = true;
					RotateToTargetParam param = new RotateToTargetParam ();
					param.target = pawnBot.AcOwner;
					owner.PushAbilityParam (param);

					UseSkillParam newparam = new UseSkillParam ();
					newparam.skillIndex = i;
					newparam.checkRange = false;
					newparam.target = pawnBot.AcOwner;
					newparam.targetPos = pawnBot.AcOwner.transform.position;
					owner.PushAbilityParam (newparam);
				}
			}
		}

		// In range with nothing ready, idling continues until a skill can be used; Success ends
		// idle so the queued pairs run next.
		if (inWeaponRange) {
			if(hasReadySkill)
				return State.Success;
			return State.Running;
		}

		// 飞行类怪物不需要走到目标位置，执行SeekEnemy进入索敌范围即可开始攻击
		if (owner.IsFly ()) {
			return State.Running;
		}
			
		Bunker targetBunker = null;		
		if(pawnBot is AIPlayerBase)
		{
			AIPlayerBase bot = pawnBot as AIPlayerBase;
			targetBunker = bot.CurrentBunker;
		}else if(pawnBot is AIPlayerOffline)
		{
			targetBunker = (pawnBot as AIPlayerOffline).CurBunker;
		}

		// 如果目标在掩体上，则攻击该掩体
		if (targetBunker != null) { 
			// Uses 80% of the first skill's range as the approach distance, e.g. a range of 5
			// gives 4.
			float skillRange = owner._weaponManager.GetSkillRangeByIndex (0) * 0.8f;
			MeleeAttackPoint point = targetBunker.GetUnoccupiedMeleeAttackPoint (owner.gameObject, pawnBot.gameObject, skillRange);
			if (point != null && owner.OnWillOccupyBunker (point)) {
				MovePosParam newparam = new MovePosParam ();
				newparam.type = NetAIAgent.AbilityType.MovePos;
				newparam.destPos = point.transform.position;
				newparam.timeLimit = -1;
				newparam.moveSpeed = owner.AcOwner.ConfigData.speed;

				if (owner != null) {
					owner.PushAbilityParam (newparam);	
				}

				// Failure ends this idle ability so the state machine dequeues the MovePos just
				// pushed.
				return State.Failure;
			}
		}


		return State.Running;
    }

	/// <summary>
	/// Compares squared distances to avoid a square root; with a range of 3, any offset whose
	/// sqrMagnitude is under 9 counts as in range.
	/// </summary>
	private bool IsInSkillRange(GameObject target, float skillRange)
	{
		return (target.transform.position - owner.transform.position).sqrMagnitude < skillRange * skillRange;
	}
}

/// <summary>
/// Walks a path through the bot's navigation move agent, issuing one MoveTo per point and advancing
/// when the agent reports that the move has ended.
/// </summary>
public class MovePathAbility : Ability
{
    protected Vector3[] path = null;
    protected int curPathIdx = -1;
    protected float moveSpeed = 3f;
    protected bool isMoving = false;
    protected bool isLoop = false;
    protected Vector3 destPos;

    private bool hasResetPath = false;

    public MovePathAbility(NetAIAgent owner)
        : base(owner)
    {
    }

    public override bool Init(AbilityParam param)
    {
        base.Init(param);
        if (!(param is MovePathParam))
        {
            return false;
        }

        MovePathParam paramMovePath = param as MovePathParam;
        path = paramMovePath.path;
        moveSpeed = paramMovePath.moveSpeed;
        isLoop = paramMovePath.isLoop;
        curPathIdx = paramMovePath.fromIndex;
        return true;
    }

    public override bool Start()
    {
        isMoving = false;
        // Fails when the path is empty or the owner has no move agent; isMoving stays false, so
        // Update returns Failure.
        if (path.Length <= 0||owner._botMoveAgent == null)
        {
            return false;
        }

        destPos = path[curPathIdx];

        owner._botMoveAgent.SetMoveSpeed(moveSpeed);
        owner._botMoveAgent.MoveTo(destPos);

        isMoving = true;

        return true;
    }

    public override State Update()
    {
        if (!isMoving)
        {
            return State.Failure;
        }

        if (owner._botMoveAgent.IsNavAgentMoveEnd())
        {
            // On the last point, looping wraps to the first: with 3 points, index 2 becomes
            // (2+1)%3 = 0.
            if (curPathIdx + 1 >= path.Length)
            {
                if (isLoop)
                {
                    curPathIdx = (curPathIdx + 1) % path.Length;
                    destPos = path[curPathIdx];
                    owner._botMoveAgent.MoveTo(destPos);
                }
                else
                {
                    return State.Success;
                }
            }
            else
            {
                curPathIdx = curPathIdx + 1;
                destPos = path[curPathIdx];
                owner._botMoveAgent.MoveTo(destPos);
            }
        }

        return State.Running;
    }

	/// <summary>
	/// Acts only on an ability that has started moving; pausing shuts off the nav mesh, and
	/// resuming restores the speed and re-issues MoveTo to the current point.
	/// </summary>
	public override void Pause (bool paused)
	{
		if (!isMoving) {
			return;
		}

		if (paused) {
			owner._botMoveAgent.DisableNavMesh ();
		} else {
			owner._botMoveAgent.SetMoveSpeed (moveSpeed);
			destPos = path [curPathIdx];
			owner._botMoveAgent.MoveTo (destPos);
		}
	}

    public override void Stop()
    {
        // The move agent is only told to stop when the owner object is active and the agent
        // component is enabled.
        if (owner.gameObject.activeSelf && owner._botMoveAgent.isActiveAndEnabled)
        {
            owner._botMoveAgent.StopMove();
        }
        curPathIdx = -1;
        isMoving = false;
    }
}
