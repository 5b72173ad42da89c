// Stand-in for Behavior Designer's SharedGameObject.
namespace BehaviorDesigner.Runtime
{
	/// <summary>A tree variable holding an object.</summary>
	public class SharedGameObject : SharedVariable<UnityEngine.GameObject>
	{
	}
}
