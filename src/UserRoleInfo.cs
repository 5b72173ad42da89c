/*
 * Models the player character: its server data, its level row from ActorLevel, and the combined
 * stats in roleAttr. Init and UpdateExpAndLv rebuild roleAttr from scratch through ReCalcRoleInfo.
 * AddExp adjusts it incrementally through UpdateRoleBaseInfo, and UpgradeEquipment swaps one
 * slot's contribution. UpdateEp, called each frame, regenerates ep one point per interval up to
 * the level's maximum.
 */
using System;
using System.Collections.Generic;
using Ixvovik;
using UnityEngine;

/// <summary>
/// 主角信息
/// </summary>
public class UserRoleInfo : RoleBase
{
	/// <summary>
	/// Holds the ActorLevel row whose hp and def are currently counted in roleAttr, which is why
	/// UpdateRoleBaseInfo subtracts them before loading a new row. GetMaxEp and CalcBattlePower
	/// read it.
	/// </summary>
	ActorLevel userRoleBaseInfo;
	public T_Player playerTable{ get; private set; }
	public UserRoleSrvData srvData{ get; private set; }
	public string pName{ get; set; }

    public static readonly float moveSpeedBaseValue = 5.0f;

    private Dictionary<int, int> newMedallArray = new Dictionary<int, int> ();
    private int _epChangeTime = 10;
    /// <summary>
    /// Holds the time the next ep point is due, or DateTime.MinValue when no timer is running.
    /// </summary>
    private DateTime _lastEpDT = DateTime.MinValue;

    public Dictionary<int, int> NewMedallArray
    {
        get { return newMedallArray; }
    }

	/// <summary>
	/// srvData must be assigned first, because ReCalcRoleInfo reads its lv and equips.
	/// </summary>
	public void Init(UserRoleSrvData srvData)
	{
		this.srvData = srvData;
		roleType = RoleType.Player;
		this.roleAttr = new RoleAttribute ();
		this.userRoleBaseInfo = null;
		ReCalcRoleInfo ();
	}

    public void AddNewMedall(int id)
    {
        if (!newMedallArray.ContainsKey(id))
        {
            newMedallArray.Add(id, id);
        }
    }

	public void setPlayerTable(T_Player _player)
		{
		playerTable = _player;
	}

    public void UpdateExpAndLv(int exp, int level)
    {
        srvData.exp = exp;
        srvData.lv = level;
        ReCalcRoleInfo();
    }

    /// <summary>
    /// 获取考虑到装备速度的移动速度值
    /// </summary>
    /// <param name="sf"></param>
    /// <returns>返回权重</returns>
    public float GetMoveSpeedWithSpeedFactor(float sf)
    {
        return moveSpeedBaseValue * (1.0f + sf);
    }

	/// <summary>
	/// Adds exp, then raises the level once for each consecutive ActorUpgrade row whose exp is no
	/// more than the accumulated exp. The loop stops at the first missing row, which is the level
	/// cap.
	/// </summary>
	public void AddExp(int exp)
	{
		//这里需要你消耗经验，然后获得等级，不同的等级需要不同的经验
		srvData.exp += exp;

		// At level 3 with exp now 250, if ActorUpgrade rows 3 and 4 need 200 and 300, row 3 passes
		// and row 4 stops the loop, so the level becomes 4. Exp is cumulative and is not reduced
		// here.
		int addLv = 0;
		while (true)
		{
			ActorUpgrade upgrade = DAO<ActorUpgrade>.GetInfoWithCondition("ActorUpgrade", "id", srvData.lv + addLv);
			if (upgrade == null)
				break;
			if (srvData.exp < upgrade.exp)
				break;

			addLv ++;
		}
		srvData.lv += addLv;

		UpdateRoleBaseInfo();
	}

	/// <summary>
	/// The exp needed to reach lv comes from ActorUpgrade row lv - 1, matching AddExp, which checks
	/// row lv to leave level lv. Level 1, and any level without a row, gives 0.
	/// </summary>
	public static int GetNeedExpByLv(int lv)
	{
		if (lv == 1)
            return 0;
		ActorUpgrade au = DAO<ActorUpgrade>.GetInfoWithCondition("ActorUpgrade", "id", lv - 1);//取下一级的创建需求经验
		if (au == null)
            return 0;

        return au.exp;
	}

    /// <summary>
    /// 当前等级经验百分比
    /// </summary>
    public static float GetLvProgress(int lv, int exp)
    {
        // Divides exp by the amount needed for the next level. For lv 2 and exp 150, a requirement
        // of 300 gives 0.5.
        int need = GetNeedExpByLv(lv + 1);
        return (float)exp / (float)need;
    }

	public int GetRoleFire()
	{
		if (srvData.primary == 0)
			return 0;
		return StorageManager.Instance.weaponDict[srvData.primary].power.Value + StorageManager.Instance.weaponDict[srvData.secondary].power.Value;
	}

