/// <summary>
/// Play the birth until its animation is over.
/// </summary>
public class BornParam : AbilityParam
{
	public BornParam()
	{
		type = NetAIAgent.AbilityType.Born;
	}
}
