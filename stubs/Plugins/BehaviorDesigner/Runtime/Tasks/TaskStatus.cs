// Stand-in for Behavior Designer's task results.
namespace BehaviorDesigner.Runtime.Tasks
{
	/// <summary>What a task's update answers: done well, done badly, or still running.</summary>
	public enum TaskStatus
	{
		Failure,
		Success,
		Running
	}
}
