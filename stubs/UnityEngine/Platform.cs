// Stand-in for Unity's engine: device services — movies, the Android Java bridge, web downloads, asset bundles.
using System;
using System.Collections;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum FullScreenMovieControlMode { CancelOnInput = 2 }
	public enum FullScreenMovieScalingMode { AspectFill = 2 }

	/// <summary>Phone features: a movie has no screen here, so it is reported on the console and ends at once.</summary>
	public static class Handheld
	{
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			Console.WriteLine("PlayFullScreenMovie " + path);
			return true;
		}
	}

	/// <summary>The device: each copy of the program's folder counts as one phone, named by a hash of its path.</summary>
	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get { return BitConverter.ToString(System.Security.Cryptography.SHA1.HashData(Encoding.UTF8.GetBytes(AppContext.BaseDirectory))).Replace("-", "").ToLowerInvariant(); }
		}
	}

	/// <summary>A Java object on Android. There is no Java machine here: every call answers its type's default.</summary>
	public class AndroidJavaObject : IDisposable
	{
		public T Call<T>(string methodName, params object[] args) { return default(T); }
		public T Get<T>(string fieldName) { return default(T); }
		public void Dispose() { }
	}

	/// <summary>A Java class on Android; see AndroidJavaObject.</summary>
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }

		public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
		public T GetStatic<T>(string fieldName) { return default(T); }
	}

	/// <summary>A download a coroutine can wait for. Local files (a path or file:// address) are read; the
	/// stand-in reaches no web server, so other addresses end at once with an error and no data.</summary>
	public class WWW : IEnumerator
	{
		public WWW(string url)
		{
			this.url = url;
			var path = url.StartsWith("file://") ? url.Substring(7) : url.Contains("://") ? null : url;
			if (path != null && File.Exists(path)) bytes = File.ReadAllBytes(path);
			else error = path == null ? "No web access in this player: " + url : "File not found: " + path;
		}

		public string url { get; private set; }
		public bool isDone { get { return true; } }
		public string error { get; private set; }
		public byte[] bytes { get; private set; } = new byte[0];
		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		object IEnumerator.Current { get { return null; } }
		bool IEnumerator.MoveNext() { return !isDone; }
		void IEnumerator.Reset() { }
	}

	/// <summary>A bundle of Unity assets. Its binary format is Unity's own and is not read here: a bundle holds no assets.</summary>
	public class AssetBundle : Object
	{
		public static AssetBundle LoadFromMemory(byte[] binary) { return new AssetBundle(); }
		public string[] GetAllAssetNames() { return new string[0]; }
		public Object LoadAsset(string name) { return null; }
		public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
	}
}
