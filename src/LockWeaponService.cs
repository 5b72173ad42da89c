/*
 * Sets or clears the locked flag on one of a player's weapons (type 1) or skills (type 7) and
 * returns the changed row for client sync. Other types or operations, a missing player, or a row
 * not owned by that player get an error code instead.
 */
using System;
using LitJson;
using System.Collections.Generic;
using Ixvovik;
using Protocol;
	public class LockWeaponService
	{
		public LockWeaponService(){}

		private static LockWeaponService _instance = null;
		public static LockWeaponService Instance
		{
			get
			{
				if(_instance == null){
					_instance = new LockWeaponService();
				}
				return _instance;
			}
		}
	
		public void lockWeapon(Dictionary<string,string> requestParam,Action<JsonData> succ){
			string typeStr = string.Empty;
			string idStr = string.Empty;
			string pStr = string.Empty;
			string oStr = string.Empty;

			requestParam.TryGetValue("type", out typeStr);
			requestParam.TryGetValue("id", out idStr);
			requestParam.TryGetValue("pid", out pStr);
			requestParam.TryGetValue("oper", out oStr);

			JsonData result = new JsonData();
			// All four parameters must be present; a non-numeric value makes int.Parse throw.
			if(string.IsNullOrEmpty(typeStr)  || string.IsNullOrEmpty(idStr)   || string.IsNullOrEmpty(pStr)   || string.IsNullOrEmpty(oStr) ){
				result["ec"] = (int)error_code.ILLEGAL_PARAMETERS;
				DataManager.Instance.handleData(result, true, false, succ);
				return;
			}

			int pid = int.Parse(pStr);
			//武器的唯一ID
			int idt = int.Parse(idStr);
			//1：武器；7：技能 
			int type = int.Parse(typeStr);
			if(type != 1 && type != 7){
				result["ec"] = (int)error_code.ILLEGAL_PARAMETERS;
				DataManager.Instance.handleData(result, true, false, succ);
				return;
			}
			//1：上锁，0：解锁
			int operType = int.Parse(oStr);
			// operType is stored straight into locked, so locked holds 1 for locked and 0 for
			// unlocked.
			if(operType != 0 && operType != 1){
				result["ec"] = (int)error_code.ILLEGAL_PARAMETERS;
				DataManager.Instance.handleData(result, true, false, succ);
				return;
			}

			T_PlayerWeapon pwe = null;
			T_PlayerSkill pse = null;
			JsonData updateList = new JsonData();
			//判断玩家是否存在
			T_Player pe = DAO<T_Player>.GetInfoWithCondition("player",new object[]{"id",pid});
			if(pe == null){
				result["ec"] = (int)error_code.PLAYER_NOT_EXIST;
				DataManager.Instance.handleData(result, true, false, succ);
				return;
			}

			if(type == 1){
				//武器操作
				pwe = DAO<T_PlayerWeapon>.GetInfoWithCondition("player_weapon",new object[]{"id",idt,"player_id",pid});
				if(pwe == null){
					result["ec"] = (int)error_code.WEAPON_NOT_EXIST;
					DataManager.Instance.handleData(result, true, false, succ);
					return;
				}
				pwe.locked = operType;
				JsonData wepeMap = new JsonData();
				wepeMap["tbl"] = Constant.tbl_player_weapon;
				wepeMap["data"] = pwe.ToString();
				updateList.Add(wepeMap);

			}else if(type == 7){
				//技能操作
				pse = DAO<T_PlayerSkill>.GetInfoWithCondition("player_skill",new object[]{"id",idt,"player_id",pid});
				// A missing skill is reported with the same WEAPON_NOT_EXIST code as a missing
				// weapon.
				if(pse == null){
					result["ec"] = (int)error_code.WEAPON_NOT_EXIST;
					DataManager.Instance.handleData(result, true, false, succ);
					return;
				}
				pse.locked = operType;
				JsonData psemap = new JsonData();
				psemap["tbl"] = Constant.tbl_player_skill;
				psemap["data"] = pse.ToString();
				updateList.Add(psemap);
			}

			// updateList holds exactly one row, since the type check above allows only 1 or 7.
			result["ec"] = (int)error_code.SUCCESS;
			JsonData resultMap = new JsonData();
			resultMap["update"] = updateList;
			result["sync"] = resultMap;
			DataManager.Instance.handleData(result, true, false, succ);
			return;
		}
	}
