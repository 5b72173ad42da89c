using UnityEngine;

/// <summary>
/// Screen facts that layouts adjust to.
/// </summary>
public static class QualityUtils
{
	/// <summary>
	/// A tablet-shaped screen (an iPad's 4:3 or near it) rather than a phone's wide one.
	/// </summary>
	public static bool IsIPad
	{
		get { return Screen.height > 0 && (float)Screen.width / Screen.height < 1.5f; }
	}
}
