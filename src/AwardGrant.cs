using System.Collections.Generic;
using LitJson;
using Ixvovik;

/// <summary>
/// Puts items into a player's storage the way the local services do (ServiceUtil.addItem) and
/// hands the changed rows to DataManager, which syncs them before calling back.
/// </summary>
public static class AwardGrant
{
	/// <summary>
	/// Each item is { prop id, count, PropsRev id }; an id of 0 is skipped.
	/// </summary>
	public static void Give(List<int[]> items, System.Action<JsonData> succ)
	{
		int pid = UserRoleManager.Instance.userRoleInfo.srvData.id;
		T_Player player = DAO<T_Player>.GetInfoWithCondition("player", new object[] { "id", pid });
		T_PlayerMoney money = DAO<T_PlayerMoney>.GetInfoWithCondition(Constant.tbl_player_money, new object[] { "player_id", pid });
		var consumables = new Dictionary<string, T_PlayerConsumable>();
		var materials = new Dictionary<string, T_PlayerMaterial>();
		var fragments = new Dictionary<string, T_PlayerFragment>();
		var weapons = new Dictionary<string, T_PlayerWeapon>();
		var flags = new Dictionary<string, bool>();
		var skills = new Dictionary<string, T_PlayerSkill>();
		var decorations = new Dictionary<string, T_PlayerDecoration>();
		var lansqs = new Dictionary<string, T_PlayerLansq>();
		var lansqForces = new Dictionary<string, T_PlayerLansqForce>();
		foreach (int[] item in items)
		{
			ServiceUtil.Instance.addItem(player, money, consumables, materials, fragments, weapons, item, pid, flags, skills, decorations, lansqs, lansqForces);
		}
		JsonData ret = new JsonData();
		ret["ec"] = 0;
		ret["sync"] = ServiceUtil.Instance.getItemInfoSyncMap(player, money, consumables, materials, fragments, weapons, skills, decorations, lansqs, lansqForces, flags);
		DataManager.Instance.handleData(ret, true, false, succ);
	}
}
