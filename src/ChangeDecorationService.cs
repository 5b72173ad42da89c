/*
 * Changes the decorations a player wears in up to three slots. ToolUtil.SplitByEquals splits the
 * id parameter into slot numbers and prop ids. A first pass rejects the whole request with 1301 if
 * any slot is outside 1 to 3, or if any nonzero prop id has no player_decoration row. Only then
 * does a second pass write slot 1 to skin, 2 to hat and 3 to mask, and the changed player record
 * is returned as a sync update.
 */
using System;
using System.Collections.Generic;

using LitJson;  
using Ixvovik;


	public class ChangeDecorationService
	{
		public ChangeDecorationService()
		{
		}

		private static ChangeDecorationService _instance =null;

		public static ChangeDecorationService Instance
		{
			get
			{
				if (_instance==null)
				{
					_instance = new ChangeDecorationService();
				}
				return _instance;
			}
		}

		public void changeDecoration(Dictionary<string,string> requestParam, Action<JsonData> succ, Action<int> fail = null, Action<int> sysFail = null)
     	{
			
			JsonData retData = new JsonData();
			
			//changeDecorationParam
			string id;
			requestParam.TryGetValue("id", out id);
			string pid;
			requestParam.TryGetValue("pid", out pid);

			if(string.IsNullOrEmpty(id) || string.IsNullOrEmpty(pid)){
				retData["ec"] = 10000;
				DataManager.Instance.handleData(retData,true,false,succ);
				return;
			}
			
			Dictionary<string , string> params1 = ToolUtil.SplitByEquals(id);

			int intPid = System.Convert.ToInt32(pid);
			
			//查询玩家信息
			T_Player player = DAO<T_Player>.GetInfoWithCondition("player",new object[]{"id", intPid});
 			if(player == null){
 				retData["ec"] = 2;
				DataManager.Instance.handleData(retData,true,false,succ);
				return;
 			}
 			
			//检查各个装饰框是否有激活并有求id契合要求
      		foreach (KeyValuePair<string , string> entry in params1)                				        				
			{
    			
				// A prop id of 0 skips the ownership check, so 0 can be written into a slot.
				// Convert.ToInt32 throws on non-numeric keys or values.
				int propId = System.Convert.ToInt32(entry.Value);
				
				if(propId != 0){
					T_PlayerDecoration playerDecoration = DAO<T_PlayerDecoration>.GetInfoWithCondition("player_decoration",new object[]{"player_id", intPid, "prop_id", propId});				
					if(playerDecoration == null){
						retData["ec"] = 1301;
						DataManager.Instance.handleData(retData,true,false,succ);
						return ;				
					}
				}
				
				//检查装饰框类型是否越界
				int key = System.Convert.ToInt32(entry.Key);
				if(key < 1 || key > 3){
					retData["ec"] = 1301;
					DataManager.Instance.handleData(retData,true,false,succ);
					return ;						
				}
				
			}
			
			// Validation has already finished for every entry at this point, so a rejected request
			// leaves the player record unchanged.
			foreach (KeyValuePair<string , string> entry in params1)                				        				
			{
				
				int key = System.Convert.ToInt32(entry.Key);
				if(key == 1){
					player.skin = System.Convert.ToInt32(entry.Value);
				}else if(key == 2){
					player.hat =  System.Convert.ToInt32(entry.Value);
				}else if(key == 3){
					player.mask = System.Convert.ToInt32(entry.Value);
				}
			}
			retData["ec"] = 0;
			
			JsonData syncMap = new JsonData();
			JsonData updateArr = new JsonData();
			JsonData subData = new JsonData();
			subData["tbl"] = Constant.tbl_player;
			subData["data"] =player.ToString();
			updateArr.Add(subData);
			syncMap["update"] = updateArr;
			retData["sync"] = syncMap;		
			
			DataManager.Instance.handleData(retData,true,false,succ);
    	}
	}
