using UnityEngine;

/// <summary>
/// The worm boss: it dives under the ground and comes out at an attack position to throw bombs.
/// Breaking one of its limbs raises the BreakLimb boss event once, and stops its super bomb.
/// </summary>
public class AIBoss_Worm : BossAgent
{
	private bool _hasBroken;

	/// <summary>
	/// The attack position it comes out at next.
	/// </summary>
	public AIAttackPosition CurrBossAttackPoint { get; set; }

	public bool HasBroken
	{
		get { return _hasBroken; }
	}

	protected override void OnBorn()
	{
		_hasBroken = false;
		base.OnBorn();
		_acOwner.SelfUIAgent.ShowPanel();
	}

	public void BrokenLimb()
	{
		if (_hasBroken)
		{
			return;
		}
		_hasBroken = true;
		BossEvent = HAIEventFlag_Boss.BreakLimb;
		StateMech.SetNextState(AI_STATE.BrokenLimb, false);
	}

	protected override void OnTaskEnter(AI_STATE state)
	{
		switch (state)
		{
			case AI_STATE.Born:
				AniAgent.CrossFade("Base.Born", 0.1f);
				break;
			case AI_STATE.Dive:
				AniAgent.CrossFade("Base.Dive", 0.1f);
				break;
			case AI_STATE.CameOut:
				AniAgent.CrossFade("Base.CameOut", 0.1f);
				break;
			case AI_STATE.BrokenLimb:
				AniAgent.CrossFade("Base.BrokenLimb", 0.1f);
				break;
			case AI_STATE.EnterBreaking:
				AniAgent.CrossFade("Base.Breaking", 0.1f);
				break;
			default:
				base.OnTaskEnter(state);
				break;
		}
	}
}
