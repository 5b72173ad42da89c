// Stand-in for HOTween's Tweener: moves a target's Vector3 property along a path's points over the engine's frames.
using System.Reflection;
using Holoville.HOTween.Plugins;
using UnityEngine;

namespace Holoville.HOTween
{
	/// <summary>
	/// A path tween. It plays the whole path, or the part set by UsePartialPath, at constant speed; at the end it calls the step callback,
	/// then dies unless AutoKill(false) kept it for another part. Pause stops it until the next UsePartialPath; disabled, it does not advance.
	/// </summary>
	public class Tweener
	{
		public bool enabled = true;

		internal bool killed;
		readonly object target;
		readonly PropertyInfo property;
		readonly float duration;
		readonly TweenParms parms;
		readonly PlugVector3Path path;
		int from;
		int to;
		float elapsed;
		bool paused;
		bool complete;

		internal Tweener(object target, float duration, TweenParms parms)
		{
			this.target = target;
			this.duration = duration;
			this.parms = parms;
			path = parms.path;
			property = target.GetType().GetProperty(parms.propName);
			from = 0;
			to = path.points.Length - 1;
			DG.Tweening.TweenRunner.Add(Step);
		}

		/// <summary>Plays only the path between waypoints p_waypointId0 and p_waypointId1, from its first point.</summary>
		public void UsePartialPath(int p_waypointId0, int p_waypointId1)
		{
			from = p_waypointId0;
			to = p_waypointId1;
			elapsed = 0f;
			paused = false;
			complete = false;
		}

		public void Pause()
		{
			paused = true;
		}

		bool Step(float dt)
		{
			if (killed || (target is Object o && o == null))
			{
				return false;
			}
			if (!enabled || paused || complete)
			{
				return true;
			}
			elapsed += dt;
			float length = path.Length(from, to);
			// Speed based: the duration is units a second, so the part takes its length divided by it.
			float seconds = parms.speedBased ? (duration > 0f ? length / duration : 0f) : duration;
			float share = seconds > 0f ? Mathf.Min(elapsed / seconds, 1f) : 1f;
			Vector3 dir;
			property.SetValue(target, path.PointAt(from, to, share * length, out dir));
			if (path.orientToPath && dir != Vector3.zero && target is Transform tr)
			{
				tr.rotation = Quaternion.LookRotation(dir);
			}
			if (share < 1f)
			{
				return true;
			}
			complete = true;
			parms.onStepComplete?.Invoke();
			// The callback may have started another part (UsePartialPath) or killed the tween.
			return !killed && (!complete || !parms.autoKill);
		}
	}
}
