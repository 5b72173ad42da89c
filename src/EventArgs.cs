using UnityEngine;

/// <summary>
/// 事件类基类，为了传事件参数方便添加
/// </summary>
public abstract class EventArgs
{
	/// <summary>
	/// Left for whoever raises the event to fill; the constructor sets nothing.
	/// </summary>
	public GameObject sender; // data from game object

	protected EventArgs()
	{

	}
}
