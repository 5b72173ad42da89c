/// <summary>
/// Attack target.
/// </summary>
public class AttackUnitParam : AbilityParam
{
	public Pawn target;

	public AttackUnitParam()
	{
		type = NetAIAgent.AbilityType.AttackUnit;
	}
}
