// Stand-in for HOTween's callback type: what a tween calls when a step completes.
namespace Holoville.HOTween.Core
{
	/// <summary>A callback with no arguments, called by a tween.</summary>
	public delegate void TweenCallback();
}
