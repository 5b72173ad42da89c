/*
 * Each Update turns the owner toward the target on the horizontal plane by at most angleSpeed
 * degrees per second. It fails when the target is gone or dead.
 */
using UnityEngine;

/// <summary>
/// Turns the bot about its vertical axis toward a target; done once it faces it.
/// </summary>
public class RotateToTargetAbility : Ability
{
	protected Pawn target;
	protected float angleSpeed = 360f;

	public RotateToTargetAbility(NetAIAgent owner)
		: base(owner)
	{
	}

	public override bool Init(AbilityParam param)
	{
		base.Init(param);
		RotateToTargetParam p = param as RotateToTargetParam;
		if (p == null)
		{
			return false;
		}
		target = p.target;
		return true;
	}

	public override bool Start()
	{
		return target != null;
	}

	public override State Update()
	{
		if (target == null || !target.IsAlived)
		{
			return State.Failure;
		}
		Transform self = owner.transform;
		Vector3 dir = target.cachedTr.position - self.position;
		dir.y = 0;
		// Within 0.01 units there is no direction to face, so it succeeds at once.
		if (dir.sqrMagnitude < 0.0001f)
		{
			return State.Success;
		}
		Quaternion want = Quaternion.LookRotation(dir);
		// At 360 degrees per second and a 0.02 s frame, one step turns at most 7.2 degrees.
		self.rotation = Quaternion.RotateTowards(self.rotation, want, angleSpeed * Time.deltaTime);
		return Quaternion.Angle(self.rotation, want) < 1f ? State.Success : State.Running;
	}
}
