using UnityEngine;

/// <summary>
/// A level's test settings, used in the editor instead of the player's data: stats, item counts
/// and the weapons to carry.
/// </summary>
public class DebugMode : MonoBehaviour
{
	[System.Serializable]
	public class DebugPlayer
	{
		public int hp = 1000;
		public float armor = 0;
		public float critPercent = 0.1f;
		public float speed = 5f;
		public int propStrength = 100;
		public float propCdFactor = 0;
		public int grenadeCount = 3;
		public int rpgCount = 3;
		public int medicalKitCount = 3;
		public int[] weaponIds = new int[0];
		public int weaponLevel = 50;
	}

	public bool isDebug = false;
	public DebugPlayer debugPlayer = new DebugPlayer();

	/// <summary>
	/// Writes the test stats, the grenade, RPG and medical kit counts (items 1001-1003) and the test
	/// weapons into data.
	/// </summary>
	public void DebugMe(ActorData data)
	{
		data.hp = debugPlayer.hp;
		data.armor = debugPlayer.armor;
		data.criticalPercent = debugPlayer.critPercent;
		data.speed = debugPlayer.speed;
		data.propStrength = debugPlayer.propStrength;
		data.propCdFactor = debugPlayer.propCdFactor;
		data.reloadSpeedFactor = 1;
		data.skills.Add(new EquipSkill(0, 1001, debugPlayer.grenadeCount, 0));
		data.skills.Add(new EquipSkill(0, 1002, debugPlayer.rpgCount, 0));
		data.skills.Add(new EquipSkill(0, 1003, debugPlayer.medicalKitCount, 0));
		if (debugPlayer.weaponIds.Length == 0)
		{
			return;
		}
		data.playerWeapons = new WeaponData[debugPlayer.weaponIds.Length];
		for (int i = 0; i < data.playerWeapons.Length; i++)
		{
			WeaponSrvData srv = new WeaponSrvData();
			srv.weapon_id = debugPlayer.weaponIds[i];
			srv.lv = debugPlayer.weaponLevel;
			srv.star = 5;
			srv.widgets = new int[] { srv.lv, srv.lv, srv.lv, srv.lv, srv.lv, srv.lv };
			data.playerWeapons[i] = new WeaponData();
			data.playerWeapons[i].Init(srv);
		}
	}
}
