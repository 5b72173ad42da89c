// Stand-in for Behavior Designer's [Tooltip]: the hint shown for a task field.
using System;

namespace BehaviorDesigner.Runtime.Tasks
{
	/// <summary>A hint text on a task's field.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class TooltipAttribute : Attribute
	{
		public readonly string Tooltip;

		public TooltipAttribute(string tooltip)
		{
			Tooltip = tooltip;
		}
	}
}
