namespace Ixvovik
{
	/// <summary>
	/// Short logging calls over UnityEngine.Debug: D for debug, W for warnings, E for errors, each
	/// taking a format and its arguments. D can tint a message with a rich-text colour.
	/// </summary>
	public static class Log
	{
		public enum Color
		{
			red,
			lightblue
		}

		static string Format(string format, object[] args)
		{
			return args == null || args.Length == 0 ? format : string.Format(format, args);
		}

		public static void D(string format, params object[] args)
		{
			UnityEngine.Debug.Log(Format(format, args));
		}

		public static void D(Color color, string message)
		{
			UnityEngine.Debug.Log(string.Format("<color={0}>{1}</color>", color, message));
		}

		public static void W(string format, params object[] args)
		{
			UnityEngine.Debug.LogWarning(Format(format, args));
		}

		public static void E(string format, params object[] args)
		{
			UnityEngine.Debug.LogError(Format(format, args));
		}
	}
}
