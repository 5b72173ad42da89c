using UnityEngine;

/// <summary>
/// Walk to destPos at moveSpeed * speedFactor; a timeLimit of -1 means no time limit.
/// </summary>
public class MovePosParam : AbilityParam
{
	public Vector3 destPos;
	public float timeLimit = -1;
	public float moveSpeed;
	public float speedFactor = 1;

	public MovePosParam()
	{
		type = NetAIAgent.AbilityType.MovePos;
	}
}
