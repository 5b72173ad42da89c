/*
 * Handles an equipment upgrade request. It validates the request and the player, reads the level
 * of one of five equipment slots, and charges gold, diamonds and materials for the next level. In
 * one-key mode it keeps adding levels while the player can still pay. Every refusal writes an
 * error code into the reply and passes it to DataManager.handleData, and so does success. The
 * level and money changes are made on entity objects fetched through DAO, and a sync map built
 * from those entities tells the client which of its tables to update.
 */
using System;
using LitJson;
using System.Collections.Generic;
using Ixvovik;
using Protocol;
	public class EquipUpgradeService
	{
		public EquipUpgradeService(){}

		private static EquipUpgradeService _instance = null;
		/// <summary>
		/// Lazily created shared instance; the first access builds it.
		/// </summary>
		public static EquipUpgradeService Instance
		{
			get
			{
				if(_instance == null){
					_instance = new EquipUpgradeService();
				}
				return _instance;
			}
		}
	
		/// <summary>
		/// Expects the string parameters "type" (slot 1 to 5), "op" (1 for one-key upgrade, any
		/// other value for a single level) and "pid" (player id); a non-numeric value makes
		/// Convert.ToInt32 throw rather than return an error code.
		/// </summary>
		public void equipUpgrade(Dictionary<string,string> requestParam,Action<JsonData> succ){
			string strType, strOp, strPid;
            JsonData data = new JsonData ();
			requestParam.TryGetValue("type", out strType);
			requestParam.TryGetValue("op", out strOp);
			requestParam.TryGetValue("pid", out strPid);

			if(string.IsNullOrEmpty(strType) || string.IsNullOrEmpty(strOp) || string.IsNullOrEmpty(strPid)){
				data["ec"] = (int)error_code.ILLEGAL_PARAMETERS;
				DataManager.Instance.handleData(data, true, false, succ);
				return;
			}
		
			int type = Convert.ToInt32(strType);
			int op = Convert.ToInt32(strOp);
			int pid = Convert.ToInt32(strPid);
            T_PlayerForce pfe = null;
            T_Player pe = DAO<T_Player>.GetInfoWithCondition("player", new object[]{"id",pid});

			if(pe == null){
				data["ec"] = (int)error_code.PLAYER_NOT_EXIST;
				DataManager.Instance.handleData(data, true, false, succ);
				return;
			}
            pfe = DAO<T_PlayerForce>.GetInfoWithCondition("player_force",new object[]{"player_id",pid});
            if(pfe == null){
                data["ec"] = (int)error_code.NOT_EQUIPMENT;
                DataManager.Instance.handleData(data, true, false, succ);
                return;
            }
            // getEquipmentLevel returns -1 for any type outside 1..5, and that is reported as
            // illegal parameters.
            int currentEuipmentLevel = getEquipmentLevel(pfe,type);
            if(currentEuipmentLevel == -1){
                data["ec"] = (int)error_code.ILLEGAL_PARAMETERS;
                DataManager.Instance.handleData(data, true, false, succ);
                return;
            }
            // An item may not go above the player's level: at player level 10, an item at level 10
            // is refused and an item at level 9 may go to 10.
            if(currentEuipmentLevel >= pe.Level){
                data["ec"] = (int)error_code.EQUIPMENT_LEVEL_MAX;
                DataManager.Instance.handleData(data, true, false, succ);
                return;
            }
            // The upgrade row is looked up from the current level, so eqOne holds the cost of
            // going from currentEuipmentLevel to the level above it.
            int eqId = ServiceUtil.Instance.getEquipmentIDByParameter(1, type, currentEuipmentLevel);
            EquipmentUpgrade eqOne = DAO<EquipmentUpgrade>.GetInfoWithSql(string.Format("select * from EquipmentUpgrade where id={0}", eqId));
            if(eqOne == null){
                data["ec"] = (int)error_code.CONFIG_NOT_EXIST;
                DataManager.Instance.handleData(data, true, false, succ);
                return;
            }

            //获取金币
			T_PlayerMoney pme = DAO<T_PlayerMoney>.GetInfoWithCondition("player_money",new object[]{"player_id",pid});
			int gold = (int) pme.Gold;
			int diamond = (int) pme.Diamond;
			int costSumGold = 0;
			int costSumDiamond = 0;
			// Gold and diamonds are checked one at a time against the balances read here; the
			// running totals costSumGold and costSumDiamond start with this first level's cost.
			if(eqOne.cost_gold > gold){
				data["ec"] = (int)error_code.GOLD_NOT_ENOUGH;
				DataManager.Instance.handleData(data, true, false, succ);
				return;
			}
			costSumGold += eqOne.cost_gold;
			if(eqOne.cost_diamond > diamond){
				data["ec"] = (int)error_code.DIAMOND_NOT_ENOUGH;
				DataManager.Instance.handleData(data, true, false, succ);
				return;
			}
			costSumDiamond += eqOne.cost_diamond;

			// checkMaterialWhenEquipUpgrade fills havemat and costMat, and every later check in
			// the loop reuses them, so each extra level's materials are tested on top of those
			// already claimed; havemat is later sent in the sync map.
			Dictionary<int,T_PlayerMaterial> havemat = new Dictionary<int,T_PlayerMaterial>();
			Dictionary<int,int> costMat = new Dictionary<int,int>();
			if(!ServiceUtil.Instance.checkMaterialWhenEquipUpgrade(pid, eqOne, havemat, costMat)){
				data["ec"] = (int) error_code.MATERIAL_NOT_ENOUGH;
				DataManager.Instance.handleData(data, true, false, succ);
				return;
			}

			// Counts the levels granted, starting at 1 for the level already paid for above.
			int onekeyLevelUpTimes = 1;
            // One-key mode stops at the slot's max level, at the player's level, or at the first
            // level whose gold, diamond or material cost cannot be met on top of the totals.
            // Example: item at 3, player level 6, max 10, enough funds; the loop adds levels 4 and
            // 5, then 3+3 >= 6 ends it with 3 levels.
            if(op == 1){
				int maxlevel = ServiceUtil.Instance.getMaxLvOfType(1, type);
	            bool bjudge = true;
	            while(bjudge){
	                if(currentEuipmentLevel + onekeyLevelUpTimes >= maxlevel){
	                    break;
	                }
					if(currentEuipmentLevel + onekeyLevelUpTimes >= pe.level){
						break;
					}
					eqId = ServiceUtil.Instance.getEquipmentIDByParameter(1, type, currentEuipmentLevel + onekeyLevelUpTimes);
					eqOne = DAO<EquipmentUpgrade>.GetInfoWithSql(string.Format("select * from EquipmentUpgrade where id={0}", eqId));
					if((costSumGold + eqOne.cost_gold) > gold){
						break;
					}
					if((costSumDiamond + eqOne.cost_diamond) > diamond){
						break;
					}
					if(!ServiceUtil.Instance.checkMaterialWhenEquipUpgrade(pid, eqOne, havemat, costMat)){
						break;
					}
					costSumGold += eqOne.cost_gold;
					costSumDiamond += eqOne.cost_diamond;
					onekeyLevelUpTimes ++;
	            }
            }

            //更新操作
            addEquipmentLevel(pfe,type,onekeyLevelUpTimes);
            if(costSumGold > 0){
                pme.Gold = gold - costSumGold;
            }
            if(costSumDiamond > 0){
                pme.Diamond = diamond - costSumDiamond;
            }
            data["ec"] = (int)error_code.SUCCESS;
            JsonData syncMap = getEquipUpgradeSyncData(pfe,pme,havemat);
            data["sync"] = syncMap;
            DataManager.Instance.handleData(data, true, false, succ);
        }

		/// <summary>
		/// Builds the sync map. The force row and the money row always go to "update"; each
		/// material row goes to "update" if its count is still above zero and to "delete"
		/// otherwise. The "delete" key is added only when deleteList, read back through JsonMapper,
		/// has entries.
		/// </summary>
		private JsonData getEquipUpgradeSyncData(T_PlayerForce pf , T_PlayerMoney pme,Dictionary<int,T_PlayerMaterial> haveMat){
            JsonData resultMap = new JsonData();
            JsonData updateList = new JsonData();
            JsonData deleteList = new JsonData();
            JsonData pfeMap = new JsonData();
            pfeMap["tbl"] = Constant.tbl_player_force;
            pfeMap["data"] = pf.ToString();
            updateList.Add(pfeMap);
            JsonData pmeMap = new JsonData();
            pmeMap["tbl"] = Constant.tbl_player_money;
            pmeMap["data"] = pme.ToString();
            updateList.Add(pmeMap);
			foreach(KeyValuePair<int,T_PlayerMaterial> kvp in haveMat){
				T_PlayerMaterial pm = kvp.Value;
				JsonData pmmap = new JsonData();
				pmmap["tbl"] = Constant.tbl_player_material;
				pmmap["data"] = pm.ToString();
				if(pm.Count > 0){
					updateList.Add(pmmap);
				}else{
					deleteList.Add(pmmap);
				}
			}
            resultMap["update"] = updateList;
			List<AwardData> lstDelete = JsonMapper.ToObject<List<AwardData>>(deleteList.ToJson());
            if(lstDelete != null && lstDelete.Count > 0)
            {
                resultMap["delete"] = deleteList;
            }
            return resultMap;
        }
	

        /**
         * 获取装备等级
         */
        private int getEquipmentLevel(T_PlayerForce pfe, int type){
            if(type == 1){
                return (int)pfe.LvHelmet;
            }else if(type == 2){
                return (int)pfe.LvVest;
            }else if(type == 3){
                return (int)pfe.LvUniform;
            }else if(type == 4){
                return (int)pfe.LvBoot;
            }else if(type == 5){
                return (int)pfe.LvGlove;
            }
            return -1;
        }

        /**
         * 增加装备等级
         */
        private void addEquipmentLevel(T_PlayerForce pfe, int type, int addLevel){
            if(type == 1){
                pfe.LvHelmet = pfe.LvHelmet + addLevel;
            }else if(type == 2){
                pfe.LvVest = pfe.LvVest + addLevel;
            }else if(type == 3){
                pfe.LvUniform = pfe.LvUniform + addLevel;
            }else if(type == 4){
                pfe.LvBoot = pfe.LvBoot + addLevel;
            }else if(type == 5){
                pfe.LvGlove = pfe.LvGlove + addLevel;
            }
        }
    }
