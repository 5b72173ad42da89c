using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Data the client keeps only while it runs: when each friend was last invited to a match, so the
/// invite buttons can wait out their cool-down.
/// </summary>
public class ClientTempDataManager : MonoBehaviour
{
	Dictionary<int, int> _inviteFriendPKTimes = new Dictionary<int, int>();

	public static ClientTempDataManager Instance
	{
		get
		{
			return GameRoot.Instance != null ? GameRoot.Instance.clientTempDataManager : null;
		}
	}

	public void Init()
	{
		_inviteFriendPKTimes.Clear();
	}

	/// <summary>
	/// Seconds since 1970 (UTC, server time) of the last invite to the friend; 0 when never.
	/// </summary>
	public int GetLastTimeWithInviteFriendPK(int friendId)
	{
		int time;
		return _inviteFriendPKTimes.TryGetValue(friendId, out time) ? time : 0;
	}

	/// <summary>
	/// Records an invite to the friend at the time given, or now for -1.
	/// </summary>
	public void UpdateLastTimeForInviteFriendPK(int friendId, int time)
	{
		if (time == -1)
		{
			time = (int)(TimeUtil.GetUtcTimeNow() - new System.DateTime(1970, 1, 1, 0, 0, 0)).TotalSeconds;
		}
		_inviteFriendPKTimes[friendId] = time;
	}
}
