// Stand-in for HOTween's Vector3 path plugin: a polyline of points that a tweened position follows.
using UnityEngine;

namespace Holoville.HOTween.Plugins
{
	/// <summary>
	/// The points of a path (joined straight: Linear is the one shape the game asks for) and whether the target turns to face along it.
	/// </summary>
	public class PlugVector3Path
	{
		internal readonly Vector3[] points;
		internal bool orientToPath;

		public PlugVector3Path(Vector3[] p_path, PathType p_type)
		{
			points = p_path;
		}

		public PlugVector3Path OrientToPath()
		{
			orientToPath = true;
			return this;
		}

		/// <summary>The point at distance d along the points from index 'from' to index 'to', and the direction of the segment it lies on.</summary>
		internal Vector3 PointAt(int from, int to, float d, out Vector3 dir)
		{
			dir = Vector3.zero;
			for (int i = from; i < to; i++)
			{
				Vector3 seg = points[i + 1] - points[i];
				float len = seg.magnitude;
				if (len > 0f)
				{
					dir = seg / len;
				}
				if (d <= len || i == to - 1)
				{
					return len > 0f ? points[i] + dir * Mathf.Min(d, len) : points[i + 1];
				}
				d -= len;
			}
			return points[from];
		}

		internal float Length(int from, int to)
		{
			float len = 0f;
			for (int i = from; i < to; i++)
			{
				len += Vector3.Distance(points[i], points[i + 1]);
			}
			return len;
		}
	}
}
