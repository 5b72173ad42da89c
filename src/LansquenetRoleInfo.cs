/*
 * Wraps one mercenary's server data, looks up the matching config rows through DAO, and derives
 * the role's slot, experience totals and combat attributes from them. Init stores the data and
 * creates roleAttr before calling Refresh, because Refresh loads the rows by id, star and level
 * and then hands them to ReCalcRoleInfo, which fills roleAttr from scratch. UpgradeEquipment
 * instead adjusts roleAttr in place. Clone and GetRoleInfoWithLv build separate instances from
 * srvData.Clone(), so previews do not disturb this object. The other methods read these cached
 * rows and the shared StorageManager and UserRoleManager singletons.
 */
using System.Collections.Generic;
using UnityEngine;
using Ixvovik;

public class LansquenetRoleInfo : RoleBase
{
    /// <summary>
    /// 角色的网络数据
    /// </summary>
    public LansquenetRoleSrvData srvData { get; private set; }
    /// <summary>
    /// 雇佣兵本身的基础数据
    /// </summary>
    public LansquenetInfo lansBaseInfo { get; private set; }
    /// <summary>
    /// 星级相关信息
    /// </summary>
    public LansquenetStarLv lansStarLvInfo { get; private set; }
    /// <summary>
    /// 升级相关信息
    /// </summary>
    public LansquenetUpgrade lansUpgrade { get; private set; }
    /// <summary>
    /// 进阶升级消耗信息
    /// </summary>
    public LansquenetStarUpgrade lansStarUpgrade { get; private set; }
    /// <summary>
    /// 物品信息
    /// </summary>
    public Props lansProps { get; private set; }
    /// <summary>
    /// 老板娘上阵类型
    /// </summary>
    public SlotType slotType { get; private set; }
    /// <summary>
    /// 老板娘技能
    /// </summary>
    public LansquenetSkill lansSkill { get; private set; }
    /// <summary>
    /// 武器信息
    /// </summary>
    public WeaponSkillData wsd { get; private set; }

    /// <summary>
    /// Experience needed to reach the level cap of the current star, measured from level 1 and set
    /// in Refresh.
    /// </summary>
    private int _totalExp;
    /// <summary>
    /// Cumulative experience from level 1, which is the level's total_exp plus the exp earned
    /// inside the current level.
    /// </summary>
    private int _curExp;

    public int TotalExp
    {
        get { return _totalExp; }
    }

    public int Exp
    {
        get { return _curExp; }
    }

    /// <summary>
    /// Unlike Exp, this is only the experience earned inside the current level.
    /// </summary>
    public int LevelExp
    {
        get
        {
            return srvData.exp;
        }
    }

    /// <summary>
    /// roleAttr must exist before Refresh, because ReCalcRoleInfo begins by calling
    /// roleAttr.ResetData.
    /// </summary>
    public void Init(LansquenetRoleSrvData srvData)
    {
        this.srvData = srvData;
        roleType = RoleType.Lansquenet;
        roleAttr = new RoleAttribute();
        Refresh();
    }

    public static void LansSayUp(int lansId)
    {
        // The audio key is built from the id, so lansId 3 gives "UI_upMercenary_3".
        string saying = string.Format ("UI_upMercenary_{0}", lansId);
        UIAudioManager.Instance.PlayEffect(saying,1,false);
    }

    /// <summary>
    /// 使用给定的Lv来计算属性
    /// </summary>
    /// <param name="lv"></param>
    /// <returns></returns>
    public LansquenetRoleInfo GetRoleInfoWithLv(int lv)
    {
        LansquenetRoleInfo compareLai = new LansquenetRoleInfo();
        // The level is written into the result of srvData.Clone(), not into this.srvData, and Init
        // then recomputes every stat for that level.
        LansquenetRoleSrvData tempLai = this.srvData.Clone();
        tempLai.lv = lv;
        compareLai.Init(tempLai);
        return compareLai;
    }

