// Stand-in for the platform game services (Google Play Games / Game Center): the platform account
// signed in on this device is the one a setting names (the Player's --platform-account option); with
// none, logins answer failed. Leaderboard scores are only logged.
using System;
using UnityEngine;

/// <summary>
/// The platform game-services account: sign-in, its token and name for the game server's login,
/// and the leaderboards for level and challenge score.
/// </summary>
public class PlatformUtilsManager : MonoBehaviour
{
	/// <summary>
	/// The platform account signed in on this device, or null when none is.
	/// </summary>
	public static string SignedInAccount;

	public static PlatformUtilsManager Instance
	{
		get
		{
			return GameRoot.Instance != null ? GameRoot.Instance.platformManager : null;
		}
	}

	public void Init()
	{
	}

	/// <summary>
	/// Reports the value to the leaderboard of the type.
	/// </summary>
	public static void UpdateAchievement(AchievementType type, int value)
	{
		Debug.Log(string.Format("[PlatformUtils] leaderboard {0} = {1}", type, value));
	}

	/// <summary>
	/// The callback gets whether a platform account is signed in.
	/// </summary>
	public void OnLogin(Action<bool> callback)
	{
		if (callback != null)
		{
			callback(SignedInAccount != null);
		}
	}

	/// <summary>
	/// The signed-in account's token for the game server's login: the account itself.
	/// </summary>
	public string GetToken()
	{
		return SignedInAccount;
	}

	public string GetUserName()
	{
		return SignedInAccount ?? string.Empty;
	}
}
