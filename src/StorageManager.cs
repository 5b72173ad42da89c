/*
 * Keeps in-memory copies of the player's owned items (lansquenet roles, weapons and skill weapons,
 * fragments, materials, consumables, avatars, decorations), filled from the local DataStore by the
 * Init* methods and kept current by table-change handlers registered in Awake. Init must run
 * before anything else, because it creates every dictionary that the loaders, handlers and queries
 * use. The upgrade and enhancement checks combine these dictionaries with DAO config rows and the
 * player's gold, diamond and level to return an error code. The Req* methods build parameter
 * dictionaries and send them either through HttpManager or through a per-action service, chosen by
 * GameRoot.netStatVersion.
 */
#pragma warning disable 108
using System.Collections.Generic;
using Ixvovik;
using UnityEngine;
using System;
using System.Linq;

public class StorageManager : MonoBehaviour
{
	
	/// <summary>
	/// Props config rows keyed by prop id, filled only by InitPropsCache; GetProps and both icon
	/// getters read nothing else, so they return null for every id until that cache has been
	/// loaded.
	/// </summary>
	private Dictionary<int, Ixvovik.Props> _propsCacheDict;
	/// <summary>
	/// Pairs still waiting to be shown one popup at a time. ShowAllGotWeapons stores the caller's
	/// list object itself, so the RemoveAt calls in OnShowGotWeaponEnd shrink the caller's list
	/// too.
	/// </summary>
	private static List<KeyValuePair<int, int>> _needShowWeapons = new List<KeyValuePair<int, int>>();
	/// <summary>
	/// Keyed by the player_lansq row id (srvData.id); each value is built from that row joined with
	/// its player_lansq_force row.
	/// </summary>
	public Dictionary<int, LansquenetRoleInfo> lansquenetDict { get; private set; }
	/// <summary>
	/// Keyed by row id. Besides player_weapon rows it also holds every WeaponSkillData from
	/// player_skill under that row's id, so the two tables share one key space here.
	/// </summary>
	public Dictionary<int, WeaponData> weaponDict { get; private set; }
	public Dictionary<int, WeaponSkillData> weaponSkillDict { get; private set; }
	/// <summary>
	/// The four prop dictionaries are keyed by prop_id. Fragment, material and consumable loads
	/// skip rows with count 0, and UpdatePropData drops any entry whose count reaches 0 or below.
	/// </summary>
	public Dictionary<int, PropInfo> fragmentDict { get; private set; }
	public Dictionary<int, PropInfo> materialDict { get; private set; }
	public Dictionary<int, PropInfo> consumableDict { get; private set; }
	public Dictionary<int, PropInfo> avatarDict { get; private set; }
	/// <summary>
	/// Display templates built on demand from config at maximum star and level, cached by config
	/// id; they belong to no owned row.
	/// </summary>
	public Dictionary<int, LansquenetRoleInfo> localAllLansquenetDict { get; private set; }
	public Dictionary<int, WeaponData> localAllWeaponDic { get; private set; }
	public Dictionary<int, DecorationData> DecorationDataDic { get; private set; }
	
	/// <summary>
	/// Reads through GameRoot instead of a static field of its own, so it yields null whenever
	/// GameRoot.Instance is null.
	/// </summary>
	public static StorageManager Instance {
		get { 
			if (GameRoot.Instance != null) {
				return GameRoot.Instance.storageManager;
			} else 
				return null; }
	}
	
	/// <summary>
	/// The four prop tables share OnPropChange, which tells them apart by the table name in
	/// options[0]; the two weapon tables and the two lansquenet tables each share one handler in
	/// the same way.
	/// </summary>
	void Awake ()
	{
		EventDispatcher.RegEvent (PlayerDBTableNames.GetTableName (PlayerDBTableNameIndex.player_avatar), OnPropChange);
		EventDispatcher.RegEvent (PlayerDBTableNames.GetTableName (PlayerDBTableNameIndex.player_consumable), OnPropChange);
		EventDispatcher.RegEvent (PlayerDBTableNames.GetTableName (PlayerDBTableNameIndex.player_material), OnPropChange);
		EventDispatcher.RegEvent (PlayerDBTableNames.GetTableName (PlayerDBTableNameIndex.player_fragment), OnPropChange);
		EventDispatcher.RegEvent (PlayerDBTableNames.GetTableName (PlayerDBTableNameIndex.player_weapon), OnWeaponChange);
		EventDispatcher.RegEvent (PlayerDBTableNames.GetTableName (PlayerDBTableNameIndex.player_skill), OnWeaponChange);
		EventDispatcher.RegEvent (PlayerDBTableNames.GetTableName (PlayerDBTableNameIndex.player_lansq), OnLansquenetChange);
		EventDispatcher.RegEvent (PlayerDBTableNames.GetTableName (PlayerDBTableNameIndex.player_lansq_force), OnLansquenetChange);
		EventDispatcher.RegEvent (PlayerDBTableNames.GetTableName (PlayerDBTableNameIndex.player_team), OnTeamChange);
		EventDispatcher.RegEvent (PlayerDBTableNames.GetTableName (PlayerDBTableNameIndex.player_decoration), OnDecorationChange);
		// Each closing of the got-weapon popup calls the handler again, which shows the next
		// queued entry.
		EventDispatcher.RegEvent (UIEventKeyDef.UI_SGWPP_ShowWeaponEnd, OnShowGotWeaponEnd);
	}
	
	/// <summary>
	/// Mirrors Awake one for one; a registration added there needs its matching removal here, or
	/// the dispatcher keeps calling into a destroyed component.
	/// </summary>
	void OnDestroy ()
	{
		EventDispatcher.UnRegEvent (PlayerDBTableNames.GetTableName (PlayerDBTableNameIndex.player_avatar), OnPropChange);
		EventDispatcher.UnRegEvent (PlayerDBTableNames.GetTableName (PlayerDBTableNameIndex.player_consumable), OnPropChange);
		EventDispatcher.UnRegEvent (PlayerDBTableNames.GetTableName (PlayerDBTableNameIndex.player_material), OnPropChange);
		EventDispatcher.UnRegEvent (PlayerDBTableNames.GetTableName (PlayerDBTableNameIndex.player_fragment), OnPropChange);
		EventDispatcher.UnRegEvent (PlayerDBTableNames.GetTableName (PlayerDBTableNameIndex.player_weapon), OnWeaponChange);
		EventDispatcher.UnRegEvent (PlayerDBTableNames.GetTableName (PlayerDBTableNameIndex.player_skill), OnWeaponChange);
		EventDispatcher.UnRegEvent (PlayerDBTableNames.GetTableName (PlayerDBTableNameIndex.player_lansq), OnLansquenetChange);
		EventDispatcher.UnRegEvent (PlayerDBTableNames.GetTableName (PlayerDBTableNameIndex.player_lansq_force), OnLansquenetChange);
		EventDispatcher.UnRegEvent (PlayerDBTableNames.GetTableName (PlayerDBTableNameIndex.player_team), OnTeamChange);
		EventDispatcher.UnRegEvent (PlayerDBTableNames.GetTableName (PlayerDBTableNameIndex.player_decoration), OnDecorationChange);
		EventDispatcher.UnRegEvent (UIEventKeyDef.UI_SGWPP_ShowWeaponEnd, OnShowGotWeaponEnd);
	}
	
