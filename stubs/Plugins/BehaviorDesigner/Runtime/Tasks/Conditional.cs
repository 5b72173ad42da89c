// Stand-in for Behavior Designer's Conditional: the base of tasks that test.
namespace BehaviorDesigner.Runtime.Tasks
{
	/// <summary>A task that checks a condition and answers Success or Failure.</summary>
	public abstract class Conditional : Task
	{
	}
}
