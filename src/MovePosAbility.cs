/*
 * Drives the owner's bot move agent toward a stored point. Init stores the target and speed, Start
 * applies them and records the start time, and Update reports success on arrival or timeout.
 * Pausing disables the nav mesh, and resuming re-issues the same destination.
 */
using UnityEngine;

/// <summary>
/// Walks the bot to one point by nav mesh; done on arrival, or when the time limit (if any) runs out.
/// </summary>
public class MovePosAbility : Ability
{
	protected Vector3 destPos;
	protected float moveSpeed;
	protected float timeLimit;
	protected float startTime;

	public MovePosAbility(NetAIAgent owner)
		: base(owner)
	{
	}

	public override bool Init(AbilityParam param)
	{
		base.Init(param);
		MovePosParam p = param as MovePosParam;
		if (p == null)
		{
			return false;
		}
		destPos = p.destPos;
		// Scaled once here, so a moveSpeed of 4 with speedFactor 1.5 gives 6.
		moveSpeed = p.moveSpeed * p.speedFactor;
		timeLimit = p.timeLimit;
		return true;
	}

	public override bool Start()
	{
		if (owner._botMoveAgent == null)
		{
			return false;
		}
		startTime = Time.time;
		owner._botMoveAgent.SetMoveSpeed(moveSpeed);
		owner._botMoveAgent.MoveTo(destPos);
		return true;
	}

	public override State Update()
	{
		// A timeLimit of zero or less means no limit. With startTime 10 and timeLimit 3, the move
		// ends at 13 even if the agent is still walking.
		if (owner._botMoveAgent.IsNavAgentMoveEnd() || (timeLimit > 0 && Time.time - startTime >= timeLimit))
		{
			return State.Success;
		}
		return State.Running;
	}

	public override void Pause(bool paused)
	{
		base.Pause(paused);
		if (paused)
		{
			owner._botMoveAgent.DisableNavMesh();
		}
		else
		{
			owner._botMoveAgent.MoveTo(destPos);
		}
	}

	public override void Stop()
	{
		if (owner.gameObject.activeSelf && owner._botMoveAgent.isActiveAndEnabled)
		{
			owner._botMoveAgent.StopMove();
		}
	}
}
