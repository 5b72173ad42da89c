/*
 * Builds item requests and sends them on the PvP connection. One request asks for an item of a
 * given type to be spawned at a net ID; the other reports which actor picked up an item. Both wrap
 * the request in NTCommonData with the same fixed net ID, 150, which PvpItemsManager also
 * registers for.
 */
using UnityEngine;

namespace Ixvovik
{
	public class ItemsSender
	{
		public void SendCreateItem(int itemType, int netID)
		{
			Debug.Log("sendCreate item");
			Protocol.MatchItemsSpawnReq req = new Protocol.MatchItemsSpawnReq();
			req.common = new Protocol.NTCommon();
			req.common.netId = 150;
			req.itemType = itemType;
			req.netID = netID;
			NTCommonData commonData = new NTCommonData();
			commonData._dataID = (int)DataMapping.CMatchItemsSpawnReq;
			commonData._data = req;
			commonData._netID = 150;
			NetworkManager.Instance.SendCurrentConnectDataToPvp (commonData);
		}

		public void SendPickupItem(int itemType, int netID, int actorNetID)
		{
			Debug.Log("SendPickupItem:" + netID);
			Protocol.MatchItemsPickupReq req = new Protocol.MatchItemsPickupReq();
			req.common = new Protocol.NTCommon();
			req.common.netId = 150;
			req.netID = netID;
			req.itemType = itemType;
			req.actorID = actorNetID;
			NTCommonData commonData = new NTCommonData();
			commonData._dataID = (int)DataMapping.CMatchItemsPickupReq;
			commonData._data = req;
			commonData._netID = 150;
			NetworkManager.Instance.SendCurrentConnectDataToPvp (commonData);
		}
	}

}
