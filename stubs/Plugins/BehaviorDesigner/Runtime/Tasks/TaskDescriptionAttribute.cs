// Stand-in for Behavior Designer's [TaskDescription]: a task's description text.
using System;

namespace BehaviorDesigner.Runtime.Tasks
{
	/// <summary>Describes what a task class does.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class TaskDescriptionAttribute : Attribute
	{
		public readonly string Description;

		public TaskDescriptionAttribute(string description)
		{
			Description = description;
		}
	}
}
