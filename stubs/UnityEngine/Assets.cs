// Stand-in for Unity's engine: assets (textures, sprites, materials, fonts, text, sound clips, meshes); they
// keep their data and draw or sound nothing.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public enum TextureFormat { RGB24 = 3 }
	public enum SpriteMeshType { FullRect, Tight }

	/// <summary>An image's size.</summary>
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	/// <summary>An image in memory; LoadImage reads the size of a PNG or JPEG.</summary>
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24) return false;
			if (data[0] == 0x89 && data[1] == (byte)'P')
			{
				width = Big(data, 16);
				height = Big(data, 20);
				return true;
			}
			for (int i = 2; data[0] == 0xFF && i + 9 < data.Length;)
			{
				if (data[i] != 0xFF) return false;
				var marker = data[i + 1];
				if (marker >= 0xC0 && marker <= 0xC3)
				{
					height = data[i + 5] << 8 | data[i + 6];
					width = data[i + 7] << 8 | data[i + 8];
					return true;
				}
				i += 2 + (data[i + 2] << 8 | data[i + 3]);
			}
			return false;
		}

		static int Big(byte[] d, int at) { return d[at] << 24 | d[at + 1] << 16 | d[at + 2] << 8 | d[at + 3]; }
	}

	/// <summary>A part of a texture shown by UI images.</summary>
	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
		{
			return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), name = texture?.name };
		}
	}

	/// <summary>A shader, known by its name.</summary>
	public class Shader : Object
	{
	}

	/// <summary>A material: its shader and colour.</summary>
	public class Material : Object
	{
		public Shader shader { get; set; } = new Shader { name = "Standard" };
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public void SetFloat(string name, float value) { floats[name] = value; }
	}

	/// <summary>A font for UI text.</summary>
	public class Font : Object
	{
	}

	/// <summary>A text file under Resources.</summary>
	public class TextAsset : Object
	{
		readonly byte[] data;

		TextAsset() : this(new byte[0]) { }
		internal TextAsset(byte[] data) { this.data = data; }

		public string text { get { return new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF'); } }
		public override string ToString() { return text; }
	}

	/// <summary>A sound; only its length matters here.</summary>
	public class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	/// <summary>Geometry a MeshFilter holds: vertices, triangles and texture coordinates.</summary>
	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public int[] triangles { get; set; } = new int[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Vector3[] normals { get; private set; } = new Vector3[0];

		/// <summary>Each vertex's normal: the normalized sum of its triangles' face normals.</summary>
		public void RecalculateNormals()
		{
			var n = new Vector3[vertices.Length];
			for (int i = 0; i + 2 < triangles.Length; i += 3)
			{
				int a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
				var f = Vector3.Cross(vertices[b] - vertices[a], vertices[c] - vertices[a]);
				n[a] += f;
				n[b] += f;
				n[c] += f;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			normals = n;
		}
	}

	/// <summary>A data asset the game defines by subclassing.</summary>
	public class ScriptableObject : Object
	{
	}
}
