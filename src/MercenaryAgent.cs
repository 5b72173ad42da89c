using UnityEngine;

/// <summary>
/// A squad mate that is not killed for good: after its death it can be reborn on the spot with
/// full hit points and its behaviour tree restarted.
/// </summary>
public class MercenaryAgent : LansquenetAgent
{
	/// <summary>
	/// Seconds between two looks for a better attack bunker.
	/// </summary>
	public int SeekAttackBunkerInterval = 5;

	public override void Reborn()
	{
		_acOwner._hitPoint.Reset(true);
		_acOwner._ragdollAgent.ResetRagdoll();
		AniAgent.Reable();
		_stateMech.LockState = false;
		_stateMech.SetNextState(AI_STATE.Idle, true);
		if (_acOwner.SelfUIAgent != null)
		{
			_acOwner.SelfUIAgent.ShowPanel();
		}
		Restart();
	}
}
