/*
 * Turns a server JSON array into friend request records. LitJson fills each element's public
 * fields whose names match the JSON keys.
 */
using UnityEngine;
using LitJson;

public class FriendRequestSrvData
{
	public int id;
	public int type;
	public string message; 
	public string name;
	public string icon;
	public int from_id;

	public FriendRequestSrvData()
	{
		
	}

    public static FriendRequestSrvData[] CreateWithSrvJsonData(JsonData data)
    {
        FriendRequestSrvData[] info = JsonMapper.ToObject<FriendRequestSrvData[]>(data.ToJson());
        return info;
    }
}
