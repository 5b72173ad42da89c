// Stand-in for Behavior Designer's SharedInt.
namespace BehaviorDesigner.Runtime
{
	/// <summary>A tree variable holding a whole number.</summary>
	public class SharedInt : SharedVariable<int>
	{
	}
}
