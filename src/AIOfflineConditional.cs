/*
 * Two behavior tree conditions that query the AIOffline component on the same object, which each
 * finds once in OnAwake. AIOfflineHasSkill succeeds when HasSkill(_skillID) is true, and
 * AIOfflineSkillEnd succeeds when UseSkillEnd(_skillID) is true. Both fail when the object has no
 * AIOffline component.
 */
using UnityEngine;

using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

using Ixvovik;

/// <summary>
/// 离线数据是否有技能
/// </summary>
public class AIOfflineHasSkill : Conditional 
{
	protected AIOffline _aiOffline;

	public int _skillID;

	public override void OnAwake()
	{
		base.OnAwake();
		_aiOffline = transform.GetComponent<AIOffline>();
	}

	public override TaskStatus OnUpdate()
	{
		// A missing component gives Failure instead of an exception, so the tree moves on to its
		// other branches.
		if(_aiOffline == null)
		{
			return TaskStatus.Failure;
		}

		if(_aiOffline.HasSkill(_skillID))
		{
			return TaskStatus.Success;
		}
		return TaskStatus.Failure;
	}
}


/// <summary>
/// 离线数据是否保持着技能
/// </summary>
public class AIOfflineSkillEnd : Conditional 
{
	protected AIOffline _aiOffline;

	public int _skillID;

	public override void OnAwake()
	{
		base.OnAwake();
		_aiOffline = transform.GetComponent<AIOffline>();
	}

	public override TaskStatus OnUpdate()
	{
		if(_aiOffline == null)
		{
			return TaskStatus.Failure;
		}

		if(_aiOffline.UseSkillEnd(_skillID))
		{
			return TaskStatus.Success;
		}
		return TaskStatus.Failure;
	}

}