	/// <summary>
	/// Reads the first player_team row and gives every role a slot type: the role whose id equals
	/// slot1 gets Lans1, slot2 gets Lans2, slot3 gets Lans3, and all others get None. With slot1=5,
	/// slot2=9 and slot3=12, role 5 becomes Lans1, role 9 becomes Lans2, role 12 becomes Lans3 and
	/// the rest become None. The checks run in order, so an id that appears in two slots takes the
	/// first match.
	/// </summary>
	private object[] OnTeamChange (bool hasCallback, object[] options)
	{
		List<Dictionary<string, object>> teamDict = DBManager.Instance.execute ("select * from player_team");
		int slot1 = (int)teamDict [0] ["slot1"];
		int slot2 = (int)teamDict [0] ["slot2"];
		int slot3 = (int)teamDict [0] ["slot3"];
		int index = 0;
		foreach (KeyValuePair<int, LansquenetRoleInfo> item in lansquenetDict) {
			if (item.Key == slot1) {
				item.Value.ChangeSlotType (SlotType.Lans1);
			} else if (item.Key == slot2) {
				item.Value.ChangeSlotType (SlotType.Lans2);
			} else if (item.Key == slot3) {
				item.Value.ChangeSlotType (SlotType.Lans3);
			} else {
				item.Value.ChangeSlotType (SlotType.None);
			}
		}
		return null;
	}
	
	private object[] OnPropChange (bool hasCallback, object[] options)
	{
		// Every table-change event shares this layout: [0] the table name, [1] the
		// DataStoreEventType boxed as an int, [2] the changed row as column-to-value pairs.
		string tableName = (string)options [0];
		DataStoreEventType eventType = (DataStoreEventType)(int)options [1];
		Dictionary<string, object> data = (Dictionary<string, object>)options [2];
		if (tableName == PlayerDBTableNames.GetTableName (PlayerDBTableNameIndex.player_consumable)) {
			UpdatePropData (PropType.Consumable, eventType, data);
			EventDispatcher.SendEvent (DataEventDef.Data_Storage_Prop_CountChanged, new object[]{ PropType.Consumable });
			// Rebuilds consumableDict as a new object with its entries inserted in descending
			// propCfg.sub_type order. Code that kept the old dictionary reference no longer sees
			// updates. The reorder runs after the count-changed event has been sent.
			consumableDict = consumableDict.OrderByDescending(o => o.Value.propCfg.sub_type).ToDictionary(p => p.Key, o => o.Value);
			return null;
		} else if (tableName == PlayerDBTableNames.GetTableName (PlayerDBTableNameIndex.player_material)) {
			UpdatePropData (PropType.Material, eventType, data);
			EventDispatcher.SendEvent (DataEventDef.Data_Storage_Prop_CountChanged, new object[]{ PropType.Material });
		} else if (tableName == PlayerDBTableNames.GetTableName (PlayerDBTableNameIndex.player_fragment)) {
			UpdatePropData (PropType.Fragment, eventType, data);
			EventDispatcher.SendEvent (DataEventDef.Data_Storage_Prop_CountChanged, new object[]{ PropType.Fragment });
		} else if (tableName == PlayerDBTableNames.GetTableName (PlayerDBTableNameIndex.player_avatar)) {
			UpdatePropData (PropType.Avatar, eventType, data);
			EventDispatcher.SendEvent (DataEventDef.Data_Storage_Prop_CountChanged, new object[]{ PropType.Avatar });
		}
		return null;
	}
	
	private object[] OnWeaponChange (bool hasCallback, object[] options)
	{
		string tableName = (string)options [0];
		DataStoreEventType eventType = (DataStoreEventType)(int)options [1];
		Dictionary<string, object> data = (Dictionary<string, object>)options [2];
		int id = (int)data ["id"];
		if (eventType == DataStoreEventType.Insert) {
			//when the weapon fragment compose to the weapon and the qty is 0, the update
			//player weapon return null data, when init data, the weapon will filtered; so
			//remove the old weapon data first and rebuild a new weapon info.
			this.weaponDict.Remove(id);
			// The table is matched by its literal name here, not through GetTableName. A skill row
			// goes into weaponSkillDict and also into weaponDict under the same id, matching what
			// InitSkillData does.
			if (tableName == "player_skill") {
				weaponSkillDict.Remove (id);
				WeaponSkillData weaponSkill = new WeaponSkillData ();
				SkillSrvData srv = new SkillSrvData ();
				srv.InitWithDB (data);
				weaponSkill.Init (srv);
				weaponSkillDict.Add (id, weaponSkill);
				this.weaponDict.Add (id, weaponSkill);
			} else {
				WeaponData weapon = new WeaponData ();
				WeaponSrvData srv = new WeaponSrvData ();
				srv.InitWithDB (data);
				weapon.Init (srv);
				weaponDict.Add (id, weapon);
			}
		} else if (eventType == DataStoreEventType.Delete) {
			weaponDict.Remove (id);
		}
		
		// Sent for inserts, deletes and every other event type alike.
		EventDispatcher.SendEvent (DataEventDef.Data_Storage_Prop_CountChanged, new object[]{ PropType.Weapon });
		return null;
	}
	
	private object[] OnDecorationChange (bool hasCallback, object[] options)
	{
		string tableName = (string)options [0];
		DataStoreEventType eventType = (DataStoreEventType)(int)options [1];
		Dictionary<string, object> data = (Dictionary<string, object>)options [2];
		// Decorations are keyed by prop_id, not by row id. The Insert branch re-adds the entry
		// under deco.props_id, which init reads from the same row.
		int id = (int)data ["prop_id"];
		if (eventType == DataStoreEventType.Insert) {
			DecorationDataDic.Remove (id);
			if (tableName == "player_decoration") {
				DecorationDataDic.Remove (id);
				DecorationData deco = new DecorationData ();
				deco.init (data);
				DecorationDataDic.Add (deco.props_id, deco);
			}
			// The count-changed event is sent only on insert and carries PropType.Avatar, the same
			// type that avatar prop changes report.
			EventDispatcher.SendEvent (DataEventDef.Data_Storage_Prop_CountChanged, new object[]{ PropType.Avatar });
		} else if (eventType == DataStoreEventType.Delete) {
			DecorationDataDic.Remove (id);
		}
		return null;
	}
	
