/// <summary>
/// Turn to face target.
/// </summary>
public class RotateToTargetParam : AbilityParam
{
	public Pawn target;

	public RotateToTargetParam()
	{
		type = NetAIAgent.AbilityType.RotateToTarget;
	}
}
