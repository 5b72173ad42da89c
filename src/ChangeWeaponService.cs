/*
 * Equips a weapon (type 1) or a skill (type 7) onto either the player's own force or one lansq
 * force, then releases the item it replaces. changeWeapon validates four string parameters and
 * loads the force record chosen by "who". It marks the new item as equipped and stores its id in
 * PrimaryWeapon or SecondaryWeapon, remembering the previous id. The previous item, if found, is
 * reset to equiped 0. Results go to DataManager.Instance.handleData as ec plus sync.update,
 * ordered force record, new item, old item.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Ixvovik;

public class ChangeWeaponService
{
    public ChangeWeaponService ()
	{
	}
	private static ChangeWeaponService _instance = null;
	/// <summary>
	/// Created on first access and reused afterwards.
	/// </summary>
	public static ChangeWeaponService Instance
	{
		get{
			
			if (_instance == null) {
				_instance = new ChangeWeaponService ();
			}
			
			return _instance;
		}
	}
	/// <summary>
	/// Parameters are "type", "who", "id" (the item record id) and "pid". With who 0, pid is a
	/// player id; with who 1 or more, it is a player_lansq_id. Non-numeric values make int.Parse
	/// throw.
	/// </summary>
	public void changeWeapon (Dictionary<string,string> requestParam, Action<JsonData> succ)
	{
		string type=string.Empty;
        requestParam.TryGetValue ("type", out type);
		string who = string.Empty;
		requestParam.TryGetValue ("who", out who);
        string pid = string.Empty;
		requestParam.TryGetValue ("id", out pid);
        string playerId = string.Empty;
        requestParam.TryGetValue ("pid", out playerId);
		JsonData json = new JsonData ();
		if (string.IsNullOrEmpty (type) || string.IsNullOrEmpty (who) || string.IsNullOrEmpty (pid)||string.IsNullOrEmpty(playerId)) {
			json ["ec"] = 10000;
			DataManager.Instance.handleData (json, true, false, succ);
			return;
		}

		int pw = int.Parse (who);
		int pnlq = int.Parse (playerId);
		// pnlq and pid2 hold the same parsed pid; each branch uses one of them.
		int pid2 = int.Parse (playerId);
		int wid = int.Parse (pid);
		int t = int.Parse (type);
		// Only type 1 (player_weapon rows) and type 7 (player_skill rows) pass; any other value
		// returns 10000.
		if (t != 1 && t != 7) {
			json ["ec"] = 10000;
			DataManager.Instance.handleData (json, true, false, succ);
			return;
		}
       
		int pOldWeaponId=0;
		int pOldSkillId=0;
		T_PlayerWeapon playerWeapon = null;
		T_PlayerSkill playerSkill = null;

		JsonData syncMap = new JsonData();
		if (pw == 0) {
			T_PlayerForce playerForce = DAO<T_PlayerForce>.GetInfoWithCondition ("player_force", "player_id", pid2);
			if(playerForce == null){
				json ["ec"] = 2;
				DataManager.Instance.handleData (json, true, false, succ);
				return;
			}
			if (t == 1) {
				playerWeapon = DAO<T_PlayerWeapon>.GetInfoWithCondition("player_weapon", "id", wid);
				// An item whose equiped is above 0 is already held by some force and is refused
				// with 10000.
				if(playerWeapon == null || playerWeapon.equiped > 0){
					json ["ec"] = 10000;
					DataManager.Instance.handleData (json, true, false, succ);
					return;
				}
				pOldWeaponId = playerForce.PrimaryWeapon;
				// For the player's own force the equiped marker is 1, while lansq forces store
				// their player_lansq_id there instead.
				playerWeapon.equiped = 1;
				playerForce.PrimaryWeapon = wid;
			} else if (t == 7) {
				playerSkill = DAO<T_PlayerSkill> .GetInfoWithCondition("player_skill", "id", wid);
				if(playerSkill == null || playerSkill.equiped > 0){
					json ["ec"] = 10000;
					DataManager.Instance.handleData (json, true, false, succ);
					return;
				}
				pOldSkillId = playerForce.SecondaryWeapon;
				playerSkill.equiped = 1;
				playerForce.SecondaryWeapon = wid;
			}
			
			
			
			JsonData playerForceUpdateNode = new JsonData ();
			playerForceUpdateNode ["tbl"] = Constant.tbl_player_force;
			playerForceUpdateNode ["data"] = playerForce.ToString ();
			syncMap.Add (playerForceUpdateNode);		
		} else if(pw >= 1){

			T_PlayerLansqForce playerLansqForce = DAO<T_PlayerLansqForce>.GetInfoWithCondition ("player_lansq_force", "player_lansq_id", pnlq);
			
			if(playerLansqForce == null){
				json ["ec"] = 2;
				DataManager.Instance.handleData (json, true, false, succ);
				return;
			}

			if(t == 1){
				playerWeapon = DAO<T_PlayerWeapon>.GetInfoWithCondition("player_weapon", "id", wid);
				if(playerWeapon == null || playerWeapon.equiped > 0){
					json ["ec"] = 10000;
					DataManager.Instance.handleData (json, true, false, succ);
					return;
				}
				pOldWeaponId = playerLansqForce.PrimaryWeapon;
				// Example: pid "12" and who "1" set the weapon's equiped to 12 and
				// playerLansqForce.PrimaryWeapon to the new weapon id.
				playerWeapon.equiped = pnlq;
				playerLansqForce.PrimaryWeapon = wid;
			} else if (t == 7) {
				 playerSkill = DAO<T_PlayerSkill> .GetInfoWithCondition("player_skill", "id", wid);
				if(playerSkill == null || playerSkill.equiped > 0){
					json ["ec"] = 10000;
					DataManager.Instance.handleData (json, true, false, succ);
					return;
				}
				pOldSkillId = playerLansqForce.SecondaryWeapon;
				playerSkill.equiped = pnlq;
				playerLansqForce.SecondaryWeapon = wid;

			}

			JsonData playerForceUpdateNode = new JsonData ();
			playerForceUpdateNode ["tbl"] = Constant.tbl_player_lansq_force;
			playerForceUpdateNode ["data"] = playerLansqForce.ToString ();
			syncMap.Add (playerForceUpdateNode);		
		}
		
		
		json ["ec"] = 0;
		JsonData updateNode = new JsonData ();
		//序列化
		if(t == 1 ){
			JsonData playerWeaponUpdateNode = new JsonData ();
			playerWeaponUpdateNode ["tbl"] = Constant.tbl_player_weapon;
			playerWeaponUpdateNode ["data"] = playerWeapon.ToString ();
			syncMap.Add (playerWeaponUpdateNode);
			
			// The previous holder is looked up by its saved id. If no row is found, for instance
			// when the slot was 0, no release entry is added.
			playerWeapon = DAO<T_PlayerWeapon>.GetInfoWithCondition("player_weapon", "id", pOldWeaponId);
			if (playerWeapon != null) {
				playerWeapon.equiped = 0;
				JsonData ttplayerWeaponUpdateNode2 = new JsonData ();
				ttplayerWeaponUpdateNode2 ["tbl"] = Constant.tbl_player_weapon;
				ttplayerWeaponUpdateNode2 ["data"] = playerWeapon.ToString ();
				syncMap.Add (ttplayerWeaponUpdateNode2);
			}
		} else {
			// This branch means type 7, since every other value was rejected earlier.
			JsonData playerSkillUpdateNode = new JsonData ();
			playerSkillUpdateNode ["tbl"] = Constant.tbl_player_skill;
			playerSkillUpdateNode ["data"] = playerSkill.ToString ();
			syncMap.Add (playerSkillUpdateNode);

			playerSkill = DAO<T_PlayerSkill> .GetInfoWithCondition("player_skill", "id", pOldSkillId);
			if (playerSkill != null) {
				playerSkill.equiped = 0;

				JsonData playerSkillUpdateNode2 = new JsonData ();
				playerSkillUpdateNode2 ["tbl"] = Constant.tbl_player_skill;
				playerSkillUpdateNode2 ["data"] = playerSkill.ToString ();
				syncMap.Add (playerSkillUpdateNode2);
			}

		}
		updateNode ["update"] = syncMap;
		json ["sync"] = updateNode;
		//序列化End
		DataManager.Instance.handleData (json, true, false, succ);

	}
}
