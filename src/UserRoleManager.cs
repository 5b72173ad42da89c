/*
 * Keeps the local player's role data and per-module status records in step with the local player
 * database and gives other game code read access to them. Awake subscribes handlers to
 * table-change events, and each handler refreshes the cached data and then dispatches its own
 * data-changed event for the UI. InitUserRoleData and InitPlayerModuleStatus fill the caches, and
 * Clear empties them. Most getters read userRoleInfo directly, so they need InitUserRoleData to
 * have run. A few methods send HTTP requests for the troop switch and the weapon switch.
 */
using System;
using System.Collections.Generic;
using Ixvovik;
using UnityEngine;

public class UserRoleManager : MonoBehaviour
{
    /// <summary>
    /// Module status records keyed by their "type" column. Each key holds one object that is
    /// updated in place, so a reference returned by GetPlayerModuleStatus sees later changes.
    /// </summary>
    private Dictionary<int, PlayerModuleStatus> _playerModuleStatus =
        new Dictionary<int, PlayerModuleStatus>();

    // 该Player的属性
    public UserRoleInfo userRoleInfo { get; private set; }

    /// <summary>
    /// Resolved through GameRoot on every access. It is null when no GameRoot exists.
    /// </summary>
    public static UserRoleManager Instance
    {
        get {
            if (GameRoot.Instance != null) {
                return GameRoot.Instance.userRoleManager;
            } else {
                return null;
            }
        }
    }

    public Dictionary<int, PlayerModuleStatus> PlayerMoudleStatus {
        get { return _playerModuleStatus; }
    }

    /// <summary>
    /// Six player tables all route to OnPlayerChange, which rebuilds the whole role record. The
    /// money and module-status tables have their own lighter handlers.
    /// </summary>
    private void Awake()
    {
        EventDispatcher.RegEvent(PlayerDBTableNames.GetTableName(PlayerDBTableNameIndex.player)
            , OnPlayerChange);
        EventDispatcher.RegEvent(PlayerDBTableNames.GetTableName(PlayerDBTableNameIndex.player_daily_stats)
            , OnPlayerChange);
        EventDispatcher.RegEvent(PlayerDBTableNames.GetTableName(PlayerDBTableNameIndex.player_force)
            , OnPlayerChange);
        EventDispatcher.RegEvent(PlayerDBTableNames.GetTableName(PlayerDBTableNameIndex.player_team)
            , OnPlayerChange);
        EventDispatcher.RegEvent(PlayerDBTableNames.GetTableName(PlayerDBTableNameIndex.user)
            , OnPlayerChange);
        EventDispatcher.RegEvent(PlayerDBTableNames.GetTableName(PlayerDBTableNameIndex.player_pvp_rank)
            , OnPlayerChange);
        EventDispatcher.RegEvent(PlayerDBTableNames.GetTableName(PlayerDBTableNameIndex.player_money)
            , OnMoneyChange);
        EventDispatcher.RegEvent(PlayerDBTableNames.GetTableName(PlayerDBTableNameIndex.player_module_status)
            , OnPlayerModuleStatusChange);
    }

    /// <summary>
    /// Unregisters the same table and handler pairs registered in Awake, so the dispatcher does not
    /// call handlers on a destroyed component.
    /// </summary>
    private void OnDestroy()
    {
        EventDispatcher.UnRegEvent(PlayerDBTableNames.GetTableName(PlayerDBTableNameIndex.player)
            , OnPlayerChange);
        EventDispatcher.UnRegEvent(PlayerDBTableNames.GetTableName(PlayerDBTableNameIndex.player_daily_stats)
            , OnPlayerChange);
        EventDispatcher.UnRegEvent(PlayerDBTableNames.GetTableName(PlayerDBTableNameIndex.player_force)
            , OnPlayerChange);
        EventDispatcher.UnRegEvent(PlayerDBTableNames.GetTableName(PlayerDBTableNameIndex.player_team)
            , OnPlayerChange);
        EventDispatcher.UnRegEvent(PlayerDBTableNames.GetTableName(PlayerDBTableNameIndex.user)
            , OnPlayerChange);
        EventDispatcher.UnRegEvent(PlayerDBTableNames.GetTableName(PlayerDBTableNameIndex.player_pvp_rank)
            , OnPlayerChange);
        EventDispatcher.UnRegEvent(PlayerDBTableNames.GetTableName(PlayerDBTableNameIndex.player_money)
            , OnMoneyChange);
        EventDispatcher.UnRegEvent(PlayerDBTableNames.GetTableName(PlayerDBTableNameIndex.player_module_status)
            , OnPlayerModuleStatusChange);
    }

