/*
 * Lists shop goods for a player. For each comma-separated shop type it loads the PurchaseItem rows
 * of the given store type. For each item it returns the item id together with how many the player
 * has bought under that item's limit. For limited items with a time window, a purchase record
 * whose buy time falls outside the window is deleted, which resets the count.
 */
using System;
using LitJson;
using System.Collections.Generic;
using Ixvovik;
using Protocol;
	public class GetShopListService
	{
		public GetShopListService(){}

		private static GetShopListService _instance = null;
		public static GetShopListService Instance
		{
			get
			{
				if(_instance == null){
					_instance = new GetShopListService();
				}
				return _instance;
			}
		}
	
		public void shopList(Dictionary<string,string> requestParam,Action<JsonData> succ,Action<int> fail =null,Action<int> sysFail = null){
            JsonData result = new JsonData ();
			string pid;
			requestParam.TryGetValue("pid", out pid);
			// "type" and "stype" default to "0" when they are absent from the request.
			string storeType = requestParam.ContainsKey("type") ? requestParam["type"]:"0";
			string shop_type = requestParam.ContainsKey("stype") ? requestParam["stype"]:"0";
			if(ToolUtil.isEmpty(pid) || ToolUtil.isEmpty(storeType)  || ToolUtil.isEmpty(shop_type)){
                result["ec"] = (int)error_code.ILLEGAL_PARAMETERS;
				DataManager.Instance.handleData(result, true, false, succ);
                return;
            }
            int playerId = int.Parse(pid);
            // 获得玩家信息
            T_Player pe = DAO<T_Player>.GetInfoWithCondition("player",new object[]{"id",playerId});
            if(pe == null){
                result["ec"] = (int)error_code.PLAYER_NOT_EXIST;
				DataManager.Instance.handleData(result, true, false, succ);
                return;
            }
            result["ec"] = (int)error_code.SUCCESS;
            result["em"] = string.Empty;
            JsonData data = new JsonData();
            List<PurchaseItem> goods = new List<PurchaseItem>();
			// Example: stype "1,3" runs two queries, one per shop type; a part that does not parse
			// as an integer is skipped, and so is every part if the store type does not parse.
			string[] types = shop_type.Split(',');
			foreach(string str in types){
				int storeTypeValue, shopTypeValue;
				if(!int.TryParse(storeType, out storeTypeValue) || !int.TryParse(str, out shopTypeValue)){
					continue;
				}
				List<PurchaseItem> lst = DAO<PurchaseItem>.GetInfosWithSql("select * from PurchaseItem where store_type="+storeTypeValue+" and shop_type="+shopTypeValue);
				goods.AddRange(lst);
			}
				
			foreach(PurchaseItem one in goods){
                JsonData temp = new JsonData();
                // Items with limit 0 always report 0 bought. For limited items, no record gives 0,
                // and a record with no window (start or end is 0) gives its totalNum. A record
                // bought inside [start, end) also gives totalNum. A record bought outside the
                // window is deleted and reported as 0.
                if(one.limit != 0){
                    //计算商品是否为精彩活动，并且已经过期，如果过期则清空playerPurchaseRecord中的这记录
                    T_PlayerPuchaseLimitRecord purRec = DAO<T_PlayerPuchaseLimitRecord>.GetInfoWithCondition("player_puchase_limit_record",new object[]{"player_id",playerId,"prop_id",one.id});
                    if(purRec != null){
                        if(!(one.start == 0 || one.end == 0)){
                            if(purRec.buyTime >= one.start && purRec.buyTime < one.end){
                                temp.Add(one.id);
                                temp.Add(purRec.totalNum);
                            }else{
                                DataStoreSinge.Instance.excuteSql("delete from player_puchase_limit_record where player_id="+playerId+" and prop_id="+one.id);
                                temp.Add(one.id);
                                temp.Add(0);
                            }
                        }else{
                            temp.Add(one.id);
                            temp.Add(purRec.totalNum);
                        }
                    }else{
                        temp.Add(one.id);
                        temp.Add(0);
                    }
                }else{
                    temp.Add(one.id);
                    temp.Add(0);
                }
				
				// Each entry is a two-element array of id and count.
				data.Add(temp);
            }
            result["data"] = data;
			DataManager.Instance.handleData(result, true, false, succ);
        }
    }
