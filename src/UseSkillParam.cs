using UnityEngine;

/// <summary>
/// Cast the skill at skillIndex on target (or at targetPos); checkRange asks for the range check.
/// </summary>
public class UseSkillParam : AbilityParam
{
	public int skillIndex;
	public bool checkRange = true;
	public Pawn target;
	public Vector3 targetPos;

	public UseSkillParam()
	{
		type = NetAIAgent.AbilityType.UseSkill;
	}
}
