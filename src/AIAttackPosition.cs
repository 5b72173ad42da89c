using UnityEngine;

/// <summary>
/// A spot a bot can attack from. A bot first reserves it (WillBeUsed, WillUsedObj) while it walks
/// there, then occupies it (Used); hidePoseType is the cover pose it takes there.
/// </summary>
public class AIAttackPosition : MonoBehaviour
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

	private ActionController _user;

	public ActionController User
	{
		get { return _user; }
	}

	public Vector3 GetPosition()
	{
		return transform.position;
	}

	public void Use(ActionController user)
	{
		_user = user;
		Used = true;
		WillBeUsed = false;
		WillUsedObj = user != null ? user.gameObject : null;
	}

	public void UnUse()
	{
		_user = null;
		Used = false;
		if (!WillBeUsed)
		{
			WillUsedObj = null;
		}
	}

	/// <summary>
	/// Frees the spot from both its reservation and its occupant.
	/// </summary>
	public void Clear()
	{
		_user = null;
		Used = false;
		WillBeUsed = false;
		WillUsedObj = null;
	}
}