    /// <summary>
    /// clone一个雇佣兵
    /// </summary>
    /// <returns></returns>
    public LansquenetRoleInfo Clone()
    {
        LansquenetRoleInfo lai = new LansquenetRoleInfo();
        LansquenetRoleSrvData tempLai = this.srvData.Clone();
        lai.Init(tempLai);
        return lai;
    }

    /// <summary>
    /// 更新一次各个等级数据
    /// </summary>
    public void Refresh()
    {
        // The base info and props rows are keyed by lansq_id, the star-level row and the skill row
        // by lansq_id plus star, and the upgrade rows by lv or by star.
        lansBaseInfo = DAO<LansquenetInfo>.GetInfoWithCondition("LansquenetInfo", "id", srvData.lansq_id);
        lansStarLvInfo = DAO<LansquenetStarLv>.GetInfoWithCondition("LansquenetStarLv", "lan_id", srvData.lansq_id, "star_lv", srvData.star);
        lansUpgrade = DAO<LansquenetUpgrade>.GetById(srvData.lv);
        lansStarUpgrade = DAO<LansquenetStarUpgrade>.GetById(srvData.star);
        lansProps = DAO<Props>.GetById(srvData.lansq_id);
        lansSkill = DAO<LansquenetSkill>.GetInfoWithCondition("LansquenetSkill", "skill_id", srvData.lansq_id, "star", srvData.star);
        // This is reset first because Refresh can run again after the role leaves every slot.
        slotType = SlotType.None;
        // Slot index i maps to SlotType i + 1, so a role whose id sits in slots[1] gets
        // (SlotType)2. A role found in no slot stays None.
        int[] slots = UserRoleManager.Instance.userRoleInfo.srvData.slots;
        for (int i = 0; i < slots.Length; ++i)
        {
            if (srvData.id == slots[i])
            {
                this.slotType = (SlotType)(i + 1);
                break;
            }
        }
        // The cap is the total_exp of the star's need_lv_max level. For example, if the star
        // allows level 20, TotalExp is the total_exp of row 20.
        LansquenetStarUpgrade starUpgrade = DAO<LansquenetStarUpgrade>.GetById(this.srvData.star);
        _totalExp = DAO<LansquenetUpgrade>.GetById(starUpgrade.need_lv_max).total_exp;
        // At level 5 with a total_exp of 400 and an exp of 30 inside the level, Exp becomes 430.
        // Level 1 uses exp alone.
        if (this.srvData.lv > 1)
        {
            _curExp = DAO<LansquenetUpgrade>.GetById(this.srvData.lv).total_exp + this.srvData.exp;
        }
        else
        {
            _curExp = this.srvData.exp;
        }
        // This must run last because it reads the rows loaded above.
        ReCalcRoleInfo();
    }

    /// <summary>
    /// 升级其中某个装备
    /// </summary>
    public override void UpgradeEquipment(EquipmentType t, int toLv)
    {
        // equips is indexed by EquipmentType minus 1. The old level's bonus is removed and the new
        // one added, so the other attributes keep their values.
        EquipmentLevel elFrom = GetEquipmentLevelInfo(t, srvData.equips[(int)t - 1]);
        EquipmentLevel elTo = GetEquipmentLevelInfo(t, toLv);
        RemoveEquipment(ref roleAttr, elFrom);
        AddEquipment(ref roleAttr, elTo);
        // The new level is stored before the recalculation below because CalcBattlePower sums
        // srvData.equips.
        srvData.equips[(int)t - 1] = toLv;
        // 重新计算战力
        roleAttr.battlePower = CalcBattlePower();
    }

    /// <summary>
    /// 返回当前的星级状态，只判断主界面中信息的显示
    /// </summary>
    /// <returns></returns>
    public StarState GetStarState()
    {
        // FullStar needs the maximum star and Exp exactly equal to TotalExp. At the maximum star
        // with Exp still below TotalExp, the method falls through to Upgrade.
        if (lansBaseInfo.star_max == srvData.star && TotalExp == Exp)
        {
            return StarState.FullStar;
        }
        // Below the maximum star, having reached the current star's cap makes a star upgrade the
        // next step.
        if (srvData.star < lansBaseInfo.star_max && TotalExp <= Exp)
        {
            return StarState.StarUpgrade;
        }
        return StarState.Upgrade;
    }