    private object[] OnPlayerModuleStatusChange(bool hasCallback, object[] options)
    {
        // The dispatcher passes the table name, the change type and the changed row as
        // options[0..2]. Only the row is used below.
        string tableName = (string)options[0];
        DataStoreEventType eventType = (DataStoreEventType)(options[1]);
        var tableValue = (Dictionary<string, object>)options[2];
        int type = (int)tableValue["type"];

        PlayerModuleStatus status;
        // A known type keeps its existing object and only its six int fields are overwritten. An
        // unknown type gets a new object added under that key.
        if (_playerModuleStatus.TryGetValue(type, out status))
        {
            status.int1 = (int)tableValue["int1"];
            status.int2 = (int)tableValue["int2"];
            status.int3 = (int)tableValue["int3"];
            status.int4 = (int)tableValue["int4"];
            status.int5 = (int)tableValue["int5"];
            status.int6 = (int)tableValue["int6"];
        }
        else
        {
            status = new PlayerModuleStatus();
            status.type = (int)tableValue["type"];
            status.int1 = (int)tableValue["int1"];
            status.int2 = (int)tableValue["int2"];
            status.int3 = (int)tableValue["int3"];
            status.int4 = (int)tableValue["int4"];
            status.int5 = (int)tableValue["int5"];
            status.int6 = (int)tableValue["int6"];
            _playerModuleStatus.Add(type, status);
        }

        // Listeners receive only the module type and fetch the values through
        // GetPlayerModuleStatus.
        EventDispatcher.SendEvent(DataEventDef.Data_PlayerModuleStatus_Change, new object[] { status.type });
        return null;
    }

    private object[] OnPlayerChange(bool hasCallback, object[] options)
    {
        // Rereads the full player record from the database on any change to the related tables. It
        // expects userRoleInfo to be set already by InitUserRoleData.
        var srvData = UserRoleSrvData.CreateWithPlayerDB();
        userRoleInfo.Init(srvData);
        // Pushes the refreshed pvp_xp into the pk rank list so the ranking shows the new score.
        RankManager.Instance.ChangeUserScore(RankListMode.pk, srvData.pvp_xp);
        EventDispatcher.SendEvent(DataEventDef.Data_EPChanged, new object[] { });

        return null;
    }

    private object[] OnMoneyChange(bool hasCallback, object[] options)
    {
        // Updates only the four currency fields from the changed row. The rest of srvData is not
        // reread.
        var tableValue = (Dictionary<string, object>)options[2];
        userRoleInfo.srvData.gold = (int) tableValue["gold"];
        userRoleInfo.srvData.diamond = (int) tableValue["diamond"];
        userRoleInfo.srvData.pvpgold = (int) tableValue["pvp_gold"];
        userRoleInfo.srvData.clggold = (int) tableValue["clg_gold"];
        // Gold and diamond listeners are both notified. No separate events are sent for the pvp
        // and challenge currencies.
        EventDispatcher.SendEvent (DataEventDef.Data_GoldChanged, new object[] { });
        EventDispatcher.SendEvent (DataEventDef.Data_DiamondChanged, new object[] { });

        return null;
    }

    public bool Init() {
        return true;
    }

    /// <summary>
    /// Afterwards, getters that read userRoleInfo fail until InitUserRoleData runs again.
    /// </summary>
    public void Clear()
    {
        userRoleInfo = null;
        _playerModuleStatus.Clear();
    }

    // 初始化模块状态
    public void InitPlayerModuleStatus()
    {
        // Reads every row of the module status table. A type that is already cached, whether from
        // an earlier row or from a change event, keeps its existing entry.
        var result = DataStore.Instance.Query ("select * from player_module_status");
        for (int i = 0; i < result.Count; i++) {
            PlayerModuleStatus status = new PlayerModuleStatus();
            status.type = (int)result[i]["type"];
            status.int1 = (int)result[i]["int1"];
            status.int2 = (int)result[i]["int2"];
            status.int3 = (int)result[i]["int3"];
            status.int4 = (int)result[i]["int4"];
            status.int5 = (int)result[i]["int5"];
            status.int6 = (int)result[i]["int6"];
            if (!_playerModuleStatus.ContainsKey(status.type)) {
                _playerModuleStatus.Add(status.type, status);
            }
        }
    }

