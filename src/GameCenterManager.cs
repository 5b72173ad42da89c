/*
 * Signs the local user in to the platform social service, where authentication only logs its
 * outcome. Level and challenge-score achievements are forwarded to native code. The achievements
 * list is cleared on each sign-in and on destroy.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;

/// <summary>
/// GameCenterManagerclass.  ios global game center api
/// </summary>
public class GameCenterManager : MonoBehaviour {

	List<IAchievement> achievements = new List<IAchievement>();

	public void Init()
	{
	}
	public void OnLogonGameCenter()
	{
		achievements.Clear ();
		Social.localUser.Authenticate(HandleAuthenticated);
	}
	void HandleAuthenticated(bool success)
	{
		if (success)
		{
			Debug.Log ("Authenticate success");
		}
		else
		{
			Debug.Log ("Authenticate failed");
		}
	}
	/// <summary>
	/// Static, so callers need no instance; the value goes straight to NativeInterface.
	/// </summary>
	public static void ReportLevelAchievement(int level)
	{
		NativeInterface.reportLevelAchievement (level);
	}

	public static void ReportChallengeScore(int score)
	{
		NativeInterface.reportChallengeScoreAchievement (score);
	}

	private void OnDestroy()
	{
		achievements.Clear ();
		achievements = null;
	}
}