	private object[] OnLansquenetChange (bool hasCallback, object[] options)
	{
		string tableName = (string)options [0];
		DataStoreEventType eventType = (DataStoreEventType)(int)options [1];
		Dictionary<string, object> data = (Dictionary<string, object>)options [2];
		// Both tables lead to the same role: a player_lansq row carries it in "id", and a force
		// row carries it in "player_lansq_id".
		int id = 0;
		if (tableName == PlayerDBTableNames.GetTableName (PlayerDBTableNameIndex.player_lansq)) {
			id = (int)data ["id"];
		} else if (tableName == PlayerDBTableNames.GetTableName (PlayerDBTableNameIndex.player_lansq_force)) {
			id = (int)data ["player_lansq_id"];
		}
		if (eventType == DataStoreEventType.Insert) {
			// Re-queries the joined row so that the rebuilt role always reflects both tables,
			// whichever of the two changed. If the player_lansq row arrives before its force row,
			// the join returns 0 rows; the handler then logs, sends no event and leaves any
			// existing entry untouched, and the later force insert finds the full row.
			List<Dictionary<string,object>> result = DataStore.Instance.Query ("select * from player_lansq pl, player_lansq_force plf where pl.id=plf.player_lansq_id and pl.id=?", id);
			if (result.Count != 1) {
				Debug.LogError (string.Format ("OnLansquenetChange count={0} error", result.Count));
				return null;
			}
			lansquenetDict.Remove (id);
			LansquenetRoleSrvData srvData = new LansquenetRoleSrvData ();
			srvData.InitWithDB (result [0]);
			LansquenetRoleInfo role = new LansquenetRoleInfo ();
			role.Init (srvData);
			lansquenetDict.Add (srvData.id, role);
		} else if (eventType == DataStoreEventType.Delete) {
			lansquenetDict.Remove (id);
		}
		EventDispatcher.SendEvent (DataEventDef.Data_Storage_Prop_CountChanged, new object[]{ PropType.Aide });
		return null;
	}
	
	/// <summary>
	/// Creates every dictionary and always returns true. Until this runs, the Init*Data loaders,
	/// Clear and the change handlers registered in Awake would dereference null dictionaries.
	/// </summary>
	public bool Init ()
	{
		lansquenetDict = new Dictionary<int, LansquenetRoleInfo> ();
		weaponDict = new Dictionary<int, WeaponData> ();
		weaponSkillDict = new Dictionary<int, WeaponSkillData> ();
		fragmentDict = new Dictionary<int, PropInfo> ();
		materialDict = new Dictionary<int, PropInfo> ();
		consumableDict = new Dictionary<int, PropInfo> ();
		avatarDict = new Dictionary<int, PropInfo> ();
		localAllLansquenetDict = new Dictionary<int, LansquenetRoleInfo> ();
		localAllWeaponDic = new Dictionary<int, WeaponData> ();
		DecorationDataDic = new Dictionary<int, DecorationData> ();
		_propsCacheDict = new Dictionary<int, Ixvovik.Props>();
		return true;
	}
	
	/// <summary>
	/// Empties the dictionaries in place rather than replacing them, so references held elsewhere
	/// see the empty state. Requires Init to have run.
	/// </summary>
	public void Clear ()
	{
		lansquenetDict.Clear ();
		weaponDict.Clear ();
		fragmentDict.Clear ();
		materialDict.Clear ();
		consumableDict.Clear ();
		avatarDict.Clear ();
		_propsCacheDict.Clear();
		localAllLansquenetDict.Clear ();
		localAllWeaponDic.Clear ();
		DecorationDataDic.Clear ();
	}
	
	public void InitLansquenetData ()
	{
		lansquenetDict.Clear ();
		// An inner join, so a role without a force row is not loaded. Add throws if two force rows
		// share one player_lansq_id.
		List<Dictionary<string,object>> result = DataStore.Instance.Query ("select * from player_lansq pl, player_lansq_force plf where pl.id=plf.player_lansq_id");
		foreach (Dictionary<string,object> item in result) {
			LansquenetRoleSrvData srvData = new LansquenetRoleSrvData ();
			srvData.InitWithDB (item);
			LansquenetRoleInfo role = new LansquenetRoleInfo ();
			role.Init (srvData);
			lansquenetDict.Add (srvData.id, role);
		}
	}
	
	/// <summary>
	/// Clears weaponDict, which also drops the skill entries InitSkillData puts there. Calling this
	/// before InitSkillData keeps both kinds of entry; the reverse order leaves only weapons.
	/// </summary>
	public void InitWeaponData ()
	{
		weaponDict.Clear ();
		List<Dictionary<string,object>> result = DataStore.Instance.Query ("select * from player_weapon as pw");
		for (int i = 0; i < result.Count; i++) {
			WeaponSrvData srvData = new WeaponSrvData ();
			srvData.InitWithDB (result [i]);
			WeaponData data = new WeaponData ();
			data.Init (srvData);
			weaponDict.Add (srvData.id, data);
		}
	}
	
	/// <summary>
	/// Clears only weaponSkillDict and then adds each skill to weaponDict as well. If the same id
	/// is already in weaponDict, Add throws.
	/// </summary>
	public void InitSkillData ()
	{
		weaponSkillDict.Clear ();
		List<Dictionary<string,object>> result = DataStore.Instance.Query ("select * from player_skill as ps");
		for (int i = 0; i < result.Count; i++) {
			SkillSrvData srvData = new SkillSrvData ();
			srvData.InitWithDB (result [i]);
			WeaponSkillData data = new WeaponSkillData ();
			data.Init (srvData);
			weaponDict.Add (srvData.id, data);
			weaponSkillDict.Add (srvData.id, data);
		}
	}
	
	/// <summary>
	/// An Insert event works as an upsert on the chosen dictionary. For an existing entry, a count
	/// of 0 or below removes it and any other count updates it. For an absent id, an entry is added
	/// only when the count is above 0. For example, an entry at 5 that receives count 0 is removed,
	/// and an absent id that receives count 3 is added. Prop types other than the four handled, and
	/// event types other than Insert and Delete, leave everything unchanged.
	/// </summary>
	public void UpdatePropData (PropType pt, DataStoreEventType et, Dictionary<string,object> data)
	{
		Dictionary<int, PropInfo> propDict = null;
		switch (pt) {
		case PropType.Consumable:
			propDict = consumableDict;
			break;
		case PropType.Fragment:
			propDict = fragmentDict;
			break;
		case PropType.Material:
			propDict = materialDict;
			break;
		case PropType.Avatar:
			propDict = avatarDict;
			break;
		default:
			break;
		}
		if (propDict != null) {
			int id = (int)data ["prop_id"];
			if (et == DataStoreEventType.Insert) {
				PropInfo raw;
				int count = (int)data ["count"];
				if (propDict.TryGetValue (id, out raw)) {
					if (count <= 0) {
						propDict.Remove (id);
					} else {
						raw.Update ((int)data ["count"]);
					}
					return;
				} else {
					if (count > 0) {
						PropInfo info = new PropInfo ((int)data ["prop_id"], (int)data ["count"]);
						propDict.Add (info.id, info);
						return;
					}
					
				}
			} else if (et == DataStoreEventType.Delete) {
				if (propDict.ContainsKey (id)) {
					propDict.Remove (id);
				}
			}
		}
	}
	
	public void InitFragmentData ()
	{
		fragmentDict.Clear ();
		InitPropWithDB (PropType.Fragment);
	}
	
	public void InitMaterialData ()
	{
		materialDict.Clear ();
		InitPropWithDB (PropType.Material);
	}
	
	public void InitConsumableData ()
	{
		consumableDict.Clear ();
		InitPropWithDB (PropType.Consumable);
		// Applies the same descending sub_type reorder as OnPropChange, so a fresh load and later
		// updates produce the same ordering.
		consumableDict = consumableDict.OrderByDescending(o => o.Value.propCfg.sub_type).ToDictionary(p => p.Key, o => o.Value);
		Debug.Log(consumableDict);
	}
	
	public void InitAvatarData ()
	{
		avatarDict.Clear ();
		InitPropWithDB (PropType.Avatar);
	}
	
