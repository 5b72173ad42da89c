/// <summary>
/// Stand and look for something to attack.
/// </summary>
public class IdleParam : AbilityParam
{
	public IdleParam()
	{
		type = NetAIAgent.AbilityType.Idle;
	}
}