    /// <summary>
    /// 获得老板娘等级需要的经验值
    /// </summary>
    /// <param name="lv">等级</param>
    /// <returns></returns>
    public static int GetNeedExpByLv(int lv)
    {
        // Level 1 costs nothing. Any other level reads the exp column of row lv - 1, so lv 5 reads
        // row 4, and a missing row also gives 0.
        if (lv == 1)
        {
            return 0;
        }
        LansquenetUpgrade upgrade = DAO<LansquenetUpgrade>.GetInfoWithCondition("LansquenetUpgrade", "id", lv - 1);
        if (upgrade != null)
        {
            return upgrade.exp;
        }
        return 0;
    }

    /// <summary>
    /// 计算该老板娘还需吃多少饭能升级
    /// </summary>
    /// <returns></returns>
    public int GetCanUpgradeExp()
    {
        // The player's own level acts as the cap. The result is that level's total_exp minus this
        // role's cumulative Exp, and it can be zero or negative.
        int slotLv = UserRoleManager.Instance.userRoleInfo.srvData.lv;
        LansquenetUpgrade upgrade = DAO<LansquenetUpgrade>.GetById(slotLv);
        int exp = upgrade.total_exp - Exp;
        return exp;
    }


    public int GetLevelExp()
    {
        return srvData.exp;
    }

    public string GetName()
    {
        return lansBaseInfo.name;
    }

    public string GetTypeDesc()
    {
        return lansProps.stname;
    }

    /// <summary>
    /// 获得武器的类型
    /// </summary>
    /// <returns></returns>
    public int GetWeaponType()
    {
        return lansBaseInfo.weapon_type;
    }

    public int GetStarLvMax()
    {
        return lansBaseInfo.star_max;
    }

    public int GetRoleFire()
    {
        // A primary weapon found in storage supplies the fire value. Otherwise a fixed value is
        // picked from the array by weapon_type, which therefore has to be in 0–4.
        WeaponData wd = GetWeapon();
        if (wd != null)
        {
            return wd.power.Value;
        }
        int[] powers = new[] { 0, 1708, 1020, 1020, 1020 };
        return powers[lansBaseInfo.weapon_type];
    }

    public int GetBattlePower()
    {
        // The float battle power is rounded up, so 1234.2 shows as 1235.
        return Mathf.CeilToInt(roleAttr.battlePower);
    }

    public WeaponData GetWeapon()
    {
        WeaponData wd;
        // TryGetValue leaves wd at its default when the key is missing, which is the null that
        // GetRoleFire tests for.
        StorageManager.Instance.weaponDict.TryGetValue(srvData.primary, out wd);
        return wd;
    }

    public WeaponSkillData GetWeaponSkill()
    {
        WeaponSkillData wsd;
        StorageManager.Instance.weaponSkillDict.TryGetValue(srvData.secondary, out wsd);
        return wsd;
    }

    public string GetLanDesc()
    {
        return lansProps.desc;
    }

