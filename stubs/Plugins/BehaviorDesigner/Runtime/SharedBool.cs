// Stand-in for Behavior Designer's SharedBool.
namespace BehaviorDesigner.Runtime
{
	/// <summary>A tree variable holding a flag.</summary>
	public class SharedBool : SharedVariable<bool>
	{
	}
}
