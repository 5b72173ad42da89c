// Stand-in for the Kochava analytics SDK: every tracked event is written to the log instead of
// being sent.
using UnityEngine;

/// <summary>
/// Reports the game's analytics events: registration, tutorial and level completion,
/// achievements, ad views and custom events.
/// </summary>
public class kochavaManager : MonoBehaviour
{
	public static kochavaManager Instance
	{
		get
		{
			return GameRoot.Instance != null ? GameRoot.Instance._koManager : null;
		}
	}

	public void Init()
	{
	}

	static void Track(string eventName, params object[] values)
	{
		Debug.Log(string.Format("[Kochava] {0}: {1}", eventName, string.Join(", ", values)));
	}

	public void KochavaUseCustom(string eventName, string info)
	{
		Track("Custom", eventName, info);
	}

	public void KochavaUseTutorialComplete(string userId, float duration, string name)
	{
		Track("TutorialComplete", userId, duration, name);
	}

	public void KochavaUseView(string userId, string count, string type, string name)
	{
		Track("View", userId, count, type, name);
	}

	public void KochavaUseLevelComplete(string userId, string levelId, string userLevel)
	{
		Track("LevelComplete", userId, levelId, userLevel);
	}

	public void KochavaUseAchievement(string userId, string userName, string achievementId)
	{
		Track("Achievement", userId, userName, achievementId);
	}

	public void KochavaUseRegistrationComplete(string userId, string userName, string info)
	{
		Track("RegistrationComplete", userId, userName, info);
	}
}
