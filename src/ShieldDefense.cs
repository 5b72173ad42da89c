/*
 * After the base cast logic, casting cross-fades the owner's animator to the pre-cast state and
 * plays the owner's hit sound; init and finish only defer to the base.
 */
using UnityEngine;
using Ixvovik;

public class ShieldDefense : HSkillRoutine
{
	public override void InitWithData(AIAgent owner, SkillBase skillBase, float skillPower, int sType)
	{
		base.InitWithData (owner, skillBase, skillPower, sType);
	}
	
	protected override void DoCast ()
	{
		base.DoCast ();
		_owner.AniAgent.CrossFade("Base.PreCastSkill");
		(_owner as AIBehaviorAgent).BSndEffect.PlayHit();
	}
	
	protected override void OnFinish ()
	{
		base.OnFinish ();
	}
}