    // 初始化角色数据
    public void InitUserRoleData()
    {
        // Replaces any earlier role object, so references to the old UserRoleInfo stop receiving
        // updates.
        userRoleInfo = new UserRoleInfo();

        var srvData = UserRoleSrvData.CreateWithPlayerDB();
        userRoleInfo.Init(srvData);

        var tableData = UserRoleSrvData.SelectPlayerTableData();
        userRoleInfo.setPlayerTable(tableData);
    }

    /// <summary>
    /// Returns null and logs when the type is absent, so callers must check for null.
    /// </summary>
    public PlayerModuleStatus GetPlayerModuleStatus(int type) {
        if (_playerModuleStatus.ContainsKey(type))
        {
            return _playerModuleStatus[type];
        }
        else
        {
            Debug.Log(string.Format("GetPlayerModuleStatus type={0} is no exist", type));
            return null;
        }
    }

	public int GetIdBySlotType( SlotType type )
	{
        // Slot types map to a zero-based index in slots. For example, a slot type with value 1
        // reads slots[0]. A value of 0 means the slot is empty.
        return userRoleInfo.srvData.slots[(int)type-1];
	}

    public LansquenetRoleInfo GetLansBySlotType(SlotType type)
    { 
        return StorageManager.Instance.GetLansquenetData(GetIdBySlotType(type));
    }

    public SlotState GetSlotStateByType(SlotType type)
    {
        // Slot types other than the three lansquenet slots and the vehicle fall through with the
        // default Lock.
        SlotState result = SlotState.Lock;

		if (type == SlotType.Lans1 ||
		    type == SlotType.Lans2 ||
 			type == SlotType.Lans3)
		{
			bool isUnLock = IsLansquenetUnLock(type);
			// A lansquenet slot that is unlocked shows Exist when it holds a nonzero id and Add
			// when it is empty. A locked slot shows Lock whatever id it holds.
			int lansquenetId = GetIdBySlotType(type);
			if (isUnLock)
			{
				if (0 != lansquenetId)
				{
					result = SlotState.Exist;
				}
				else
				{
					result = SlotState.Add;
				}
			}
			else
			{
				result = SlotState.Lock;
			}
		}

		// The vehicle slot always reports Lock here, regardless of IsVehicleUnLock.
		if (type == SlotType.Vehicle)
		{
			result = SlotState.Lock;
		}

        return result;
    }

	public WeaponData GetUserRoleWeapon(WeaponPosType type)
	{
        if (type == WeaponPosType.Primary)
        {
            return userRoleInfo.GetPrimaryWeapon();
        }
        else if (type == WeaponPosType.Secondary)
        {
            return userRoleInfo.GetSecondaryWeapon();
        }
        else {
		    // Any position other than Primary or Secondary yields null.
		    return  null;
        }
    }

    public Decoration GetUeserRoleDecoration(int i)
    {
        return userRoleInfo.GetDecoration (i);
    }

    public int GetAvatarId()
    {
        return userRoleInfo.srvData.skin;
    }

    public string GetRoleName ()
    {
        return userRoleInfo.srvData.name;
    }

    public string GetAvatarDesc()
    {
        // Looks up the Props entry whose id equals the current skin id and returns its
        // description.
        return DAO<Props>.GetById(GetAvatarId()).desc;
    }

    public Sprite GetAvatarIcon()
    {
        return ResUtil.GetAvatarSmallById(GetAvatarId());
    }

    public int GetMoneyWithType(PriceType type)
    {
        // An unlisted price type returns 0.
        int num=0;
        if (type == PriceType.Gold) {
            num = userRoleInfo.srvData.gold;
        }
        else if (type == PriceType.Diamond) {
            num = userRoleInfo.srvData.diamond;
        }
        else if (type == PriceType.PKCoin)
        {
            num = userRoleInfo.srvData.pvpgold;
        }
        else if (type == PriceType.ChlgCoin)
        {
            num = userRoleInfo.srvData.clggold;
        }
        return num;
    }

