using UnityEngine;

/// <summary>
/// Walk the points of path from fromIndex, over and over when isLoop.
/// </summary>
public class MovePathParam : AbilityParam
{
	public Vector3[] path = new Vector3[0];
	public int fromIndex;
	public bool isLoop;
	public float moveSpeed;

	public MovePathParam()
	{
		type = NetAIAgent.AbilityType.MovePath;
	}
}