	/// <summary>
	/// Fills the chosen dictionary from its player table. Fragment, material and consumable queries
	/// filter on count&gt;0, but the avatar query does not, so avatars with count 0 are loaded here
	/// even though UpdatePropData would drop them. For a duplicate prop_id, the first row is kept.
	/// Any other type leaves the result empty and propDict null, so nothing is added.
	/// </summary>
	private void InitPropWithDB (PropType type)
	{
		Dictionary<int, PropInfo> propDict = null;
		List<Dictionary<string,object>> result = new List<Dictionary<string, object>> ();
		switch (type) {
		case PropType.Consumable:
			propDict = consumableDict;
			result = DataStore.Instance.Query ("select * from player_consumable where count>0");
			break;
		case PropType.Fragment:
			propDict = fragmentDict;
			result = DataStore.Instance.Query ("select * from player_fragment where count>0");
			break;
		case PropType.Material:
			propDict = materialDict;
			result = DataStore.Instance.Query ("select * from player_material where count>0");
			break;
		case PropType.Avatar:
			propDict = avatarDict;
			result = DataStore.Instance.Query ("select * from player_avatar");
			break;
		default:
			break;
		}
		if (propDict != null)
		{
			for (int i = 0; i < result.Count; i++) {
				PropInfo info = new PropInfo ((int)result [i] ["prop_id"], (int)result [i] ["count"]);
				if (!propDict.ContainsKey (info.id)) {
					propDict.Add (info.id, info);
				}
			}
		}
	}
	
	public void InitDecorationDB ()
	{	
		DecorationDataDic.Clear ();
		// Keyed by props_id as set by DecorationData.init; a duplicate props_id makes Add throw.
		List<Dictionary<string,object>> result = DataStore.Instance.Query ("select * from player_decoration as pw");
		for (int i = 0; i < result.Count; i++) {
			DecorationData data = new DecorationData ();
			data.init (result [i]);
			DecorationDataDic.Add (data.props_id, data);
		}
	}
	
	public void InitSqlDecorationDB ()
	{
		List<Decoration> dataList = DAO<Decoration>.GetInfosWithSql ("select * from Props where type =8");
	}
	
	/// <summary>
	/// Returns the owned count of consumable 3201, or 0 when that entry is absent.
	/// </summary>
	public int GetRevivalCount ()
	{
		PropInfo revivalInfo = GetPropInfoWithType (PropType.Consumable, 3201);
		if (revivalInfo == null) {
			return 0;
		}
		return revivalInfo.count;
	}
	
	/// <summary>
	/// Only the four prop dictionaries are searched; PropType.Weapon and every other type return
	/// null.
	/// </summary>
	public PropInfo GetPropInfoWithType (PropType type, int id)
	{
		Dictionary<int, PropInfo> dict = null;
		if (type == PropType.Fragment) {
			dict = fragmentDict;
		} else if (type == PropType.Material) {
			dict = materialDict;
		} else if (type == PropType.Consumable) {
			dict = consumableDict;
		} else if (type == PropType.Avatar) {
			dict = avatarDict;
		}
		if (dict != null && dict.ContainsKey (id)) {
			return dict [id];
		}
		return null;
	}
	
	/// <summary>
	/// Skill weapons are also found here, because InitSkillData and OnWeaponChange store them in
	/// weaponDict.
	/// </summary>
	public WeaponData GetWeaponData (int id)
	{
		if (weaponDict.ContainsKey (id)) {
			return weaponDict [id];
		}
		Debug.Log (string.Format ("UserDataManager GetWeaponData err id={0}", id));
		return null;
	}
	
	/// <summary>
	/// Collects owned weapons whose config weapon_id matches. A star of -1 accepts any star, and
	/// with containUse false every weapon whose equipState is not None is skipped. For example,
	/// (10, 3) returns the unequipped copies of weapon 10 at 3 stars. WeaponUpgradeIsEnough counts
	/// material copies with it.
	/// </summary>
	public List<WeaponData> GetWeaponDataWithWeaponId (int weaponId, int star = -1, bool containUse = false)
	{
		List<WeaponData> arr = new List<WeaponData> ();
		foreach (KeyValuePair<int, WeaponData> item in weaponDict) {
			WeaponData data = item.Value;
			if (!containUse && data.equipState != WeaponEquipState.None) {
				continue;
			}
			if (weaponId == data.props.weapon_id) {
				if (star != -1 && star != data.props.star) {
					continue;
				}
				arr.Add (data);
			}
		}
		return arr;
	}
	
	public LansquenetRoleInfo GetLansquenetData (int id)
	{
		if (lansquenetDict.ContainsKey (id)) {
			return lansquenetDict [id];
		}
		Debug.Log (string.Format ("UserDataManager GetLansquenetData err id={0}", id));
		return null;
	}
	
	/// <summary>
	/// Same filter for roles: lansq_id must match, star -1 accepts any star, and containUse false
	/// skips every role already placed in a team slot (slotType not None).
	/// </summary>
	public List<LansquenetRoleInfo> GetLansquenetDataWithLansqId (int lansqId, int star = -1, bool containUse = false)
	{
		List<LansquenetRoleInfo> arr = new List<LansquenetRoleInfo> ();
		foreach (KeyValuePair<int, LansquenetRoleInfo> item in lansquenetDict) {
			LansquenetRoleInfo data = item.Value;
			if (!containUse && data.slotType != SlotType.None) {
				continue;
			}
			if (lansqId == data.srvData.lansq_id) {
				if (star != -1 && star != data.srvData.star) {
					continue;
				}
				arr.Add (data);
			}
		}
		return arr;
	}
	
	public Ixvovik.Props GetProps (int id)
	{
		if (_propsCacheDict.ContainsKey(id))
		{
			return _propsCacheDict[id];
		}

		Debug.Log(string.Format("UserDataManager getProps err id={0}", id));
		return null;
	}
	/// <summary>
	/// Gets the local weapon data.
	/// </summary>
	/// <returns>The local weapon data.</returns>
	/// <param name="propid">Propid.</param>
	public WeaponData GetLocalWeaponData (int propid)
	{
		if (localAllWeaponDic.ContainsKey (propid)) {
			return localAllWeaponDic [propid];
		}
		WeaponInfo weaponInfo = DAO<WeaponInfo>.GetInfoWithSqlPrepare ("select * from WeaponInfo where id=?", propid);
		Assert.Be (weaponInfo != null, "GetLocalWeaponData error propid={0}", propid);
		WeaponStar weaponStarCfg = DAO<WeaponStar>.GetInfoWithSqlPrepare ("select * from WeaponStar where id=?", weaponInfo.star_max);
		WeaponSrvData srvData = new WeaponSrvData ();
		srvData.weapon_id = propid;
		srvData.lv = weaponStarCfg.weapon_lv_max;
		srvData.star = weaponInfo.star_max;
		srvData.exp = 0;
		srvData.widgets = new int[6];
		for (int i = 0; i < 6; ++i) {
			srvData.widgets [i] = srvData.lv;
		}
		WeaponData data = new WeaponData ();
		data.Init (srvData);
		localAllWeaponDic.Add (propid, data);
		return data;
	}
	/// <summary>
	/// Gets the local lansquenet data.
	/// </summary>
	/// <returns>The local lansquenet data.</returns>
	/// <param name="propid">Propid.</param>
	public LansquenetRoleInfo GetLocalLansquenetData (int propid)
	{
		if (localAllLansquenetDict.ContainsKey (propid)) {
			return localAllLansquenetDict [propid];
		}
		LansquenetInfo lansquenetInfo = DAO<LansquenetInfo>.GetInfoWithSqlPrepare ("select * from LansquenetInfo where id=?", propid);
		Assert.Be (lansquenetInfo != null, "GetLocalLansquenetData error propid={0}", propid);
		Ixvovik.LansquenetStarUpgrade lansStarUp = DAO<LansquenetStarUpgrade>.GetInfoWithSqlPrepare ("select * from LansquenetStarUpgrade where id=?", lansquenetInfo.star_max);
		LansquenetRoleInfo data = new LansquenetRoleInfo ();
		LansquenetRoleSrvData srvData = new LansquenetRoleSrvData ();
		srvData.lansq_id = propid;
		srvData.star = lansquenetInfo.star_max;
		srvData.lv = lansStarUp.need_lv_max;
		srvData.exp = 0;
		srvData.equips = new int[5];
		for (int i = 0; i < 5; ++i) {
			srvData.equips [i] = srvData.lv;
		}
		data.Init (srvData);
		localAllLansquenetDict.Add (propid, data);
		return data;
	}
	
