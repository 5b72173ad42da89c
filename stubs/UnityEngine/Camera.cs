// Stand-in for Unity's engine: Camera, a perspective projection onto the fixed Screen; it renders nothing.
using System;
using System.Linq;

namespace UnityEngine
{
	/// <summary>A view into the scene: converts between world, viewport and screen points.</summary>
	public class Camera : Behaviour
	{
		/// <summary>
		/// Maps points between world, viewport and screen using the camera's transform, its field
		/// of view or orthographic size, and the fixed Screen size.
		/// </summary>
		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		/// <summary>
		/// Read-only here and always taken from Screen, unlike Unity, where aspect can be set.
		/// </summary>
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				return Engine.SceneObjects().Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
					.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
			}
		}

		/// <summary>Half the view's height and width at distance 1 (or absolute, when orthographic).</summary>
		Vector2 HalfExtent
		{
			get
			{
				var h = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
				return new Vector2(h * aspect, h);
			}
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			var local = transform.InverseTransformDirection(position - transform.position);
			var e = HalfExtent;
			var d = orthographic || Math.Abs(local.z) < 1e-6f ? 1f : local.z;
			return new Vector3((local.x / (d * e.x) + 1f) * 0.5f, (local.y / (d * e.y) + 1f) * 0.5f, local.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			var e = HalfExtent;
			var d = orthographic ? 1f : position.z;
			var local = new Vector3((position.x * 2f - 1f) * e.x * d, (position.y * 2f - 1f) * e.y * d, position.z);
			return transform.position + transform.rotation * local;
		}
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			var v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
		}
		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
		}
		public Ray ScreenPointToRay(Vector3 position)
		{
			var far = ScreenToWorldPoint(new Vector3(position.x, position.y, 1f));
			var origin = orthographic ? far - transform.forward : transform.position;
			return new Ray(origin, far - origin);
		}
	}
}