	public int GetMaxEp()
	{
		return userRoleBaseInfo.ep;
	}

	public int GetMaxLv()
	{
		var tb = DAO<ActorLevel>.GetInfoWithSql("select * from ActorLevel order by lv desc limit 1");
		return tb.lv;
	}

	public WeaponData GetAwardWeapon()
	{
		WeaponSrvData wSvrData = new WeaponSrvData ();
		wSvrData.lv = 60;
		wSvrData.star = 8;
		wSvrData.weapon_id = 101022;
		wSvrData.widgets = new int[] { wSvrData.lv, wSvrData.lv, wSvrData.lv, wSvrData.lv, wSvrData.lv, wSvrData.lv };
		WeaponData wData = new WeaponData ();
		wData.Init (wSvrData);
		return wData;
	}

	public WeaponData GetPrimaryWeapon()
	{
		WeaponData fireWeapon;
		// TryGetValue leaves the result null when the id is not a key, so callers get null rather
		// than an exception.
		StorageManager.Instance.weaponDict.TryGetValue (srvData.primary,out fireWeapon);
		return fireWeapon;
	}

	public WeaponData GetSecondaryWeapon()
	{
		WeaponData fireWeapon;
		StorageManager.Instance.weaponDict.TryGetValue (srvData.secondary, out fireWeapon);
		return fireWeapon;
	}

    public WeaponData GetSkillWeapon()
    {
        WeaponSkillData weaponData;
        StorageManager.Instance.weaponSkillDict.TryGetValue(srvData.secondary, out weaponData);

        return weaponData;
    }

	public EquipSkill GetWeaponSkill()
	{
		WeaponData weaponData;
		StorageManager.Instance.weaponDict.TryGetValue (srvData.secondary, out weaponData);

		EquipSkill skill = new EquipSkill (0, weaponData.props.weapon_id, 999, 0);//ID=0 skillID当做武器ID处理 内存中才有这样的数据

		return skill;
	}

	public Decoration GetDecoration(int ID)
	{
		Decoration deco = DAO<Decoration>.GetInfoWithSql(string.Format("select * from props where id={0}", ID));
		return deco;
	}

	public void UpdateEp()
	{
		// When ep is full the timer is cleared, so regeneration restarts a full interval after ep
		// drops.
		if (srvData.ep >= GetMaxEp())
		{
			_lastEpDT = DateTime.MinValue;
			return;
		}

		// The first call below the maximum only schedules a gain _epChangeTime minutes ahead;
		// nothing is added yet.
		if (_lastEpDT == DateTime.MinValue)
		{
			_lastEpDT = DateTime.Now.AddMinutes(_epChangeTime);
		}

		if (_lastEpDT != DateTime.MinValue && _lastEpDT <= DateTime.Now)
		{
			Log.D("UpdateEp last={0}", _lastEpDT);
			// Each due call adds at most one point and schedules the next. For example, ep 48 of
			// 50 reaches 50 after two intervals, and the following call clears the timer.
			if (srvData.ep >= GetMaxEp())
				_lastEpDT = DateTime.MinValue;
			else
			{
				srvData.ep++;
				_lastEpDT = DateTime.Now.AddMinutes(_epChangeTime);
			}
			EventDispatcher.SendEvent(DataEventDef.Data_EPChanged);
		}
	}

	/// <summary>
	/// 是否可以切换武器
	/// </summary>
	/// <returns></returns>
	public bool IsCanSwitchWeapons()
	{
		if (srvData.primary == 0 || srvData.secondary == 0)
			return false;

		return true;
	}

