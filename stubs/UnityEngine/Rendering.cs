// Stand-in for Unity's engine: renderers, meshes, particles and projectors keep their state and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Draws its object with materials: here it keeps its switch, order and materials.</summary>
	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		public Material[] materials { get; set; } = new Material[0];
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class ParticleSystemRenderer : Renderer
	{
	}

	/// <summary>A line through points: it keeps the points and colours.</summary>
	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[2];

		public bool useWorldSpace { get; set; } = true;
		public Color startColor { get; private set; } = Color.white;
		public Color endColor { get; private set; } = Color.white;

		public void SetVertexCount(int count) { Array.Resize(ref positions, Math.Max(count, 0)); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		public void SetPositions(Vector3[] newPositions) { Array.Copy(newPositions, positions, Math.Min(newPositions.Length, positions.Length)); }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
	}

	/// <summary>Holds the mesh a MeshRenderer would draw.</summary>
	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; } = new Mesh();
	}

	/// <summary>A particle effect: playing or not, and its start size.</summary>
	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public float startSize { get; set; } = 1f;

		public void Play() { Play(true); }
		/// <summary>Plays this system and, when asked, the systems of its children.</summary>
		public void Play(bool withChildren)
		{
			foreach (var p in Systems(withChildren)) p.isPlaying = true;
		}
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren)
		{
			foreach (var p in Systems(withChildren)) p.isPlaying = false;
		}
		IEnumerable<ParticleSystem> Systems(bool withChildren)
		{
			return withChildren ? gameObject.GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
		}
	}

	/// <summary>Projects a material onto the scene (shadows, target marks).</summary>
	public class Projector : Behaviour
	{
		public float orthographicSize { get; set; } = 2f;
	}
}
