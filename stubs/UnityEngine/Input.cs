// Stand-in for Unity's engine: Screen, and Input fed by the host (keys it presses, the finger it drags; no mouse here).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { Escape = 27, Home = 278 }

	/// <summary>One finger on the screen.</summary>
	public struct Touch
	{
		public Vector2 position { get; internal set; }
	}

	/// <summary>The screen the game thinks it draws on: a fixed landscape phone size.</summary>
	public static class Screen
	{
		public static int width { get; } = 1280;
		public static int height { get; } = 720;
	}

	/// <summary>Keys the host presses count as down during the next frame; the first touch is where the host's drag put it.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		static int pressFrame = -1;
		static Vector2 touch;
		static bool touched;

		/// <summary>Called by the host: the first finger is at that screen point.</summary>
		public static void Touch(Vector2 position) { touch = position; touched = true; }

		/// <summary>Called by the host: the key is down in the frame that runs next.</summary>
		public static void Press(KeyCode key)
		{
			if (pressFrame != Time.frameCount + 1) pressed.Clear();
			pressFrame = Time.frameCount + 1;
			pressed.Add(key);
		}

		public static bool GetKeyDown(KeyCode key) { return pressFrame == Time.frameCount && pressed.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static int touchCount { get { return touched ? 1 : 0; } }
		public static Touch GetTouch(int index) { return new Touch { position = touch }; }
	}
}
