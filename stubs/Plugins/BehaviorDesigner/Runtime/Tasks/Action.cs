// Stand-in for Behavior Designer's Action: the base of tasks that act.
namespace BehaviorDesigner.Runtime.Tasks
{
	/// <summary>A task that does something in the world.</summary>
	public abstract class Action : Task
	{
	}
}
