// Stand-in for DOTween's shortcut extensions on engine objects (DOMove).
using UnityEngine;

namespace DG.Tweening
{
	/// <summary>
	/// Tween shortcuts called on a Transform.
	/// </summary>
	public static class ShortcutExtensions
	{
		/// <summary>Moves the transform's world position from where it is now to endValue over duration seconds.</summary>
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
		{
			Vector3 start = target.position;
			return new Tweener(duration, () => target != null, t => target.position = Vector3.Lerp(start, endValue, t));
		}
	}
}
