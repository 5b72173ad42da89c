// Stand-in for Behavior Designer's [TaskCategory]: the editor folder a task is listed under.
using System;

namespace BehaviorDesigner.Runtime.Tasks
{
	/// <summary>Names the category a task class belongs to.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class TaskCategoryAttribute : Attribute
	{
		public readonly string Category;

		public TaskCategoryAttribute(string category)
		{
			Category = category;
		}
	}
}
