// Stand-in for Behavior Designer's SharedFloat.
namespace BehaviorDesigner.Runtime
{
	/// <summary>A tree variable holding a number.</summary>
	public class SharedFloat : SharedVariable<float>
	{
	}
}