    /// <summary>
    /// 得到老板娘技能参数是1的表示，老板娘技能参数1的值是百分比还是固定值
    /// </summary>
    /// <returns></returns>
    public string GetSkillParam1Desc()
    {
        // With type 0, param1 is a fraction shown as a percentage, so 0.15 gives "15%". With type
        // 1 the raw value is shown, and any other type gives an empty string.
        switch (lansSkill.param1_type)
        {
            case 0:
                return string.Format("{0}%", lansSkill.param1 * 100);
            case 1:
                return string.Format("{0}", lansSkill.param1);
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// 雇佣兵星级的颜色，0表示灰色，1表示绿色，2表示蓝色，以此类推共7种
    /// </summary>
    /// <returns></returns>
    public int GetLanStarColor()
    {
        return lansStarUpgrade.star_color;
    }

    /// <summary>
    /// 雇佣兵基本属性的颜色，0表示灰色，1表示绿色，2表示蓝色，。。。，5为彩色
    /// </summary>
    /// <returns></returns>
    public int GetLansColor()
    {
        return lansProps.color;
    }

    /// <summary>
    /// 雇佣兵的价格为基本价格乘以星级
    /// </summary>
    /// <returns></returns>
    public int GetPrice()
    {
        // With a base price of 200 at star 3, the result is 600.
        int basePrice = lansProps.price;
        return basePrice*this.srvData.star;
    }

    public void ChangeSlotType(SlotType type)
    {
        // Only the cached field changes. The next Refresh recomputes it from the player's slots
        // array.
        slotType = type;
    }

    public float GetLvProgress()
    {
        // GetNeedExpByLv(lv + 1) reads row lv, so with exp 30 and a need of 120 the result is
        // 0.25. A need of 0 makes the float division return Infinity or NaN rather than throw.
        int levelNeedExp = GetNeedExpByLv(srvData.lv + 1);
        return (float)srvData.exp / (float)levelNeedExp;
    }

    public RoleAttribute CompareWithEquipment(EquipmentType t, int fromLv, int toLv)
    {
        // Returns only the differences between two levels of one equipment type, and roleAttr is
        // left untouched.
        RoleAttribute newRoleAttr = new RoleAttribute();
        EquipmentLevel elFrom = GetEquipmentLevelInfo(t, fromLv);
        EquipmentLevel elTo = GetEquipmentLevelInfo(t, toLv);
        newRoleAttr.maxHp = elTo.hp - elFrom.hp;
        newRoleAttr.defense = elTo.def - elFrom.def;
        newRoleAttr.critRate = elTo.crit - elFrom.crit;
        newRoleAttr.reloadSpeedFactor = elTo.reload_speed - elFrom.reload_speed;
        newRoleAttr.propCdFactor = elTo.prop_cold - elFrom.prop_cold;
        newRoleAttr.propStrength = elTo.prop_strength - elFrom.prop_strength;
        newRoleAttr.moveSpeedFactor = elTo.move_speed - elFrom.move_speed;
        newRoleAttr.hitRate = elTo.hit_ratio - elFrom.hit_ratio;
        newRoleAttr.hurtAvoid = elTo.hurt_avoid - elFrom.hurt_avoid;
        newRoleAttr.atkInterval = elTo.atk_interval - elFrom.atk_interval;
        // 战力按装备等级差预估
        newRoleAttr.battlePower = (toLv - fromLv) * 50 * lansBaseInfo.atk_factor;
        return newRoleAttr;
    }

    public RoleAttribute GetMaxAttr()
    {
        RoleAttribute attr = new RoleAttribute();
        // The preview is built from the star_max row and the level cap that GetMaxLevel returns
        // for that star.
        LansquenetStarLv starLvInfo = DAO<LansquenetStarLv>.GetInfoWithSql(string.Format("select * from LansquenetStarLv where lan_id={0} and star_lv={1}", this.lansBaseInfo.id, this.lansBaseInfo.star_max));
        int maxLv = GetMaxLevel();
        // Every user_type=2 equipment row at maxLv is added, so the number of pieces depends on
        // the rows the query returns.
        List<EquipmentLevel> maxEquips = DAO<EquipmentLevel>.GetInfosWithSql(string.Format("select * from EquipmentLevel where user_type=2 and lv = {0}", maxLv));
        // These formulas are the same as in ReCalcRoleInfo, with maxLv and the maximum-star row in
        // place of the current level and star.
        attr.maxHp = lansBaseInfo.hp + lansBaseInfo.hp_growth * maxLv + starLvInfo.hp;
        attr.defense = lansBaseInfo.def + lansBaseInfo.def * maxLv + starLvInfo.def;
        attr.critRate = lansBaseInfo.crit + lansBaseInfo.crit_growth * maxLv + starLvInfo.crit;
        attr.reloadSpeedFactor = lansBaseInfo.reload_speed + lansBaseInfo.reload_speed_growth * maxLv + starLvInfo.reload_speed;
        attr.hitRate = lansBaseInfo.hit_ratio + lansBaseInfo.hit_ratio_growth * maxLv + starLvInfo.hit_ratio;
        attr.hurtAvoid = lansBaseInfo.dodge + lansBaseInfo.dodge_growth * maxLv + starLvInfo.hurt_avoid;
        attr.atkInterval = lansBaseInfo.atk_interval + lansBaseInfo.atk_interval_growth * maxLv + starLvInfo.atk_interval;
        attr.moveSpeedFactor = lansBaseInfo.move_speed + lansBaseInfo.move_speed_growth * maxLv + starLvInfo.move_speed;
        attr.lans_avoid_skill = lansBaseInfo.avoid_skill + lansBaseInfo.avoid_skill_growth * maxLv + starLvInfo.skill_avoid;

        int totalEquipLv = 0;
        for (int i = 0; i < maxEquips.Count; ++i)
        {
            AddEquipment(ref attr, maxEquips[i]);
            totalEquipLv += maxEquips[i].lv;
        }
        // Follows CalcBattlePower, using the summed lv of the fetched equipment rows in place of
        // srvData.equips.
        attr.battlePower = (lansBaseInfo.atk + maxLv * 100 + (totalEquipLv) * 50 + starLvInfo.growth_factor * 50 * 5) * lansBaseInfo.atk_factor;
        return attr;
    }

    public int GetMaxLevel()
    {
        // The level cap is the need_lv_max of the LansquenetStarUpgrade row whose id equals
        // star_max.
        LansquenetStarUpgrade starUpgradeInfo = DAO<LansquenetStarUpgrade>.GetInfoWithSql("select * from LansquenetStarUpgrade where id=" + this.lansBaseInfo.star_max);
        return starUpgradeInfo.need_lv_max;
    }

    protected override float CalcBattlePower()
    {
        float ret = 0f;
        int equipLvSum = 0;
        for (int i = 0; i < srvData.equips.Length; ++i)
        {
            equipLvSum += srvData.equips[i];
        }
        // For example, atk 500, lv 10, equipment levels summing to 12, growth_factor 2 and
        // atk_factor 1.5 give (500 + 1000 + 600 + 500) × 1.5 = 3900.
        ret = (lansBaseInfo.atk + srvData.lv * 100 + equipLvSum * 50 + lansStarLvInfo.growth_factor * 50 * 5) * lansBaseInfo.atk_factor;
        return ret;
    }

    private void LevelUp(int toLv)
    {
        // Only the level is written. ReCalcRoleInfo then reads the rows that Refresh loaded
        // earlier.
        srvData.lv = toLv;
        ReCalcRoleInfo();
    }

    private void StartLevelUp(int toLv)
    {
        // Despite the parameter name, this writes the star. The star-level row that ReCalcRoleInfo
        // reads is the one Refresh cached.
        srvData.star = toLv;
        ReCalcRoleInfo();
    }
    //1.血量=[LansquenetInfo].hp+[LansquenetInfo].hp_growth*角色当前等级+[LansquenetStarLv].hp
    //2.防御=[LansquenetInfo].def+[LansquenetInfo].def*角色当前等级+[LansquenetStarLv].def

    //3.暴击率=[LansquenetInfo].crit+[LansquenetInfo].crit_growth*角色当前等级+[LansquenetStarLv].crit
    //4.射速=[LansquenetInfo].reload_speed+[LansquenetInfo].reload_speed_growth*角色当前等级+[LansquenetStarLv].reload_speed
    //5.战斗力=([LansquenetInfo].atk+当前等级*100+装备等级*50+[LansquenetStarLv].growth_factor*50*5)*[LansquenetInfo].atk_factor
    private void ReCalcRoleInfo()
    {
        // The reset is needed because AddEquipment adds onto the existing values, so without it
        // each recalculation would stack the equipment bonuses again.
        roleAttr.ResetData();
        roleAttr.maxHp = lansBaseInfo.hp + lansBaseInfo.hp_growth * srvData.lv + lansStarLvInfo.hp;
        roleAttr.defense = lansBaseInfo.def + lansBaseInfo.def * srvData.lv + lansStarLvInfo.def;
        roleAttr.critRate = lansBaseInfo.crit + lansBaseInfo.crit_growth * srvData.lv + lansStarLvInfo.crit;
        roleAttr.reloadSpeedFactor = lansBaseInfo.reload_speed + lansBaseInfo.reload_speed_growth * srvData.lv + lansStarLvInfo.reload_speed;
        roleAttr.hitRate = lansBaseInfo.hit_ratio + lansBaseInfo.hit_ratio_growth * srvData.lv + lansStarLvInfo.hit_ratio;
        roleAttr.hurtAvoid = lansBaseInfo.dodge + lansBaseInfo.dodge_growth * srvData.lv + lansStarLvInfo.hurt_avoid;
        roleAttr.atkInterval = lansBaseInfo.atk_interval + lansBaseInfo.atk_interval_growth * srvData.lv + lansStarLvInfo.atk_interval;
        roleAttr.moveSpeedFactor = lansBaseInfo.move_speed + lansBaseInfo.move_speed_growth * srvData.lv + lansStarLvInfo.move_speed;
        roleAttr.lans_avoid_skill = lansBaseInfo.avoid_skill + lansBaseInfo.avoid_skill_growth * srvData.lv + lansStarLvInfo.skill_avoid;
        for (int i = 0; i < srvData.equips.Length; ++i)
        {
            // Array index i corresponds to EquipmentType i + 1, which is the inverse of the
            // mapping in UpgradeEquipment.
            EquipmentLevel el = GetEquipmentLevelInfo((EquipmentType)(i + 1), srvData.equips[i]);
            AddEquipment(ref roleAttr, el);
        }
        // 重新计算战力
        roleAttr.battlePower = CalcBattlePower();
    }

    /// <summary>
    /// 是否可以升级，这个接口弃用了，建议用下面的两个子接口来实现
    /// </summary>
    /// <returns></returns>
    public bool IsUpgrade()
    {
        // The check depends on GameRoot.netStatVersion: version 1 looks at level and equipment,
        // version 2 at the weapon, and any other value returns false.
        if (GameRoot.netStatVersion == 1)
        {
            if (EquipmentIsUpgrade())
            {
                return true;
            }
        }
        else if (GameRoot.netStatVersion == 2)
        {
            if (WeaponIsUpgrade())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 判断是否可以升级，或是否有装备能升级
    /// </summary>
    public bool EquipmentIsUpgrade()
    {
        // A level-up that succeeds wins at once. Otherwise each equipment slot, numbered from 1,
        // is tried until one can be upgraded.
        StorageManager.UpgradeErrorCode lansLvEnough = StorageManager.Instance.LansquenetUpgradeIsEnough(srvData.id);
        if (lansLvEnough == StorageManager.UpgradeErrorCode.Success)
        {
            return true;
        }
        else
        {
            for (int j = 0; j < srvData.equips.Length; ++j)
            {
                StorageManager.EquipmentErrorCode equipLvEnough = StorageManager.Instance.EquipmentIsEnough(RoleType.Lansquenet, j + 1, srvData.id);
                if (equipLvEnough == StorageManager.EquipmentErrorCode.Success)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 判断武器是否可以升级
    /// </summary>
    /// <returns></returns>
    public bool WeaponIsUpgrade()
    {
        // 判断武器
        if (srvData.primary > 0)
        {
            // A primary id of 0 or less counts as no weapon, so no storage check is made for it.
            if (StorageManager.Instance.WeaponIsUpgrade(srvData.primary))
            {
                return true;
            }
        }
        return false;
    }
}
