using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Ixvovik;

/// <summary>
/// The game server's broadcast messages (a player got a top weapon, a rank, a VIP level). After
/// login it asks for them every five minutes; a player's own feat asks at once. Only the online
/// mode has a server to ask.
/// </summary>
public class BroadcastManager : MonoBehaviour
{
	const float AutoUpdateInterval = 300f;

	public List<BroadcastMsg> msgs = new List<BroadcastMsg>();

	public static BroadcastManager Instance
	{
		get
		{
			return GameRoot.Instance != null ? GameRoot.Instance.broadcastManager : null;
		}
	}

	public void Init()
	{
		msgs.Clear();
	}

	/// <summary>
	/// Starts the periodic update once the player is logged in.
	/// </summary>
	public void UnLockAutoUpdate()
	{
		CancelInvoke("ReqUpdateBroadcastMsg");
		InvokeRepeating("ReqUpdateBroadcastMsg", 0f, AutoUpdateInterval);
	}

	public void ReqUpdateBroadcastMsg()
	{
		if (GameRoot.netStatVersion != 1 || !GameRoot.HasNetWork)
		{
			return;
		}
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("pid", UserRoleManager.Instance.userRoleInfo.srvData.id.ToString());
		HttpManager.Instance.SendInBackground(UIURLDefs.BroadcastList, "get", param, OnUpdateSucc);
	}

	void OnUpdateSucc(JsonData data)
	{
		msgs.Clear();
		if (data == null || !data.IsArray)
		{
			return;
		}
		for (int i = 0; i < data.Count; i++)
		{
			JsonData item = data[i];
			BroadcastMsg msg = new BroadcastMsg();
			msg.type = (BroadcastMsgType)(int)item["type"];
			msg.time = (int)item["time"];
			msg.param1 = item["param1"].ToString();
			msg.param2 = item["param2"].ToString();
			msg.param3 = item["param3"].ToString();
			msgs.Add(msg);
		}
	}
}
