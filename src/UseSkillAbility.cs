using UnityEngine;

/// <summary>
/// Casts one of the bot's skills at a target and runs for the skill's whole duration; out of range
/// (when asked to check) or not ready, it fails.
/// </summary>
public class UseSkillAbility : Ability
{
	protected UseSkillParam skillParam;
	protected float endTime;

	public UseSkillAbility(NetAIAgent owner)
		: base(owner)
	{
	}

	public override bool Init(AbilityParam param)
	{
		base.Init(param);
		skillParam = param as UseSkillParam;
		return skillParam != null;
	}

	public override bool Start()
	{
		PVEWeaponManager weapons = owner._weaponManager;
		if (skillParam.skillIndex < 0 || skillParam.skillIndex >= weapons.SkillList.Count)
		{
			return false;
		}
		Vector3 targetPos = skillParam.target != null ? skillParam.target.cachedTr.position : skillParam.targetPos;
		if (skillParam.checkRange)
		{
			float range = weapons.GetSkillRangeByIndex(skillParam.skillIndex);
			if ((targetPos - owner.transform.position).sqrMagnitude > range * range)
			{
				return false;
			}
		}
		HSkillRoutine skill = weapons.SkillList[skillParam.skillIndex];
		if (!skill.CanUse())
		{
			return false;
		}
		skill.Cast(targetPos);
		endTime = Time.time + skill.TotalDuration;
		return true;
	}

	public override State Update()
	{
		if (Time.time < endTime && owner.AcOwner.IsAlived)
		{
			return State.Running;
		}
		return State.Success;
	}
}
