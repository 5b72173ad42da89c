using System;
using System.Collections.Generic;
using Ixvovik;

/// <summary>
/// The game's event bus: string-keyed events for the UI and battle code, and net events by channel
/// for messages that the TCP session receives. Handlers run on the caller's thread, in the order
/// they were registered.
/// </summary>
public static class EventDispatcher
{
	/// <summary>
	/// A handler of a string event; a non-null result tells the sender the event was handled.
	/// </summary>
	public delegate object[] OnEvent(bool hasCallback, params object[] options);

	/// <summary>
	/// A handler of a net channel; true claims the message.
	/// </summary>
	public delegate bool OnNetEvent(NTCommonData data);

	public delegate object[] OnEventCallBack(object[] options);

	static Dictionary<string, List<OnEvent>> _events = new Dictionary<string, List<OnEvent>>();
	static Dictionary<int, List<OnNetEvent>> _netEvents = new Dictionary<int, List<OnNetEvent>>();
	static Dictionary<string, List<OnEventCallBack>> _callBacks = new Dictionary<string, List<OnEventCallBack>>();

	public static void RegEvent(string eventName, OnEvent handler)
	{
		List<OnEvent> list;
		if (!_events.TryGetValue(eventName, out list))
		{
			list = new List<OnEvent>();
			_events[eventName] = list;
		}
		// A handler registered twice still runs once per send.
		if (!list.Contains(handler))
		{
			list.Add(handler);
		}
	}

	public static void UnRegEvent(string eventName, OnEvent handler)
	{
		List<OnEvent> list;
		if (_events.TryGetValue(eventName, out list))
		{
			list.Remove(handler);
		}
	}

	/// <summary>
	/// Calls every handler of the event and returns the last non-null result, or null when no
	/// handler is registered or none handled it.
	/// </summary>
	public static object[] SendEvent(string eventName, params object[] options)
	{
		return Dispatch(eventName, false, options);
	}

	/// <summary>
	/// Sends the event with hasCallback set and keeps the callback under the event's name: whenever
	/// a send of this kind comes back handled, every kept callback gets the result, until it is
	/// removed with UnRegCallBackEvent.
	/// </summary>
	public static void SendEventWithCallBack(string eventName, OnEventCallBack callBack, bool hasCallback, object[] options)
	{
		List<OnEventCallBack> list;
		if (!_callBacks.TryGetValue(eventName, out list))
		{
			list = new List<OnEventCallBack>();
			_callBacks[eventName] = list;
		}
		if (callBack != null && !list.Contains(callBack))
		{
			list.Add(callBack);
		}
		object[] result = Dispatch(eventName, hasCallback, options);
		if (result != null)
		{
			foreach (OnEventCallBack cb in list.ToArray())
			{
				cb(result);
			}
		}
	}

	public static void UnRegCallBackEvent(string eventName, OnEventCallBack callBack)
	{
		List<OnEventCallBack> list;
		if (_callBacks.TryGetValue(eventName, out list))
		{
			list.Remove(callBack);
		}
	}

	public static void RegNetEvent(int netId, OnNetEvent handler)
	{
		List<OnNetEvent> list;
		if (!_netEvents.TryGetValue(netId, out list))
		{
			list = new List<OnNetEvent>();
			_netEvents[netId] = list;
		}
		if (!list.Contains(handler))
		{
			list.Add(handler);
		}
	}

	public static void UnRegNetEvent(int netId, OnNetEvent handler)
	{
		List<OnNetEvent> list;
		if (_netEvents.TryGetValue(netId, out list))
		{
			list.Remove(handler);
		}
	}

	/// <summary>
	/// Hands the message to the channel's handlers until one claims it; returns whether one did.
	/// </summary>
	public static bool SendNetEvent(int netId, NTCommonData data)
	{
		List<OnNetEvent> list;
		if (!_netEvents.TryGetValue(netId, out list))
		{
			return false;
		}
		// A copy, since handlers register and unregister while they run.
		foreach (OnNetEvent handler in list.ToArray())
		{
			if (handler(data))
			{
				return true;
			}
		}
		return false;
	}

	static object[] Dispatch(string eventName, bool hasCallback, object[] options)
	{
		List<OnEvent> list;
		if (eventName == null || !_events.TryGetValue(eventName, out list))
		{
			return null;
		}
		object[] result = null;
		foreach (OnEvent handler in list.ToArray())
		{
			object[] ret = handler(hasCallback, options);
			if (ret != null)
			{
				result = ret;
			}
		}
		return result;
	}
}