	public List<WeaponData> GetNotUseWeapons ()
	{
		List<WeaponData> dataList = new List<WeaponData> ();
		// Iterates Instance.weaponDict rather than this object's field; the two are the same only
		// when this component is the one GameRoot holds. Equipped weapons and the weapon whose
		// props.id equals Constant.defultLansqWeapon are left out.
		foreach (KeyValuePair<int, WeaponData> kvp in Instance.weaponDict) {
			if (kvp.Value.equipState == WeaponEquipState.None) {
				if (kvp.Value.props.id != Constant.defultLansqWeapon) {
					dataList.Add (kvp.Value);
				}
			}
		}
		return dataList;
	}
	
	public UnityEngine.Sprite GetPropIconByPropId (int id)
	{
		if(!_propsCacheDict.ContainsKey(id))
			{return null;}
		
		UnityEngine.Sprite icon = null;
		Ixvovik.Props prop = _propsCacheDict[id];
		if (prop != null) {
			// The second argument is true only for prop types 1, 4 and 12.
			icon = Ixvovik.ResUtil.GetPropIconByIconName (prop.icon, prop.type == 1 || prop.type == 4 || prop.type == 12);
		}
		return icon;
	}
	
	public UnityEngine.Sprite GetSmallPropIconByPropId (int id)
	{
		if(!_propsCacheDict.ContainsKey(id))
		{return null;}
		
		UnityEngine.Sprite icon = null;
		Ixvovik.Props prop = _propsCacheDict[id];
		if (prop != null) {
			// Unlike GetPropIconByPropId, only types 1 and 4 take the icon_special path; type 12
			// uses the plain icon with false here.
			if (prop.type == 1 || prop.type == 4) {
				icon = Ixvovik.ResUtil.GetPropIconByIconName (prop.icon_special, true);
			} else {
				icon = Ixvovik.ResUtil.GetPropIconByIconName (prop.icon, false);
			}
		}
		return icon;
	}
	
	/// <summary>
	/// A prop in either avatarDict or DecorationDataDic counts as owned. Matching the player's
	/// current skin then overrides the result to InUse, even for an id that is not owned.
	/// </summary>
	public AvatarState GetStateByAvatarId (int avatarId)
	{
		AvatarState ret = AvatarState.NotOwn;
		if (avatarDict.ContainsKey (avatarId) || DecorationDataDic.ContainsKey (avatarId)) {
			ret = AvatarState.Own;
		}
		if (UserRoleManager.Instance.userRoleInfo.srvData.skin == avatarId) {
			ret = AvatarState.InUse;
		}
		return ret;
	}
	
	/// <summary>
	/// True as soon as one role has no team slot; false when no roles are loaded.
	/// </summary>
	public bool HasLansquenetCanJoinUp ()
	{
		bool ret = false;
		foreach (KeyValuePair<int, LansquenetRoleInfo> item in this.lansquenetDict) {
			if (item.Value.slotType == SlotType.None) {
				ret = true;
				break;
			}
		}
		return ret;
	}
	
	/// <summary>
	/// True when the star/level upgrade passes, or when any single widget enhancement passes.
	/// Widget indexes are passed as i + 1 because WeaponEquipmentIsEnough takes 1-based types. Both
	/// checks look the weapon up again by data.props.id, so they find it only when props.id equals
	/// the weaponDict key used here.
	/// </summary>
	public bool WeaponIsUpgrade (int id)
	{
		WeaponData data = GetWeaponData (id);
		if (data != null) {
			UpgradeErrorCode code = Instance.WeaponUpgradeIsEnough (data.props.id);
			if (code == UpgradeErrorCode.noError) {
				return true; //进阶可点击
			}
			int length = data.props.widgets.Length;
			for (int i = 0; i < length; i++) {
				EquipmentErrorCode code1 = Instance.WeaponEquipmentIsEnough (data.props.id, i + 1);
				if (code1 == EquipmentErrorCode.noError) {
					return true; //强化可点击
				} 
			}
		}
		return false; //都不可点击
	}
	
	/// <summary>
	/// The outcome depends on the star state. StarUpgrade needs need_mat_num unequipped copies of
	/// the same weapon_id at need_mat_star. Normal needs enough exp items and gold. FullStar
	/// returns levelFull. Any other state falls through to noError.
	/// </summary>
	public UpgradeErrorCode WeaponUpgradeIsEnough (int id)
	{
		WeaponData data = GetWeaponData (id);
		if (data == null) {
			return UpgradeErrorCode.configNoExist;
		}
		if (!data.IsWeaponCanUpgrade ()) {
			return UpgradeErrorCode.UnUpgradable; //不可强化
		}
		if (data.GetStarState () == StarState.StarUpgrade) { //升星
			WeaponStarUpgrade starUpInfo = DAO<WeaponStarUpgrade>.GetById (data.Star);
			int needMatStarCount = starUpInfo.need_mat_num;
			int needMatStar = starUpInfo.need_mat_star;
			List<WeaponData> dataList = GetWeaponDataWithWeaponId (data.props.weapon_id, needMatStar);
			if (dataList.Count < needMatStarCount) {
				return UpgradeErrorCode.starNoEnough;
			}
		} else if (data.GetStarState () == StarState.Normal) { //升级
			int allCount = 0;
			int minExp = 1000;
			// Sums exp over every owned WeaponExp consumable as exp times count, and tracks the
			// smallest exp per item. For example, three items of exp 100 plus one of 500 give
			// allCount 800 and minExp 100.
			List<Ixvovik.Props> newList = DAO<Ixvovik.Props>.GetInfosWithCondition ("Props", "type", (Int32)ItemType.Consumable, "sub_type", (int)ConsumableSubType.WeaponExp);
			for (int i = 0; i < newList.Count; i++) {
				PropInfo tmpInfo = GetPropInfoWithType (PropType.Consumable, newList [i].id);
				if (tmpInfo != null && tmpInfo.count > 0) {
					int exp = tmpInfo.propCfg.exp;
					int rawCount = 0;
					if (minExp > exp) {
						minExp = exp;
					}
					for (int j = 0; j < tmpInfo.count; j++) {
						allCount += exp;
						rawCount += 1;
					}
				}
			}
			int sumExp = data.GetExpByLv (data.props.lv);
			if (allCount < sumExp - data.props.exp) {
				return UpgradeErrorCode.consumableNoEnough;
			}
			// Gold is the missing exp divided by 10 (integer division), raised to at least the
			// smallest item exp divided by 10. Missing 800 with minExp 100 costs max(80, 10) = 80.
			// With no exp items owned, this point is reached only when the missing exp is 0 or
			// below, and minExp stays 1000, so the cost is 100.
			int needGold = (sumExp - data.props.exp) / 10;
			if (needGold < minExp / 10) {
				needGold = minExp / 10;
			}
			if (UserRoleManager.Instance.userRoleInfo.srvData.gold < needGold) {
				return UpgradeErrorCode.goldNoEnough;
			}
		} else if (data.GetStarState () == StarState.FullStar) {
			return UpgradeErrorCode.levelFull;
		}
		return UpgradeErrorCode.noError;
	}
	
