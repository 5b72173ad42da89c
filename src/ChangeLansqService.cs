/*
 * Handles a request to put a lansq into, or clear, one of a player team's four slots. changeLansq
 * reads string parameters and rejects bad input with an error code. It checks the player and the
 * lansq, then writes the new id into the chosen slot field of the team record. Clearing a slot
 * also releases the primary weapon held by that lansq's force record. Every outcome goes to
 * DataManager.Instance.handleData with succ; on success the JSON carries sync.update, a list of
 * table-name and serialized-record pairs.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Ixvovik;

public class ChangeLansqService
{
	public ChangeLansqService ()
	{
	}
	private static ChangeLansqService _instance = null;
	/// <summary>
	/// Created on first access and reused for every later call.
	/// </summary>
	public static ChangeLansqService Instance
	{
		get{

			if (_instance == null) {
				_instance = new ChangeLansqService ();
			}

			return _instance;
		}
	}
	/// <summary>
	/// Expects "id" (a player lansq record id, or 0 to clear the slot), "pid" (player id) and
	/// "slot" (0 to 3). fail and sysFail are never invoked here. Non-numeric values make int.Parse
	/// throw.
	/// </summary>
	public void  changeLansq (Dictionary<string,string> requestParam, Action<JsonData> succ, Action<int> fail = null, Action<int> sysFail = null)
	{
		string slot = string.Empty;
		string playerLansqId = string.Empty;
		string playerId=string.Empty;
		requestParam.TryGetValue ("id", out playerLansqId);
		requestParam.TryGetValue ("pid", out playerId);
		requestParam.TryGetValue ("slot", out slot);

		JsonData json = new JsonData ();
		if (string.IsNullOrEmpty (slot) || string.IsNullOrEmpty (playerLansqId) || string.IsNullOrEmpty (playerId)) {
			json ["ec"] = 10000;
			DataManager.Instance.handleData (json, true, false, succ);
			return;
		}
		//驗證

		int playerid = int.Parse (playerId);
		int offset = int.Parse (slot);
		int gid = int.Parse (playerLansqId);

		// Slot indexes 0 to 3 map to slot1 to slot4, so "slot"="4" or "-1" returns error 10000.
		if (offset < 0 || offset > 3) {
			json ["ec"] = 10000;
			DataManager.Instance.handleData (json, true, false, succ);
			return;
		}

		//獲取玩家根據玩家Id
		T_Player player = DAO<T_Player>.GetInfoWithCondition ("player", "id", playerid);
		if (player == null) {
			json ["ec"] = 2;
			DataManager.Instance.handleData (json, true, false, succ);
			return;
		}
		T_PlayerTeam pt = DAO<T_PlayerTeam>.GetInfoWithCondition ("player_team", "player_id", playerid);

		// Only equipping runs these checks, because gid 0 means clear the slot.
		if (gid != 0) {
			//校驗玩家領扣是否存在
			T_PlayerLansq pLansq = DAO<T_PlayerLansq>.GetInfoWithCondition ("player_lansq", "id", gid);
			if (pLansq == null) {
				json ["ec"] = 301;
				DataManager.Instance.handleData (json, true, false, succ);
				return;
			}
			//檢查是否已經被裝備
			if (checkLansqEquiped (pt, gid)) {
				//領扣已經被使用,操作失敗
				json ["ec"] = 307;
				DataManager.Instance.handleData (json, true, false, succ);
				return;
			}
			//檢查是否已經裝備同類型領扣
			if (checkThisTypeLansqEquiped (pt, pLansq.LansqId, offset)) {
				json ["ec"] = 307;
				DataManager.Instance.handleData (json, true, false, succ);
				return;
			}
		}

		// Holds the id being removed and is set only when gid is 0. For example, slot "2" with id
		// "0" stores pt.slot3 here and then sets slot3 to 0.
		int tempLansqId = 0;

		if (offset == 0) {
			if (gid == 0) {
				tempLansqId = pt.slot1;
			}
			pt.slot1 = gid;
		} else if (offset == 1) {
			if (gid == 0) {
				tempLansqId = pt.slot2;
			}
			pt.slot2 = gid;
		} else if (offset == 2) {
			if (gid == 0) {
				tempLansqId = pt.slot3;
			}
			pt.slot3 = gid;
		} else if (offset == 3) {
			if (gid == 0) {
				tempLansqId = pt.slot4;
			}
			pt.slot4 = gid;
		}


		JsonData mapset = new JsonData ();

		// The removed lansq's force record is found by player_lansq_id. If its primary weapon
		// exists, the weapon's equiped and the force's PrimaryWeapon are both reset to 0, and both
		// records are queued ahead of the team record.
		if (gid == 0) {
			T_PlayerLansqForce playerLansqForce = DAO<T_PlayerLansqForce>.GetInfoWithCondition (Constant.tbl_player_lansq_force, "player_lansq_id", tempLansqId);

			T_PlayerWeapon playerPrimaryWeapon = playerLansqForce == null ? null : DAO<T_PlayerWeapon>.GetInfoWithCondition (Constant.tbl_player_weapon, "id", playerLansqForce.PrimaryWeapon);

			if (playerPrimaryWeapon != null) {
			playerPrimaryWeapon.equiped = 0;
			playerLansqForce.PrimaryWeapon = 0;



			JsonData playerLansqForceUpdateNode = new JsonData ();
			playerLansqForceUpdateNode ["tbl"] = Constant.tbl_player_lansq_force;
			playerLansqForceUpdateNode ["data"] = playerLansqForce.ToString ();
			mapset.Add (playerLansqForceUpdateNode);

			JsonData playerWeaponUpdateNode = new JsonData ();
			playerWeaponUpdateNode ["tbl"] = Constant.tbl_player_weapon;
			playerWeaponUpdateNode ["data"] = playerPrimaryWeapon.ToString ();
			mapset.Add (playerWeaponUpdateNode);
			}
			
		}
        

		json ["ec"] = 0;

		//====更新player_team	
		JsonData updateNode = new JsonData ();


		JsonData playerTeamUpdateNode = new JsonData ();
		playerTeamUpdateNode ["tbl"] = Constant.tbl_player_team;
		playerTeamUpdateNode ["data"] = pt.ToString ();


		// The team record is always the last entry in the update list.
		mapset.Add (playerTeamUpdateNode);


		//=====序列化更新信息

		updateNode ["update"] = mapset;

		json ["sync"] = updateNode;
		//序列化信息End

		DataManager.Instance.handleData (json, true, false, succ);

	}
	//檢查領扣是否已經被裝備
	public bool checkLansqEquiped(T_PlayerTeam pt, int id)
	{
		// Returns true when the id sits in any of the four slots. An id of 0 would match every
		// empty slot, but changeLansq calls this only when gid is non-zero.
		if (pt.slot1 == id) {
			return true;
		}
		if (pt.slot2 == id) {
			return true;
		}
		if (pt.slot3 == id) {
			return true;
		}
		if (pt.slot4 == id) {
			return true;
		}
		return false;	
	}
	//檢查是否已經裝備某種類型的領扣
	public bool checkThisTypeLansqEquiped(T_PlayerTeam pt, int lansId, int slotIndex) {

		// Each check skips the slot being written, so a lansq can be replaced by another with the
		// same LansqId in that same slot. Example: slot1 holds a record with LansqId 5. Equipping
		// another LansqId 5 record into slot 0 passes, but into slot 2 returns true, and the
		// caller answers 307.
		if (pt.slot1 != 0 && slotIndex != 0) {
			T_PlayerLansq pLansq = DAO<T_PlayerLansq>.GetInfoWithCondition ("player_lansq", "id", pt.slot1);
			if (pLansq.LansqId == lansId) {
				return true;
			}
		}
		if (pt.slot2 != 0 && slotIndex != 1) {
			T_PlayerLansq pLansq = DAO<T_PlayerLansq>.GetInfoWithCondition ("player_lansq", "id", pt.slot2);

			if (pLansq.LansqId == lansId) {
				return true;
			}
			
		}
		if (pt.slot3 != 0 && slotIndex != 2) {
			T_PlayerLansq pLansq = DAO<T_PlayerLansq>.GetInfoWithCondition ("player_lansq", "id", pt.slot3);
			
			if (pLansq.LansqId == lansId) {
				return true;
			}
			
		}
		if (pt.slot4 != 0 && slotIndex != 3) {
			T_PlayerLansq pLansq = DAO<T_PlayerLansq>.GetInfoWithCondition ("player_lansq", "id", pt.slot4);
			
			if (pLansq.LansqId == lansId) {
				return true;
			}
			
		}

		
		return false;
	}
}
