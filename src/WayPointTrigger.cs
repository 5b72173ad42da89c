using UnityEngine;
using Ixvovik;

/// <summary>
/// Placed on a way point: when a mover reaches it, the agent of the moving object is told
/// triggerType, with param as its option when one is set.
/// </summary>
public class WayPointTrigger : MonoBehaviour
{
	public WayPointTriggerType triggerType;
	public float param;

	public virtual void OnTrigger(WayPoint point, GameObject mover)
	{
		AIAgent agent = mover.GetComponent<AIAgent>();
		if (agent == null)
		{
			return;
		}
		if (param > 0)
		{
			agent.OnWayPointTrigger(triggerType, point, param);
		}
		else
		{
			agent.OnWayPointTrigger(triggerType, point);
		}
	}
}
