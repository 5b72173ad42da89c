using LitJson;
using UnityEngine;

/// <summary>
/// Passes on the events that the game server attaches to a reply ("event": {name: data, ...}):
/// each is sent through EventDispatcher as KeyPrefix + name, with its data as the one option.
/// </summary>
public class ServerEventManager : MonoBehaviour
{
	public static readonly string KeyPrefix = "SrvEvent_";

	public static ServerEventManager Instance
	{
		get
		{
			return GameRoot.Instance != null ? GameRoot.Instance.serverEventManager : null;
		}
	}

	public void Init()
	{
	}

	public void ParseEvent(JsonData events)
	{
		if (events == null || !events.IsObject)
		{
			return;
		}
		foreach (string name in events.Keys)
		{
			EventDispatcher.SendEvent(KeyPrefix + name, events[name]);
		}
	}
}
