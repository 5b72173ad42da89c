using System;
using System.Runtime.InteropServices;

/// <summary>
/// The game's bridge to the iOS native side (Game Center, StoreKit), linked into the app as
/// "__Internal". A native call answers later through NATIVE2CSHARPCALLBACK with the data handle it
/// was given, an error code and a text result.
/// </summary>
public static class NativeInterface
{
	public delegate void NATIVE2CSHARPCALLBACK(IntPtr data, int ec, string param);

	/// <summary>
	/// Answers with the Game Center player as JSON {playerID, alias}.
	/// </summary>
	[DllImport("__Internal")]
	public static extern void getGSUserIDWithCallback(NATIVE2CSHARPCALLBACK callback, IntPtr data);

	/// <summary>
	/// Looks up the StoreKit products named in param and answers with their details.
	/// </summary>
	[DllImport("__Internal")]
	public static extern void getSKProductInfoWithCallback(string param, NATIVE2CSHARPCALLBACK callback, IntPtr data);

	[DllImport("__Internal")]
	public static extern void reportLevelAchievement(int level);

	[DllImport("__Internal")]
	public static extern void reportChallengeScoreAchievement(int score);
}
