using UnityEngine;

/// <summary>
/// Base of every scene object the battle addresses: pawns, agents, bunkers. Holds the network id
/// that PvP and co-op messages name it by; -1 until RegisterNetID.
/// </summary>
public class HObject : MonoBehaviour
{
	private int _netID = -1;

	public int NetID
	{
		get { return _netID; }
	}

	protected virtual void Awake()
	{
	}

	/// <summary>
	/// Records the id and makes the object findable through HObjectManager.GetObjByNetID.
	/// </summary>
	public virtual void RegisterNetID(int netID)
	{
		_netID = netID;
		Ixvovik.HObjectManager.Register(this);
	}
}