	public UpgradeErrorCode LansquenetUpgradeIsEnough (int id)
	{
		LansquenetRoleInfo data = GetLansquenetData (id);
		if (data == null) {
			return UpgradeErrorCode.configNoExist;
		}
		// Material copies are counted as for weapons, from lansStarUpgrade. A diamond cost above 0
		// is the only currency checked; gold is checked only when cost_diamond is 0 or below.
		if (data.GetStarState () == StarState.StarUpgrade) {
			int needMatStar = data.lansStarUpgrade.need_mat_star;
			int needMatStarCount = data.lansStarUpgrade.need_mat_num;
			List<LansquenetRoleInfo> dataList = GetLansquenetDataWithLansqId (data.srvData.lansq_id, needMatStar);
			if (dataList.Count < needMatStarCount) {
				return UpgradeErrorCode.starNoEnough;
			}
			if (data.lansStarUpgrade.cost_diamond > 0) {
				if (UserRoleManager.Instance.userRoleInfo.srvData.diamond < data.lansStarUpgrade.cost_diamond) {
					return UpgradeErrorCode.diamondNoEnough;
				}
			} else if (data.lansStarUpgrade.cost_gold > 0 && UserRoleManager.Instance.userRoleInfo.srvData.gold < data.lansStarUpgrade.cost_gold) {
				return UpgradeErrorCode.goldNoEnough;
			}
		} else if (data.GetStarState () == StarState.Normal) { //升级
			// A role at or above the player's level cannot gain a level. The exp target is the
			// requirement for lv + 1 minus current exp, and gold follows the same divide-by-10
			// rule with a floor as the weapon case.
			if (data.srvData.lv >= UserRoleManager.Instance.userRoleInfo.srvData.lv) {
				return UpgradeErrorCode.levelError;
			}
			int allCount = 0;
			int minExp = 1000;
			List<Ixvovik.Props> newList = DAO<Ixvovik.Props>.GetInfosWithCondition ("Props", "type", (Int32)Ixvovik.ItemType.Consumable, "sub_type", (int)ConsumableSubType.AideExp);
			for (int i = 0; i < newList.Count; i++) {
				PropInfo tmpInfo = GetPropInfoWithType (PropType.Consumable, newList [i].id);
				if (tmpInfo != null && tmpInfo.count > 0) {
					int exp = tmpInfo.propCfg.exp;
					int rawCount = 0;
					if (minExp > exp) {
						minExp = exp;
					}
					for (int j = 0; j < tmpInfo.count; j++) {
						allCount += exp;
						rawCount += 1;
					}
				}
			}
			int sumExp = LansquenetRoleInfo.GetNeedExpByLv (data.srvData.lv + 1);
			if (allCount < sumExp - data.srvData.exp) {
				return UpgradeErrorCode.consumableNoEnough;
			}
			int needGold = (sumExp - data.srvData.exp) / 10;
			if (needGold < minExp / 10) {
				needGold = minExp / 10;
			}
			if (UserRoleManager.Instance.userRoleInfo.srvData.gold < needGold) {
				return UpgradeErrorCode.goldNoEnough;
			}
		} else if (data.GetStarState () == StarState.FullStar) {
			return UpgradeErrorCode.levelFull;
		}
		return UpgradeErrorCode.noError;
	}
	
	/// <summary>
	/// type is a 1-based widget index into props.widgets; a 0 or an over-length value throws on the
	/// array access. The widget must be below the weapon's level. Its cost row is found by weapon
	/// type, widget type and current widget level.
	/// </summary>
	public EquipmentErrorCode WeaponEquipmentIsEnough (int weaponId, int type)
	{
		WeaponData data = GetWeaponData (weaponId);
		if (data == null) {
			Debug.Log (string.Format ("WeaponEquipmentIsEnough weaponId={0} error", weaponId));
			return EquipmentErrorCode.configNoExist;
		}
		if (!data.IsWeaponCanUpgrade ()) {
			return EquipmentErrorCode.UnUpgradable; //不可强化
		}
		int wLv = data.props.widgets [type - 1];
		if (wLv >= data.props.lv) {
			return EquipmentErrorCode.levelError;
		}
		Ixvovik.WeaponWidgetUpgrade weapWidUp = DAO<Ixvovik.WeaponWidgetUpgrade>.GetInfoWithCondition ("WeaponWidgetUpgrade", "type", data.type, "wtype", type, "lv", wLv);
		if (weapWidUp == null) {
			return EquipmentErrorCode.configNoExist;
		}
		// Five material slots (w, g, b, p, o) are checked in turn, each only when its need is
		// above 0. The first slot that is short, or whose material is not owned, returns
		// materialNoEnough. Currency follows the same rule: diamonds when cost_diamond is above 0,
		// otherwise gold when cost_gold is above 0.
		int needCount;
		needCount = weapWidUp.need_w;
		if (needCount > 0) {
			int matId = weapWidUp.mat_id_w;
			PropInfo info = GetPropInfoWithType (PropType.Material, matId);
			if (info == null || info.count < needCount) {
				return EquipmentErrorCode.materialNoEnough;
			}
		}
		needCount = weapWidUp.need_g;
		if (needCount > 0) {
			int matId = weapWidUp.mat_id_g;
			PropInfo info = GetPropInfoWithType (PropType.Material, matId);
			if (info == null || info.count < needCount) {
				return EquipmentErrorCode.materialNoEnough;
			}
		}
		needCount = weapWidUp.need_b;
		if (needCount > 0) {
			int matId = weapWidUp.mat_id_b;
			PropInfo info = GetPropInfoWithType (PropType.Material, matId);
			if (info == null || info.count < needCount) {
				return EquipmentErrorCode.materialNoEnough;
			}
		}
		needCount = weapWidUp.need_p;
		if (needCount > 0) {
			int matId = weapWidUp.mat_id_p;
			PropInfo info = GetPropInfoWithType (PropType.Material, matId);
			if (info == null || info.count < needCount) {
				return EquipmentErrorCode.materialNoEnough;
			}
		}
		needCount = weapWidUp.need_o;
		if (needCount > 0) {
			int matId = weapWidUp.mat_id_o;
			PropInfo info = GetPropInfoWithType (PropType.Material, matId);
			if (info == null || info.count < needCount) {
				return EquipmentErrorCode.materialNoEnough;
			}
		}
		if (weapWidUp.cost_diamond > 0) {
			if (UserRoleManager.Instance.userRoleInfo.srvData.diamond < weapWidUp.cost_diamond) {
				return EquipmentErrorCode.diamondNoEnough;
			}
		} else if (weapWidUp.cost_gold > 0 && UserRoleManager.Instance.userRoleInfo.srvData.gold < weapWidUp.cost_gold) {
			return EquipmentErrorCode.goldNoEnough;
		}
		return EquipmentErrorCode.noError;
	}
	
