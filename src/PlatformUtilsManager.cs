// Stand-in for the platform game services (Google Play Games / Game Center): no platform account
// is signed in here, so logins answer failed and leaderboard scores are only logged.
using System;
using UnityEngine;

/// <summary>
/// The platform game-services account: sign-in, its token and name for the game server's login,
/// and the leaderboards for level and challenge score.
/// </summary>
public class PlatformUtilsManager : MonoBehaviour
{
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
	/// No platform account can sign in, so the callback always gets false.
	/// </summary>
	public void OnLogin(Action<bool> callback)
	{
		if (callback != null)
		{
			callback(false);
		}
	}

	public string GetToken()
	{
		return null;
	}

	public string GetUserName()
	{
		return string.Empty;
	}
}
