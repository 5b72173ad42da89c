// Stand-in for HOTween's tween settings, filled by chained calls and read by HOTween.To.
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

namespace Holoville.HOTween
{
	/// <summary>
	/// Which property of the target is tweened along which path, the step callback, whether the duration is a speed, and whether the tween dies when done.
	/// </summary>
	public class TweenParms
	{
		internal string propName;
		internal PlugVector3Path path;
		internal TweenCallback onStepComplete;
		internal bool speedBased;
		internal bool autoKill = true;

		public TweenParms Prop(string p_propName, PlugVector3Path p_plugin)
		{
			propName = p_propName;
			path = p_plugin;
			return this;
		}

		public TweenParms OnStepComplete(TweenCallback p_function)
		{
			onStepComplete = p_function;
			return this;
		}

		public TweenParms SpeedBased(bool p_speedBased)
		{
			speedBased = p_speedBased;
			return this;
		}

		public TweenParms AutoKill(bool p_active)
		{
			autoKill = p_active;
			return this;
		}
	}
}
