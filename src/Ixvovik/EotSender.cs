/*
 * Batches id/value pairs in two parallel lists that AddEotData keeps aligned, and SendEotData
 * ships them as one MatchEotAttributeReq on the PvP connection and then clears both; nothing is
 * sent when the lists are empty.
 */
using UnityEngine;
using System.Collections.Generic;
using Ixvovik.Protocol;

namespace Ixvovik{
	public class EotSender{
		List<int> idList = new List<int>();
		List<int> varList = new List<int>();
		public void AddEotData(int id, int value){
			idList.Add (id);
			varList.Add (value);
		}
		public void SendEotData(){
			if (idList.Count == 0) return;
			MatchEotAttributeReq req = new MatchEotAttributeReq();
			req.common = new NTCommon();
			req.common.netId = 1;
			req.value.AddRange(varList);
			req.netID.AddRange(idList);
			
			NTCommonData commonData = new NTCommonData();
			commonData._dataID = (ushort)DataMapping.CMatchEotAttributeReq;
			commonData._data = req;
			commonData._netID = 1;
			NetworkManager.Instance.SendCurrentConnectDataToPvp(commonData);
			idList.Clear();
			varList.Clear();
		}
	}
}
