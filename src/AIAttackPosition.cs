using UnityEngine;

/// <summary>
/// A spot a bot can attack from, the last way point of the route there. A bot first reserves it
/// (WillBeUsed, WillUsedObj) while it walks there, then occupies it (Used); hidePoseType is the
/// cover pose it takes there.
/// </summary>
public class AIAttackPosition : WayPoint
{
	public Bunker bunker;
	public EHiddenPoseType hidePoseType;
	public bool IsSpecialPos;

	[HideInInspector]
	public bool Used;
	[HideInInspector]
	public bool WillBeUsed;
	[HideInInspector]
	public GameObject WillUsedObj;

	/// <summary>
	/// Occupies the spot; it stays taken (WillBeUsed) for the others until it is left.
	/// </summary>
	public void Use(ActionController user)
	{
		Used = true;
		WillBeUsed = true;
		WillUsedObj = user != null ? user.gameObject : null;
	}

	public void UnUse()
	{
		Clear();
	}

	/// <summary>
	/// Frees the spot from both its reservation and its occupant.
	/// </summary>
	public void Clear()
	{
		Used = false;
		WillBeUsed = false;
		WillUsedObj = null;
	}
}