	/// <summary>
	/// 是否有已完成的成就
	/// </summary>
	/// <returns></returns>
	public bool IsAchievementsFinish()
	{
		// Returns true when at least one achievement row for the manager's current player has
		// status 2.
		List<Dictionary<string,object>> dataList = DataStore.Instance.Query ("select * from player_achivement where player_id=? and status=2 order by status desc",UserRoleManager.Instance.userRoleInfo.srvData.id);
		if (dataList != null && dataList.Count > 0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// 装备或武器是否可以升级
	/// </summary>
	/// <returns></returns>
	public bool IsUpgrade()
	{
		if (EquipmentIsUpgrade ())
			return true;
		if (WeaponIsUpgrade ())
			return true;
		return false;
	}

	public bool EquipmentIsUpgrade()
	{
		// Checks each slot, passing its 1-based position as the equipment type; the first slot
		// reported as Success makes the result true.
		for (int i = 0; i < srvData.equips.Length; i++)
		{
			StorageManager.EquipmentErrorCode code = StorageManager.Instance.EquipmentIsEnough (RoleType.Player, i + 1, 0);
			if (code == StorageManager.EquipmentErrorCode.Success)
				return true;
		}
		return false;
	}

	public bool WeaponIsUpgrade()
	{
        if (srvData.primary > 0 && StorageManager.Instance.WeaponIsUpgrade(srvData.primary))
            return true;
        if (srvData.secondary > 0 && StorageManager.Instance.WeaponIsUpgrade(srvData.secondary))
            return true;
		return false;
	}

	public float GetLvProgress()
	{
        // Progress is 0 at level 1. Above that, exp is read from the manager's current role and
        // divided by the exp needed for the next level.
        var nowExp = srvData.lv > 1 ? UserRoleManager.Instance.userRoleInfo.srvData.exp : 0;
		int last = GetNeedExpByLv(srvData.lv+1);
        return (float)nowExp / (float)last;
	}

	#region 角色内（装备升级）相关计算
	public override void UpgradeEquipment (EquipmentType t, int toLv)
	{
		// Types are 1-based while equips is 0-based, so type t is stored at index t - 1. The old
		// level's stats are removed and the new level's added, so roleAttr stays equal to the base
		// plus each slot's current level.
		EquipmentLevel fromData = GetEquipmentLevelInfo (t, srvData.equips [(int)t - 1]);
		EquipmentLevel toData = GetEquipmentLevelInfo (t, toLv);
		RemoveEquipment (ref roleAttr, fromData);
		AddEquipment (ref roleAttr, toData);
		srvData.equips [(int)t - 1] = toLv;
		roleAttr.battlePower = CalcBattlePower ();
	}

	public RoleAttribute CompareWithEquipment(EquipmentType t, int fromLv, int toLv)
	{
		RoleAttribute compareAttr = new RoleAttribute ();
		EquipmentLevel fromData = GetEquipmentLevelInfo (t, fromLv);
		EquipmentLevel toData = GetEquipmentLevelInfo (t, toLv);
		compareAttr.maxHp = toData.hp - fromData.hp;
		compareAttr.defense = toData.def - fromData.def;
		compareAttr.critRate = toData.crit - fromData.crit;
		compareAttr.reloadSpeedFactor = toData.reload_speed - fromData.reload_speed;
		compareAttr.propCdFactor = toData.prop_cold - fromData.prop_cold;
		compareAttr.propStrength = toData.prop_strength - fromData.prop_strength;
		compareAttr.moveSpeedFactor = toData.move_speed - fromData.move_speed;
		compareAttr.hitRate = toData.hit_ratio - fromData.hit_ratio;
		compareAttr.hurtAvoid = toData.hurt_avoid - fromData.hurt_avoid;
		compareAttr.atkInterval = toData.atk_interval - fromData.atk_interval;
		// Battle power is a flat 50 per level of difference, the same rate CalcBattlePower uses,
		// so going from level 3 to 5 gives 100. A downgrade gives negative differences.
		compareAttr.battlePower = (toLv - fromLv) * 50;
		return compareAttr;
	}

	protected override float CalcBattlePower ()
	{
		//计算角色战斗力
		float totalPower = 0;
		// Power is the level's atk plus 50 per equipment level, so atk 200 with levels 1, 2 and 3
		// gives 200 + 300 = 500.
		totalPower = userRoleBaseInfo.atk;
		for (int i = 0; i < srvData.equips.Length; i++)
		{
			totalPower += srvData.equips [i] * 50;
		}
		return totalPower;
	}
	#endregion

	#region 内部实现
	private void UpdateRoleBaseInfo()
	{
		// Only hp and def are swapped here; the equipment contributions in roleAttr stay as they
		// are.
		if (userRoleBaseInfo != null)
		{
			//首先减掉之前的等级带来的基础信息（内存中还依然保有数据）
			roleAttr.maxHp = roleAttr.maxHp - userRoleBaseInfo.hp;
			roleAttr.defense = roleAttr.defense - userRoleBaseInfo.def;
		}
		//然后加上新等级带来的基础信息
		userRoleBaseInfo = DAO<ActorLevel>.GetInfoWithCondition("ActorLevel", "lv", srvData.lv);
		roleAttr.maxHp += userRoleBaseInfo.hp;
		roleAttr.defense += userRoleBaseInfo.def;
	}

	private void ReCalcRoleInfo()
	{
		// Starts from reset attributes, adds the level's hp and def, then adds each slot's
		// equipment (index i maps to type i + 1), and finally recomputes battle power, so repeated
		// calls give the same result.
		roleAttr.ResetData ();
		userRoleBaseInfo = DAO<ActorLevel>.GetInfoWithCondition("ActorLevel", "lv", srvData.lv);
		roleAttr.maxHp += userRoleBaseInfo.hp;
		roleAttr.defense += userRoleBaseInfo.def;
		for (int i = 0; i < srvData.equips.Length; i++)
		{
			EquipmentLevel data = GetEquipmentLevelInfo ((EquipmentType)i + 1, srvData.equips [i]);
			AddEquipment (ref roleAttr, data);
		}
		roleAttr.battlePower = CalcBattlePower ();
	}
	#endregion
}