	public EquipmentErrorCode EquipmentIsEnough (RoleType userType, int type, int lansquenetId)
	{
		// The level starts as the player's equip level for this 1-based type and is replaced by
		// the role's equip level for a lansquenet. A missing role returns configNoExist. For any
		// other RoleType, the player's level is used and no level cap is checked.
		int lv = UserRoleManager.Instance.userRoleInfo.srvData.equips [type - 1];
		if (userType == RoleType.Lansquenet) {
			LansquenetRoleInfo info = GetLansquenetData (lansquenetId);
			if (info == null) {
				return EquipmentErrorCode.configNoExist;
			}
			lv = info.srvData.equips [type - 1];
		}
		if (userType == RoleType.Player) {
			if (UserRoleManager.Instance.userRoleInfo.srvData.equips [type - 1] >= UserRoleManager.Instance.userRoleInfo.srvData.lv) {
				return EquipmentErrorCode.levelError;
			}
		} else if (userType == RoleType.Lansquenet) {
			LansquenetRoleInfo info = GetLansquenetData (lansquenetId);
			if (info != null) {
				if (info.srvData.equips [type - 1] >= info.srvData.lv) {
					return EquipmentErrorCode.levelError;
				}
			}
		}
		// The cost row is keyed by owner type, slot type and current equip level. The material and
		// currency checks after it match those in WeaponEquipmentIsEnough.
		Ixvovik.EquipmentUpgrade equipUp = DAO<Ixvovik.EquipmentUpgrade>.GetInfoWithCondition ("EquipmentUpgrade", "user_type", (int)userType, "type", type, "lv", lv);
		if (equipUp == null) {
			return EquipmentErrorCode.configNoExist;
		}
		int needCount;
		needCount = equipUp.need_w;
		if (needCount > 0) {
			int matId = equipUp.mat_id_w;
			PropInfo info = GetPropInfoWithType (PropType.Material, matId);
			if (info == null || info.count < needCount) {
				return EquipmentErrorCode.materialNoEnough;
			}
		}
		needCount = equipUp.need_g;
		if (needCount > 0) {
			int matId = equipUp.mat_id_g;
			PropInfo info = GetPropInfoWithType (PropType.Material, matId);
			if (info == null || info.count < needCount) {
				return EquipmentErrorCode.materialNoEnough;
			}
		}
		needCount = equipUp.need_b;
		if (needCount > 0) {
			int matId = equipUp.mat_id_b;
			PropInfo info = GetPropInfoWithType (PropType.Material, matId);
			if (info == null || info.count < needCount) {
				return EquipmentErrorCode.materialNoEnough;
			}
		}
		needCount = equipUp.need_p;
		if (needCount > 0) {
			int matId = equipUp.mat_id_p;
			PropInfo info = GetPropInfoWithType (PropType.Material, matId);
			if (info == null || info.count < needCount) {
				return EquipmentErrorCode.materialNoEnough;
			}
		}
		needCount = equipUp.need_o;
		if (needCount > 0) {
			int matId = equipUp.mat_id_o;
			PropInfo info = GetPropInfoWithType (PropType.Material, matId);
			if (info == null || info.count < needCount) {
				return EquipmentErrorCode.materialNoEnough;
			}
		}
		if (equipUp.cost_diamond > 0) {
			if (UserRoleManager.Instance.userRoleInfo.srvData.diamond < equipUp.cost_diamond) {
				return EquipmentErrorCode.diamondNoEnough;
			}
		} else if (equipUp.cost_gold > 0 && UserRoleManager.Instance.userRoleInfo.srvData.gold < equipUp.cost_gold) {
			return EquipmentErrorCode.goldNoEnough;
		}
		return EquipmentErrorCode.noError;
	}
	
	public void ShowAllGotWeapons (List<KeyValuePair<int,int>> weapons)
	{
		// Calls the handler directly to show the first entry; each popup-end event then advances
		// the queue.
		_needShowWeapons = weapons;
		OnShowGotWeaponEnd (false, null);
	}
	
	/// <summary>
	/// Scans from the front for the first pair whose Value has a PropsRev row with star above 0,
	/// then removes every pair up to and including it. For example, in [(a,x0),(b,x1),(c,x2)] where
	/// only x1 qualifies, two pairs are removed, the popup opens with (b, x1), and (c,x2) waits. If
	/// none qualifies, index ends at Count-1 and the whole list is removed. The pair's Value serves
	/// both as the PropsRev id and as the second popup argument.
	/// </summary>
	private object[] OnShowGotWeaponEnd (bool hasCallback, object[] options)
	{
		int propId = 0;
		int propCount = 0;
		int index = -1;
		for (int i = 0; i < _needShowWeapons.Count; i++) {
			index = i;
			KeyValuePair<int,int> weapon = _needShowWeapons [i];
			PropsRev data = Ixvovik.DAO<Ixvovik.PropsRev>.GetById (weapon.Value);
			if (data != null && data.star > 0) {
				propId = weapon.Key;
				propCount = weapon.Value;
				break;
			}
		}
		for (int i = 0; i < index + 1; i++) {
			_needShowWeapons.RemoveAt (0);
		}
		// A propId of 0 means no qualifying pair was found, so no popup opens.
		if (propId != 0) {
			PageManager.Instance.PopPage ("StoreGetWeaponPopPage", new object[]{ propId, propCount });
		}
		return null;
	}
	
