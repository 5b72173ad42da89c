/*
 * Builds a user's id and token from a JSON object. headIcon always starts empty and is not read
 * from the data.
 */
using UnityEngine;

/// <summary>
/// 用户的具体信息
/// </summary>
public class UserInfo
{
	public int id;
	public string token;
	public string headIcon;

	public static UserInfo InitWithData(LitJson.JsonData data)
	{
		UserInfo info = new UserInfo();
		info.id = (int)data["id"];
		info.token = (string)data["token"];
		info.headIcon = string.Empty;
		return info;
	}
}
