// Stand-in for Unity's engine: Debug, writing to the console (standard error); drawing calls draw nothing.
using System;

namespace UnityEngine
{
	public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

	/// <summary>Console logging; every message also goes to Application.logMessageReceived.</summary>
	public static class Debug
	{
		static void Write(LogType type, object message, string stack)
		{
			var text = message?.ToString() ?? "Null";
			Console.Error.WriteLine(type == LogType.Log ? text : type + ": " + text);
			if (type == LogType.Exception && stack != null) Console.Error.WriteLine(stack);
			Application.Report(text, stack ?? "", type);
		}

		public static void Log(object message) { Write(LogType.Log, message, null); }
		public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
		public static void LogError(object message) { Write(LogType.Error, message, null); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
	}

	/// <summary>Scene-view drawing in the editor: keeps its colour and draws nothing.</summary>
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}
}