	//碎片拼装武器
	public void ReqFragmentComposeToWeapon (int srcId, int targetId, Action succ, Action<int, string> err)
	{
		// Sends the source and target ids. On success the response is logged as JSON before succ
		// runs. The two failure callbacks both reach err: the first with an empty message, the
		// second with "NetWork Error".
		Dictionary<string, string> para = new Dictionary<string, string> ();
		para.Add ("sid", string.Empty + srcId);
		para.Add ("tid", string.Empty + targetId);
		HttpManager.Instance.Send (UIURLDefs.FragmentCompose, "post", para, (succData) => {
			Debug.Log("succData = " + succData.ToJson());
			succ ();
		}, 
		        (ec) => {
			err (ec, string.Empty);
		}, (errCode) => {
			err (errCode, "NetWork Error");
		});
	}
	//雇佣兵交换
	public void ReqLansquenetChange (SlotType type, int selectedId, Action<int> succ, Action<int,string> err)
	{
		Dictionary<string, string> para = new Dictionary<string, string> ();
		para.Add ("pid", UserRoleManager.Instance.userRoleInfo.srvData.id.ToString());
		// The slot is sent as the SlotType value minus one. Both transports report success by
		// passing selectedId back.
		para.Add ("slot", string.Empty + (int)(type - 1));
		para.Add ("id", string.Empty + selectedId);
		if (GameRoot.netStatVersion == 1) {
			HttpManager.Instance.Send (UIURLDefs.LansChange, "post", para,
			(succData) => {
				succ (selectedId);
			},
			(ec) => {
				err (ec, string.Empty);
			}, (errCode) => {
				err (errCode, "LansquenetChange Error");
			});
		} else {
			ChangeLansqService.Instance.changeLansq (para, (succData) => {
				succ (selectedId);
			}, (ec) => {
				err (ec, string.Empty);
			}, (errCode) => {
				err (errCode, "LansquenetChange Error");
			});
		}
	}
	//佣兵武器穿戴
	public void ReqEquipWeaponChange (int who, WeaponPosType type, int selectedId, Action succ, Action<int,string> err)
	{
		Dictionary<string, string> para = new Dictionary<string, string> ();
		// A who of 1 or more is a 1-based index into the player's slots, and that slot's value
		// becomes pid; 0 sends the player's own id.
		if (who >= 1) {
			para.Add ("pid", UserRoleManager.Instance.userRoleInfo.srvData.slots [who - 1].ToString ());
		} else {
			para.Add ("pid", UserRoleManager.Instance.userRoleInfo.srvData.id.ToString ());
		}
		// The weapon services name the skill (secondary) slot 7, as WeaponInfoPage sends for a lock.
		para.Add ("type", string.Empty + (type == WeaponPosType.Secondary ? 7 : (int)type));
		para.Add ("who", string.Empty + who);
		para.Add ("id", string.Empty + selectedId);
		if (GameRoot.netStatVersion == 1) {
			HttpManager.Instance.Send (UIURLDefs.WeaponChange, "post", para,
			(succData) => {
				succ ();
			},
			(ec) => {
				err (ec, string.Empty);
			}, (errCode) => {
				err (errCode, "EquipWeaponChange Error");
			});
		} else {
			// This path passes only a success callback, so err is never called when netStatVersion
			// is not 1.
			ChangeWeaponService.Instance.changeWeapon (para, (succData) => {
				succ ();
			});
		}
	}
	//出售武器
	public void ReqWeaponSell (int weaponGid, Action succ, Action<int,string> err)
	{
		Dictionary<string, string> para = new Dictionary<string, string> ();
		para.Add ("pid", UserRoleManager.Instance.userRoleInfo.srvData.id.ToString ());
		para.Add ("dbid", string.Empty + weaponGid);
		para.Add ("cnt", string.Empty + 1);
		WeaponData weaponData = new WeaponData();
		// TryGetValue replaces the placeholder with the stored weapon, or with null on a miss, so
		// weaponGid must be a weaponDict key before the config id can be read on the next line.
		StorageManager.Instance.weaponDict.TryGetValue(weaponGid, out weaponData);
		para.Add("id", string.Empty + weaponData.weaponInfo.id.ToString());
		if (GameRoot.netStatVersion == 1) {
			HttpManager.Instance.SendPopError (UIURLDefs.SellItem, "post", para,
			(succData) => {
				succ ();
			}, null, null);
		} else {
			SellItemService.Instance.sellItem (para, (succData) => {
				succ ();
			});
		}
	}
	//锁定武器
	public void ReqWeaponLock (int weaponGid, int type, Action succ, Action<int,string> err = null)
	{
		Dictionary<string, string> para = new Dictionary<string, string> ();
		para.Add ("pid", UserRoleManager.Instance.userRoleInfo.srvData.id.ToString ());
		para.Add ("id", string.Empty + weaponGid);
		para.Add ("type", string.Empty + type);
		// Lock and unlock share one endpoint and service and differ only in oper: 1 here, 0 in
		// ReqWeaponUnlock.
		para.Add ("oper", string.Empty + 1);
		if (GameRoot.netStatVersion == 1) {
			HttpManager.Instance.SendPopError (UIURLDefs.WeaponLock, "post", para,
			(data) => {
				succ ();
			}, null, null);
		} else {
			LockWeaponService.Instance.lockWeapon (para, (data) => {
				succ ();
			});
		}
	}
	//解锁武器
	public void ReqWeaponUnlock (int weaponGid, int type, Action succ , Action<int, string> err = null)
	{
		Dictionary<string, string> para = new Dictionary<string, string> ();
		para.Add ("pid", UserRoleManager.Instance.userRoleInfo.srvData.id.ToString ());
		para.Add ("id", string.Empty + weaponGid);
		para.Add ("type", string.Empty + type);
		para.Add ("oper", string.Empty + 0);
		if (GameRoot.netStatVersion == 1) {
			HttpManager.Instance.SendPopError (UIURLDefs.WeaponLock, "post", para,
			(data) => {
				succ ();
			}, null, null);
		} else {
			LockWeaponService.Instance.lockWeapon (para, (data) => {
				succ ();
			});
		}
	}
	
	/// <summary>
	/// Always goes through HttpManager, whatever netStatVersion is.
	/// </summary>
	public void ReqAvatarChange (int avatarId, Action succ, Action<int, string> err)
	{
		Dictionary<string, string> para = new Dictionary<string, string> ();
		para.Add ("id", string.Empty + avatarId);
		HttpManager.Instance.SendPopError (UIURLDefs.PlayerSkin, "post", para,
		(data) => {
			succ ();
		}, (errCode) => {
			err (errCode, "AvatarChange Error");
		}, null);
	}
	
	/// <summary>
	/// Returns the matching dictionary as an object. Unlike GetPropInfoWithType it also covers
	/// PropType.Weapon. Any other type logs a warning and returns null.
	/// </summary>
	private System.Object GetStorageByType (PropType type)
	{
		switch (type) {
		case PropType.Consumable:
			return consumableDict;
		case PropType.Fragment:
			return fragmentDict;
		case PropType.Material:
			return materialDict;
		case PropType.Weapon:
			return weaponDict;
		case PropType.Avatar:
			return avatarDict;
		default:
			Log.W ("I got the item with type {0} ,but not special a storage for it!");
			break;

		}
		return null;
	}

	/// <summary>
	/// Reloads every Props config row into the cache; a duplicate id makes Add throw.
	/// </summary>
	public void InitPropsCache()
	{
		_propsCacheDict.Clear();
		var propsData = DAO<Ixvovik.Props>.GetAllInfos ("Props");
		for (int i = 0; i < propsData.Count; i++)
		{
			_propsCacheDict.Add(propsData[i].id, propsData[i]);
		}
	}
	
	// A weapon row's locked flag.
	public enum LockType { UnLock = 0, Locked = 1 }

	public enum UpgradeErrorCode
	{
		noError = 0,
		diamondNoEnough = 1,
		goldNoEnough = 2,
		levelError = 3,
		consumableNoEnough = 4,
		starNoEnough = 5,
		configNoExist = 6,
		levelFull = 7,
		UnUpgradable = 8,
		/// <summary>
		/// Ok and Success are aliases of noError, so they compare equal to it.
		/// </summary>
		Ok = noError, Success = noError,
	}
	//装备强化错误码
	public enum EquipmentErrorCode
	{
		noError = 0,
		diamondNoEnough = 1,
		goldNoEnough = 2,
		materialNoEnough = 3,
		levelError = 4,
		configNoExist = 5,
		UnUpgradable = 6,
		/// <summary>
		/// success, Success and enough are all aliases of noError.
		/// </summary>
		success = noError, Success = noError, enough = noError,
	}
}
