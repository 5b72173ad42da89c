/*
 * Grants the item rewards of a player's achievement once its record is in the claimable state. The
 * response always goes back through DataManager.handleData with an "ec" code and, on success, a
 * "sync" payload. achieveAward checks the request, loads the player and the achievement record,
 * and rejects every status except 2. It then reads the reward rows with getAwardList, passes each
 * row to ServiceUtil.addItem with one shared set of per-type maps, and turns those maps into the
 * sync payload. The claimed record moves to status 3, and unlockAchivement prepares the records of
 * any achievements whose unlock_id points at the claimed one.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Ixvovik;
using UnityEngine;

public class AchieveAwardService
{
	public AchieveAwardService()
	{
	}
	
	private static AchieveAwardService _instance =null;
	
	public static AchieveAwardService Instance
	{
		get
		{
			if (_instance==null)
			{
				_instance = new AchieveAwardService();
			}
			return _instance;
		}
	}
	
	/// <summary>
	/// Every exit passes its result to DataManager.handleData with the same flags, so an error
	/// reaches the caller as an "ec" code inside the data given to succ.
	/// </summary>
	public void achieveAward(Dictionary<string,string> requestParam, Action<JsonData> succ){
		
		JsonData retData = new JsonData();
		
		string id =string.Empty;
		// TryGetValue sets id to null when the key is absent, which replaces the empty default;
		// the check below covers both null and empty.
		requestParam.TryGetValue("id", out id);
		
		string pid =string.Empty;
		requestParam.TryGetValue("pid", out pid);
		
		if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(pid)){
			retData["ec"] = 10000;
			DataManager.Instance.handleData(retData,true,false,succ);
			return ;
		}
		// A non-numeric value that passed the emptiness check still makes int.Parse throw.
		int intId = int.Parse(id);
		int intPid = int.Parse(pid);
		T_Player player = DAO<T_Player>.GetInfoWithCondition("player",new object[] { "id", intPid });
		if (player == null){
			retData["ec"] = 2;
			DataManager.Instance.handleData(retData,true,false,succ);
			return ;
		}
		
		T_PlayerAchivement playerAchive = DAO<T_PlayerAchivement>.GetInfoWithCondition("player_achivement",new object[] { "player_id", intPid, "achive_id", intId });
		if (playerAchive == null){
			retData["ec"] = 1001;
			DataManager.Instance.handleData(retData,true,false,succ);
			return ;
		}
		
		// Only status 2 reaches the reward step, and statuses 0, 1 and 3 each return their own
		// error code. Any other status skips the reward block and still returns ec 0 with an empty
		// sync map.
		if(playerAchive.Status == 0){
			retData["ec"] = 1002;
			DataManager.Instance.handleData(retData,true,false,succ);
			return ;
		}else if(playerAchive.Status == 1){
			retData["ec"] = 1004;
			DataManager.Instance.handleData(retData,true,false,succ);
			return ;
		}else if(playerAchive.Status == 3){
			retData["ec"] = 1003;
			DataManager.Instance.handleData(retData,true,false,succ);
			return ;
		}
		
		//更新了成就，但是还没领取奖励。那么要给他增加物品到背包
		JsonData syncMap = new JsonData();
		if(playerAchive.Status == 2){
			
			// An achievement with no reward items, or with no row in the Achivement table, gives
			// an empty list and gets the same code as a missing player record.
			List<int[]> awards = getAwardList(id);
			if(awards.Count == 0){
				retData["ec"] = 1001;
				DataManager.Instance.handleData(retData,true,false,succ);
				return ;
			}
			
			T_PlayerMoney playerMoney = DAO<T_PlayerMoney>.GetInfoWithCondition("player_money",new object[] { "player_id", intPid });
			// The same maps go to every addItem call and then to getItemInfoSyncMap, which builds
			// the sync payload from what addItem stored in them.
			Dictionary<string,T_PlayerConsumable> consumableMap = new Dictionary<string, T_PlayerConsumable>();
			Dictionary<string,T_PlayerMaterial> materialMap = new Dictionary<string, T_PlayerMaterial>();
			Dictionary<string,T_PlayerFragment> fragmentMap = new Dictionary<string, T_PlayerFragment>();
			Dictionary<string,T_PlayerWeapon> weaponMap = new Dictionary<string, T_PlayerWeapon>();
			Dictionary<string,bool> attrSet = new Dictionary<string,bool>();
			Dictionary<string, T_PlayerSkill> playerSkillMap = new Dictionary<string, T_PlayerSkill>();
			Dictionary<string,T_PlayerDecoration> playerDecorationMap = new Dictionary<string, T_PlayerDecoration>();
			Dictionary<string,T_PlayerLansq> playerLansqMap = new Dictionary<string, T_PlayerLansq>();
			Dictionary<string,T_PlayerLansqForce> playerLansqForceMap = new Dictionary<string, T_PlayerLansqForce>();
			foreach(int[] planArr in awards){
				ServiceUtil.Instance.addItem(player, playerMoney, consumableMap, materialMap, fragmentMap, weaponMap, planArr, intPid, attrSet,playerSkillMap,playerDecorationMap,playerLansqMap,playerLansqForceMap);
			}
			
			syncMap = ServiceUtil.Instance.getItemInfoSyncMap(player, playerMoney, consumableMap, materialMap, fragmentMap, weaponMap,playerSkillMap,playerDecorationMap,playerLansqMap,playerLansqForceMap, attrSet);
					
			// Once the status is 3, a second claim of the same achievement stops at the status 3
			// check above.
			playerAchive.Status = 3;
			
			
			List<Achivement> achivements = DAO<Achivement>.GetInfosWithCondition("Achivement", new object[]{"unlock_id",intId});
			List<T_PlayerAchivement> extraAchives= new List<T_PlayerAchivement>();
			if(achivements!=null && achivements.Count>0){
				foreach(var unlockAchive in achivements){
					T_PlayerAchivement updatedAchive = unlockAchivement(unlockAchive,playerAchive);
					extraAchives.Add(updatedAchive);
					ServiceUtil.Instance.addPlayerAchiveToSync(updatedAchive,syncMap);
				}				
			}else{
				//看广告不在成就解锁表里面。
				Achivement currAchive = DAO<Achivement>.GetInfoWithCondition("Achivement", new object[]{"id",intId});
				if(currAchive!=null && currAchive.type == Constant.achieve_view_ads){
					playerAchive.Status = 1;
					playerAchive.Param1 = 0;
				}
			}
			
			ServiceUtil.Instance.addPlayerAchiveToSync(playerAchive,syncMap);
			// updateItemRelatedAchive gets the maps that addItem filled and the extraAchives list.
			// Afterwards the loop below adds every entry in that list to syncMap, including any
			// entry it appended.
			ServiceUtil.Instance.updateItemRelatedAchive(weaponMap,playerSkillMap,playerDecorationMap,playerLansqMap, intPid,extraAchives);
			foreach(T_PlayerAchivement updatedAchive in extraAchives){
				ServiceUtil.Instance.addPlayerAchiveToSync(updatedAchive,syncMap);
			}
			
		}
		
		
        retData["ec"] = 0;
		retData["sync"] = syncMap;
		
		DataManager.Instance.handleData(retData,true,false,succ);
	}
	
	public T_PlayerAchivement unlockAchivement(Achivement unlockAchive, T_PlayerAchivement lastAchive){
		
		T_PlayerAchivement playerAchive = DAO<T_PlayerAchivement>.GetInfoWithCondition("player_achivement",new object[] { "player_id", lastAchive.Player_id, "achive_id", unlockAchive.id });
		if(playerAchive == null){
			playerAchive = new T_PlayerAchivement();
			playerAchive.Player_id = lastAchive.Player_id;
			playerAchive.Achive_id = unlockAchive.id;
		}
		
		int achiveType = unlockAchive.type;
		
		//解锁成就前判断是否符合解锁条件
		if(achiveType == Constant.achieve_bless ||
			achiveType == Constant.achieve_weapon_collect_num ||
			achiveType == Constant.achieve_headshot ||
			achiveType == Constant.achieve_kill_enemy ||
			achiveType == Constant.achieve_collect_decoration ||
			achiveType == Constant.achieve_challenge_score ||
			achiveType == Constant.achieve_actor_level ||
			achiveType == Constant.achieve_lans_level ||
			achiveType == Constant.achieve_weapon_level ||
			achiveType == Constant.achieve_to_challenge_level ){
			
			// Progress is taken from the player's best record of the same type, and types the
			// player has no record for are skipped. Example: with records at Param1 5 and 12 and a
			// target param1 of 10, Param1 becomes 12 and Status becomes 2; with a target of 15,
			// Status becomes 1.
			List<Achivement> achiveList = DAO<Achivement>.GetInfosWithCondition("Achivement", new object[]{"type",achiveType});
			int currCompleteParam = 0;
			foreach(Achivement achive in achiveList){
				int currAchiveId = achive.id;
				T_PlayerAchivement pa = DAO<T_PlayerAchivement>.GetInfoWithCondition("player_achivement", new object[]{"player_id", lastAchive.Player_id,"achive_id",currAchiveId});
				if(pa != null && pa.Param1 > currCompleteParam){
					currCompleteParam = pa.Param1;
				}
			}
			
			playerAchive.Param1 = currCompleteParam;
			
			if(currCompleteParam >= unlockAchive.param1){
				playerAchive.Status = 2;
			}else{
				playerAchive.Status = 1;
			}
			
			
		}else if(achiveType == Constant.achieve_to_pve_level){
			int param2 = unlockAchive.param2;
			playerAchive.Param1 = 0;
			
			//复用一下这个成就接口，没有什么特别意义
			if(ServiceUtil.Instance.checkHasFinishAllThreeStarPassLevelAchive(lastAchive.Player_id,param2)){
				playerAchive.Status = 2;
			}else{
				playerAchive.Status = 1;
			}
		}
		
		
		// These two fields are zeroed for every type. Types outside both branches keep the Param1
		// and Status they already had, or the defaults of a newly created record.
		playerAchive.Param2 = 0;
		playerAchive.Param3 = 0;
		
		return playerAchive;

	}
	
	/// <summary>
	/// Turns the three reward slots of the Achivement row into [item id, count, rev id] triples and
	/// skips any slot whose item id is 0. Example: item1_id 5, item2_id 0 and item3_id 7 give two
	/// triples, in slot order.
	/// </summary>
	public List<int[]> getAwardList(string id)
    {
        List<int[]> list = new List<int[]>();
		
		Achivement achive = DAO<Achivement>.GetInfoWithCondition("Achivement",new object[] { "id", id });
		if(achive == null){
			Debug.Log("=======archivement not found in data db=======");
			return list;
		}
		if (achive.item1_id != 0)
        {
			int[] eleArr = new int[3];
			eleArr[0] = achive.item1_id;
			eleArr[1] = achive.item1_num;
			eleArr[2] = achive.item1_rev_id;
			list.Add(eleArr);
        }
        if (achive.item2_id != 0)
        {
			int[] eleArr = new int[3];
			eleArr[0] = achive.item2_id;
			eleArr[1] = achive.item2_num;
			eleArr[2] = achive.item2_rev_id;
			list.Add(eleArr);
        }
        if (achive.item3_id != 0)
        {
			int[] eleArr = new int[3];
			eleArr[0] = achive.item3_id;
			eleArr[1] = achive.item3_num;
			eleArr[2] = achive.item3_rev_id;
			list.Add(eleArr);
        }
        return list;
    }
}