    //判断用户的等级是否超出最后一级
    public bool IsLevelFull()
    {
        return userRoleInfo.srvData.lv >= userRoleInfo.GetMaxLv();
    }

    public bool IsPlayerId(int id)
    {
        return (userRoleInfo.srvData.id == id) ? true : false;
    }

    //主武器是否装备
    public bool IsMainWeaponEquiped()
	{
        // A primary weapon id of 0 means nothing is equipped.
        return userRoleInfo.srvData.primary != 0;
	}

    public bool IsLansquenetUnLock(SlotType type)
    {
        // This evaluates to the numeric slot type itself, and that value is used as the
        // LansquenetUnlock id.
        int slotIndex = 1 + (int)type - 1;
        LansquenetUnlock unlock = DAO<LansquenetUnlock>.GetById(slotIndex);
        int curLevel = Instance.userRoleInfo.srvData.lv;
        int curVip = Instance.userRoleInfo.srvData.vip;

        bool isLock = false;
        // Slots 1 and 2 open when either the level or the VIP requirement is met. Slot 3 needs
        // both. For example, with unlock_lv 10 and unlock_vip 3, a level 15, VIP 0 player passes
        // for slots 1 and 2 but not for slot 3. Any other index returns false.
        switch (slotIndex)
        {
            case 1:
            case 2:
                if (curLevel >= unlock.unlock_lv || curVip >= unlock.unlock_vip)
                {
                    isLock = true;
                }
                break;
            case 3:
                if (curLevel >= unlock.unlock_lv && curVip >= unlock.unlock_vip)
                {
                    isLock = true;
                }
                break;
 
            default:
                break;
        }

        return isLock;
    }

    public bool IsVehicleUnLock()
    {
        int curUserLv = Instance.userRoleInfo.srvData.lv;
        // 通关20-3解锁
        bool isStageLocked = StageManager.Instance.IsStageLevelLocked(41020);
        // Needs player level 27 or higher and stage 41020 not locked.
        return curUserLv >= 27 && !isStageLocked;
    }

    // 更新玩家经验等级数据及显示
    public bool UpdateUserRoleInfo(int exp, int level, int gold, int diamond)
    {
        int prevLevel = userRoleInfo.srvData.lv;

        // The previous level is captured before the update so the return value can report a
        // level-up. For example, going from level 10 to 11 returns true, while the same level
        // returns false.
        userRoleInfo.UpdateExpAndLv(exp, level);

        EventDispatcher.SendEvent(DataEventDef.Data_DiamondChanged, new object[] { });
        EventDispatcher.SendEvent(DataEventDef.Data_GoldChanged, new object[] {});
        EventDispatcher.SendEvent(DataEventDef.Data_Exp_LvChanged, new object[] { });
        return level > prevLevel;
    }

    // 部队开关状态
    public void SendEpSetToServer()
    {
        int type = 1;
        // Module status type 5 holds the current troop switch state in int1. With no record, the
        // default is 1.
        var status = GetPlayerModuleStatus(5);
        if (status != null)
        {
            type = status.int1;
        }

        // When the state is 1, the player must confirm in a popup before the request is sent. Any
        // other state sends the request at once.
        if (type == 1)
        {
            PopEpSet();
        }
        else
        {
            SendEpSet();
        }
    }
    private void PopEpSet()
    {
        SimplePopPage.Options op = new SimplePopPage.Options();
        op.style = SimplePopPage.Style.TwoBtn;
        op.title = Localization.Instance.GetText("warn001");
        op.content = Localization.Instance.GetText("warn046");
        op.tipRBtn = Localization.Instance.GetText("button110");
        // Only the right-hand button sends the request. The other button just closes the popup.
        op.actionRBtn = delegate {
            SendEpSet();
        };
        HudManager.Instance.PopSimplePopView(op);
    }

    private void SendEpSet()
    {
        // Posts with no body, and the response data is ignored.
        HttpManager.Instance.SendPopError(UIURLDefs.FriendEpSet, "post", null, (data) =>
        {
            return;
        }, null, null);
    }

    public void SwitchWeaponsRequest(Action succ, Action<int, string> err) {
        // succ runs each time the request's response callback fires.
        HttpManager.Instance.SendPopError(UIURLDefs.WeaponSwitch, "post", null, (data) =>
        {
            succ.Invoke();
            return;
        }, null, null);
    }
}
