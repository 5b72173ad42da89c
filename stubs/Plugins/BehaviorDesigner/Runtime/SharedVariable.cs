// Stand-in for Behavior Designer's SharedVariable: a named value a tree's tasks share, set by the game's code.
namespace BehaviorDesigner.Runtime
{
	/// <summary>A tree variable whose value can be set without knowing its type.</summary>
	public abstract class SharedVariable
	{
		public abstract void SetValue(object value);
	}
}
