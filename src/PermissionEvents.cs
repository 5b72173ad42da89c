// Stand-in for the Android runtime-permission plugin: there is no permission dialog here, every
// permission counts as granted.
using System;

/// <summary>
/// Asks the platform for runtime permissions such as GET_ACCOUNTS before a platform login.
/// </summary>
public static class PermissionEvents
{
	public static bool hasSelfPermissions(string permission)
	{
		return true;
	}

	public static void requestPermissions(string permission, Action<bool> callback)
	{
		if (callback != null)
		{
			callback(true);
		}
	}
}
