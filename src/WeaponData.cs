/*
 * Holds one owned weapon's server record and turns it, through config-table lookups, into
 * display-ready stats, experience totals, star state, equip state and sell rules. Init must run
 * first: it resolves the config rows, creates the attribute objects, and then calls ChangeState
 * and Refresh. Refresh recomputes every stat from props, so each mutator (AddExp, UpdateStarLv,
 * UpdatePartToLv) writes into props and then refreshes. The preview builders fill a fresh
 * WeaponSrvData, usually at maximum star and level, and pass it through Init on a new instance, so
 * the live weapon is left unchanged. The nested attribute classes keep a base part, an advanced
 * part and a progress percent for each stat.
 */
using System;
using Ixvovik;
using UnityEngine;

public class WeaponData : IComparable<WeaponData>
{
    public int weaponType;
    /// <summary>
    /// type, s_type, typeDesc, name and appraise are overwritten on every Refresh from weaponInfo
    /// and weaponAppraise. type also selects the class ratio in RefreshWeaponHurtPVP.
    /// </summary>
    public int type;
    public int s_type;
    public string typeDesc;
    public string name;
    public string appraise;
    /// <summary>
    /// Init creates these attribute objects and Refresh fills them. power and range always keep a
    /// zero advanced part.
    /// </summary>
    public WeaponIntAttr power;
    public WeaponIntAttr damage;
    /// <summary>
    /// This attribute is not created in Init; RefreshWeaponHurtPVP replaces it with a new object
    /// each time damage is refreshed.
    /// </summary>
    public WeaponIntAttr damagePVP;
    public WeaponFloatAttr reload;
    public WeaponPercentAttr crit;
    public WeaponFloatAttr shotsPerSec;
    public WeaponIntAttr ammo;
    public WeaponFloatAttr accuracy;
    public WeaponPercentAttr penetrate;
    public WeaponFloatAttr recoil;
    public WeaponFloatAttr range;

    /// <summary>
    /// The server record that every stat, experience and state value is derived from; the mutators
    /// write into it before refreshing.
    /// </summary>
    public WeaponSrvData props;
    public Ixvovik.Props propsCfg;
    public PropsRev propsRev;
    public WeaponInfo weaponInfo;
    /// <summary>
    /// weaponStar and weaponAppraise are resolved once in Init, while Refresh looks up the star row
    /// again from props.star.
    /// </summary>
    public WeaponStar weaponStar;
    public WeaponAppraise weaponAppraise;
    /// <summary>
    /// _curExp is the experience accumulated from level one, including progress inside the current
    /// level. _totalExp is the accumulated experience at the current star's level cap. Refresh sets
    /// both, and AddExp also sets _curExp.
    /// </summary>
    private int _curExp;
    private int _totalExp;
    private int _totalStar;
    /// <summary>
    /// The sum of all part levels as of the last Refresh; GetPowerOnPartLvUpTo uses it as its
    /// starting total.
    /// </summary>
    private int _totalPartsLv;

    /// <summary>
    /// Set only by ChangeState. None marks an unequipped weapon, which is what CompareTo and
    /// IsCanBeSold test for.
    /// </summary>
    public WeaponEquipState equipState { get; private set; }

    /// <summary>
    /// 特定WeaponItemType用于显示的标示，与配表绑定，写在此处可方便管理
    /// </summary>
    public static string GetWeaponSignDescByWeaponItemType(WeaponItemType type)
    {
        // Unlisted item types keep string.Empty as the key passed to the localization lookup.
        var desc = string.Empty;
        switch (type)
        {
            case WeaponItemType.PlayerPrimary: desc = "team012"; break;
            case WeaponItemType.PlayerSecondary: desc = "team013"; break;
            case WeaponItemType.LansPrimary1: desc = "team003"; break;
            case WeaponItemType.LansPrimary2: desc = "team004"; break;
            case WeaponItemType.LansPrimary3: desc = "team005"; break;
        }

        return Localization.Instance.GetText(desc);
    }

    public int Level
    {
        get { return props.lv; }
    }

    /// <summary>
    /// Exp is accumulated experience, while LevelExp is the progress within the current level; the
    /// two differ once the level is above one.
    /// </summary>
    public int Exp
    {
        get { return _curExp; }
    }

    public int LevelExp
    {
        get { return props.exp; }
    }

    public int starExp {
        get { return props.star_exp; }
    }

    public int TotalExp
    {
        get { return _totalExp; }
    }

    public int Star
    {
        get { return props.star; }
    }

    /// <summary>
    /// Comes from weaponInfo.star_max without subtracting the appraisal's decrease_Maxstar, unlike
    /// the star cap used in GetStarState.
    /// </summary>
    public int TotalStar
    {
        get { return _totalStar; }
    }

    public WeaponData Clone()
    {
        // The copy is rebuilt from a deep copy of props through Init, so its config rows and stats
        // are looked up and calculated again rather than copied from this instance.
        var data = new WeaponData();

        var clonedProps = this.props.DeepCopy();
        data.Init(clonedProps);

        return data;
    }

    /// <summary>
    /// 读取服务器数据
    /// </summary>
    public void Init(WeaponSrvData props)
    {
        // These lookups read the argument before it is stored in this.props; weapon_id keys both
        // the Props and the WeaponInfo tables.
        propsCfg = DAO<Props>.GetById(props.weapon_id);
        propsRev = DAO<PropsRev>.GetById(props.rev_id);
        weaponInfo = DAO<WeaponInfo>.GetById(props.weapon_id);

        if (weaponInfo == null) {
            Debug.LogError("=========null weaponId====" + props.weapon_id);
        }

        weaponStar = DAO<WeaponStar>.GetById(props.star);
        // The appraisal row is keyed by the rev config's appraise value, not by props.appraise,
        // which CompareTo uses instead.
        weaponAppraise = DAO<WeaponAppraise>.GetById(this.propsRev.appraise);

        this.props = props;
        // The attribute objects must exist before Refresh, because the refreshers only call
        // setters on them.
        power = new WeaponIntAttr();
        damage = new WeaponIntAttr();
        reload = new WeaponFloatAttr();
        crit = new WeaponPercentAttr();
        shotsPerSec = new WeaponFloatAttr();
        ammo = new WeaponIntAttr();
        accuracy = new WeaponFloatAttr();
        penetrate = new WeaponPercentAttr();
        recoil = new WeaponFloatAttr();
        range = new WeaponFloatAttr();

        // ChangeState runs before Refresh so equipState is ready; Refresh then needs weaponInfo,
        // weaponAppraise and props.widgets.
        ChangeState();
        Refresh();
    }

    /// <summary>
    /// Reads the exp column of the WeaponUpgrade row whose id equals lv; a missing row gives 0.
    /// </summary>
    public int GetExpByLv(int lv) {
        WeaponUpgrade wu = DAO<Ixvovik.WeaponUpgrade>.GetInfoWithCondition("WeaponUpgrade", "id", lv);

        if (wu == null) {
            return 0;
        }

        return wu.exp;
    }

    /// <summary>
    /// This helper and the next two each read one column of the WeaponStar row whose id is starlv:
    /// star_exp, promote_total_exp and promote_exp. A missing row gives 0.
    /// </summary>
    public int GetStarProvideExp(int starlv) {
        WeaponStar ws = DAO<Ixvovik.WeaponStar>.GetInfoWithCondition("WeaponStar", "id", starlv);

        if (ws == null) {
            return 0;
        }

        return ws.star_exp;
    }

    public int GetStarNeedTotalExp(int starlv) {
        WeaponStar ws = DAO<Ixvovik.WeaponStar>.GetInfoWithCondition("WeaponStar", "id", starlv);

        if (ws == null) {
            return 0;
        }

        return ws.promote_total_exp;
    }

    public int GetSartNeedExp(int starlv) {
        WeaponStar ws = DAO<Ixvovik.WeaponStar>.GetInfoWithCondition("WeaponStar", "id", starlv);

        if (ws == null) {
            return 0;
        }

        return ws.promote_exp;
    }

    /// <summary>
    /// A negative result means this weapon sorts first. The keys are checked in order: equipped
    /// before unequipped, then the lower equip state value, then higher props.appraise, higher
    /// Star, higher Level, higher power and finally higher weapon_id. Example: for two unequipped
    /// weapons with equal appraise and stars 3 and 5, the 5-star weapon sorts first.
    /// </summary>
    public int CompareTo(WeaponData other)
    {
        var left = this;
        var right = other;
        int less = -1, more = 1, equal = 0;
        if (left.equipState != WeaponEquipState.None)
        {
            if (right.equipState == WeaponEquipState.None)
            {
                return less;
            }
            else if (left.equipState < right.equipState)
            {
                return less;
            }
            else if (left.equipState > right.equipState)
            {
                return more;
            }
            // Two equipped weapons with the same state compare equal here, and the later keys are
            // not consulted.
            return equal;
        }
        else if (right.equipState != WeaponEquipState.None)
        {
            return more;
        }
        else if (left.props.appraise > right.props.appraise)
        {
            return less;
        }
        else if (left.props.appraise < right.props.appraise)
        {
            return more;
        }
        else if (left.Star > right.Star)
        {
            return less;
        }
        else if (left.Star < right.Star)
        {
            return more;
        }
        else if (left.Level > right.Level)
        {
            return less;
        }
        else if (left.Level < right.Level)
        {
            return more;
        }
        else if (left.power.Value > right.power.Value)
        {
            return less;
        }
        else if (left.power.Value < right.power.Value)
        {
            return more;
        }
        else if (left.props.weapon_id > right.props.weapon_id)
        {
            return less;
        }
        else if (left.props.weapon_id < right.props.weapon_id)
        {
            return more;
        }
        return equal;
    }

    /// <summary>
    /// 计算武器战斗力
    /// </summary>
    private void CalcWeaponPower(out int power, int totalLv, WeaponInfo info, WeaponStar star)
    {
        // The appraisal's fire_factor is added after the multiplications, and the level term reads
        // props.lv rather than a parameter. Example: fire 100, lv 10 with lv_add_fire 2, totalLv
        // 12 with part_add_fire 1, fire_ratio 0.5, star fire_factor 1.2 and appraisal fire_factor
        // 5 give 132 * 1.5 * 1.2 + 5 = 242.6, which truncates to 242.
        power = (int)((info.fire + props.lv * star.lv_add_fire + totalLv * star.part_add_fire) * (1f + info.fire_ratio) * star.fire_factor + weaponAppraise.fire_factor);
    }

    /// <summary>
    /// 计算武器伤害
    /// </summary>
    private int CalcWeaponHurt(out int bsehurt, out int advhurt, int lv, int totalLv, WeaponInfo info, WeaponStar star)
    {
        // Example: hurt 50, lv 10 with hurt_growth 3, totalLv 12 with part_hurt_growth 1, and
        // appraisal hurt_factor 1.1 give 92 * 1.1 = 101.2, which truncates to 101.
        bsehurt = (int)((info.hurt + lv * info.hurt_growth + (totalLv * info.part_hurt_growth)) * weaponAppraise.hurt_factor);
        // The star bonus ignores level: star hurt_factor 4 with hurt_growth 3 gives 12, so the
        // example returns 113.
        advhurt = (int)(star.hurt_factor * info.hurt_growth);
        return bsehurt + advhurt;
    }

    /// <summary>
    /// 计算武器换弹时间
    /// </summary>
    private void CalcWeaponReload(out float bseReload, out float advReload, int lv, WeaponInfo info, WeaponStar star)
    {
        // This helper and the crit, fire speed, clip, accuracy, penetrate and recoil helpers all
        // work the same way. The base part is the config value plus lv times its growth, and the
        // advanced part is star.part_factor times that same growth. Example: reload_time 2,
        // reload_growth -0.01, lv 20 and part_factor 5 give base 1.8 and adv -0.05.
        bseReload = info.reload_time + lv * info.reload_growth;
        advReload = star.part_factor * info.reload_growth;
    }

    /// <summary>
    /// 暴击率
    /// </summary>
    private void CalcWeaponCrit(out float bseCrit, out float advCrit, int lv, WeaponInfo info, WeaponStar star)
    {
        bseCrit = info.crit + lv * info.crit_growth;
        advCrit = star.part_factor * info.crit_growth;
    }

    /// <summary>
    /// 射速
    /// </summary>
    private void CalcWeaponShotsPerSec(out float bseShots, out float advShots, int lv, WeaponInfo info, WeaponStar star)
    {
        bseShots = info.fire_speed + lv * info.fire_speed_growth;
        advShots = star.part_factor * info.fire_speed_growth;
    }

    /// <summary>
    /// 弹匣容量
    /// </summary>
    private void CalcWeaponAmmo(out int bammo, out int aammo, int lv, WeaponInfo info, WeaponStar star)
    {
        // Each part is truncated separately: clip 30 plus 7 * 0.5 is 33.5, which becomes 33, and
        // part_factor 3 * 0.5 is 1.5, which becomes 1.
        bammo = (int)(info.clip + lv * info.clip_growth);
        aammo = (int)(star.part_factor * info.clip_growth);
    }

    /// <summary>
    /// 精准度
    /// </summary>
    private void CalcWeaponAccuracy(out float baccy, out float aaccy, int lv, WeaponInfo info, WeaponStar star)
    {
        baccy = info.accurate + lv * info.accurate_growth;
        aaccy = star.part_factor * info.accurate_growth;
    }

    /// <summary>
    /// 穿透率
    /// </summary>
    private void CalcWeaponPenetrate(out float bpen, out float apen, int lv, WeaponInfo info, WeaponStar star)
    {
        bpen = info.penetrate + lv * info.penetrate_growth;
        apen = star.part_factor * info.penetrate_growth;
    }

    /// <summary>
    /// 枪移
    /// </summary>
    private void CalcWeaponRecoil(out float brecoil, out float arecoil, int lv, WeaponInfo info, WeaponStar star)
    {
        brecoil = info.recoil + lv * info.recoil_growth;
        arecoil = star.part_factor * info.recoil_growth;
    }

    /// <summary>
    /// 射击范围
    /// </summary>
    private void CalcWeaponRange(out float range, int lv, WeaponInfo info, WeaponStar star)
    {
        // Range adds the star's part_factor to the level term and returns a single value. Example:
        // fire_range 50, lv 10, part_factor 2 and growth 0.5 give 50 + 12 * 0.5 = 56.
        range = info.fire_range + (lv + star.part_factor) * info.fire_range_growth;
    }

    /// <summary>
    /// 刷新武器战斗力
    /// </summary>
    private void RefreshWeaponPower(WeaponInfo info, int totalLv, WeaponStar star)
    {
        var _pow = 0;
        CalcWeaponPower(out _pow, totalLv, info, star);
        // Power has no advanced part and no percent is set, so its Value equals the computed
        // figure.
        this.power.SetBaseValue(_pow);
        this.power.SetAdvValue(0);
    }

    private void RefreshWeaponHurt(WeaponInfo info, int totalLevel, WeaponStar star, WeaponStar maxStar)
    {
        int bseHurt = 0;
        int advHurt = 0;
        // Current damage uses the weapon's own level, its summed part levels and its current star.
        CalcWeaponHurt(out bseHurt, out advHurt, props.lv, totalLevel, info, star);
        damage.SetBaseValue(bseHurt);
        damage.SetAdvValue(advHurt);
        //计算满级精英进度条值
        var maxLv = maxStar.weapon_lv_max;
        // For the progress bar, the same formula is evaluated at the max star's level cap, with a
        // part total of six times that cap. The out values it overwrites are no longer needed.
        var maxStarTotalHurt = CalcWeaponHurt(out bseHurt, out advHurt, maxLv, maxLv * 6, info, maxStar);
        // Example: current damage 113 against a maximum of 452 gives a percent of 0.25. damage
        // must be set before this line and before the PVP step, because both read damage.Value.
        damage.SetPercent(this.damage.Value * 1f / maxStarTotalHurt);
        // 刷新pvp武器伤害
        RefreshWeaponHurtPVP(info);
    }


    /// <summary>
    /// 刷新pvp武器伤害
    /// </summary>
    private void RefreshWeaponHurtPVP(WeaponInfo info)
    {
        var bsehurt = 0;
        var advhurt = 0;
        var ret = DAO<PvpBalance>.GetById(1);
        var star = DAO<WeaponStar>.GetById(this.props.star);
        // PVP damage starts from the formula at a fixed level of 70 and a part total of 420, using
        // the current star row, regardless of the weapon's real level and parts.
        var hurt = CalcWeaponHurt(out bsehurt, out advhurt, 70, 420, info, star);
        // 品类系数;
        var classifyRatio = ret.type_1;
        if (type == 2)
        {
            classifyRatio = ret.type_2;
        }
        else if (type == 3)
        {
            classifyRatio = ret.type_3;

        }
        else if (type == 4)
        {
            classifyRatio = ret.type_4;
        }
        // 品质系数
        var qualityRatio = ret.quality_1;
        // Stars 1 to 10 pick the matching quality ratio; any other star keeps quality_1.
        if (this.Star == 1)
        {
            qualityRatio = ret.quality_1;
        }
        else if (this.Star == 2)
        {
            qualityRatio = ret.quality_2;
        }
        else if (this.Star == 3)
        {
            qualityRatio = ret.quality_3;
        }
        else if (this.Star == 4)
        {
            qualityRatio = ret.quality_4;
        }else if (this.Star == 5)
        {
            qualityRatio = ret.quality_5;
        }
        else if (this.Star == 6)
        {
            qualityRatio = ret.quality_6;
        }
        else if (this.Star == 7)
        {
            qualityRatio = ret.quality_7;
        }
        else if (this.Star == 8)
        {
            qualityRatio = ret.quality_8;
        }
        else if (this.Star == 9)
        {
            qualityRatio = ret.quality_9;
        }
        else if (this.Star == 10)
        {
            qualityRatio = ret.quality_10;
        }
        // Example: fixed-level hurt 300, current damage 113, class ratio 0.5 and quality ratio 1.2
        // give (300 + 56.5) * 1.2 = 427.8, which truncates to 427.
        var pvpHurt = (int)((hurt + this.damage.Value * classifyRatio) * qualityRatio);
        // A new attribute replaces the old one each time. Only its base part is set, so its
        // advanced part and percent stay zero.
        this.damagePVP = new WeaponIntAttr();
        this.damagePVP.SetBaseValue(pvpHurt);

    }
    /// <summary>
    /// 刷新武器换弹时间
    /// </summary>
    private void RefreshWeaponReload(WeaponInfo info, WeaponStar star)
    {
        float bseReload = 0;
        float advReload = 0;
        // Reload always scales with the weapon level, whatever netStatVersion is.
        CalcWeaponReload(out bseReload, out advReload, props.lv, info, star);
        reload.SetBaseValue(bseReload);
        reload.SetAdvValue(advReload);
        // Percent is level over 100: level 25 gives 0.25, which GetColor shows as blue.
        reload.SetPercent(props.lv / 100f);
    }

    /// <summary>
    /// 刷新暴击率
    /// </summary>
    private void RefreshWeaponCrit(WeaponInfo info, WeaponStar star)
    {
        float bseCrit = 0;
        float advCrit = 0;

        // With netStatVersion 1, crit grows with part 0's level; with version 2, it grows with the
        // weapon level. Any other version leaves the attribute as it was, which right after Init
        // means all zero. The next five refreshers follow the same scheme with parts 1 to 5.
        if (GameRoot.netStatVersion == 1)
        {
            CalcWeaponCrit(out bseCrit, out advCrit, props.widgets[0], info, star);
            crit.SetBaseValue(bseCrit);
            crit.SetAdvValue(advCrit);
            // WeaponPercentAttr caps this percent at 1, so a part level above 100 still reads as
            // 1.
            crit.SetPercent(props.widgets[0] / 100f);
        }
        else if (GameRoot.netStatVersion == 2)
        {
            CalcWeaponCrit(out bseCrit, out advCrit, props.lv, info, star);
            crit.SetBaseValue(bseCrit);
            crit.SetAdvValue(advCrit);
            crit.SetPercent(props.lv / 100f);            
        }
    }

    /// <summary>
    /// 刷新射速
    /// </summary>
    private void RefreshWeaponShotsPerSec(WeaponInfo info, WeaponStar star)
    {
        float bseShots = 0;
        float advShots = 0;

        if (GameRoot.netStatVersion == 1)
        {
            CalcWeaponShotsPerSec(out bseShots, out advShots, props.widgets[1], info, star);
            shotsPerSec.SetBaseValue(bseShots);
            shotsPerSec.SetAdvValue(advShots);
            shotsPerSec.SetPercent(props.widgets[1] / 100f);
        }
        else if (GameRoot.netStatVersion == 2)
        {
            CalcWeaponShotsPerSec(out bseShots, out advShots, props.lv, info, star);
            shotsPerSec.SetBaseValue(bseShots);
            shotsPerSec.SetAdvValue(advShots);
            shotsPerSec.SetPercent(props.lv / 100f);
        }
    }

    /// <summary>
    /// 弹匣容量
    /// </summary>
    private void RefreshWeaponAmmo(WeaponInfo info, WeaponStar star)
    {
        int bseAmmo = 0;
        int advAmmo = 0;

        if (GameRoot.netStatVersion == 1)
        {
            // Part level is passed as lv, so the ammo truncation applies to part growth as well.
            CalcWeaponAmmo(out bseAmmo, out advAmmo, props.widgets[2], info, star);
            ammo.SetBaseValue(bseAmmo);
            ammo.SetAdvValue(advAmmo);
            ammo.SetPercent(props.widgets[2] / 100f);
        }
        else if (GameRoot.netStatVersion == 2)
        {
            CalcWeaponAmmo(out bseAmmo, out advAmmo, props.lv, info, star);
            ammo.SetBaseValue(bseAmmo);
            ammo.SetAdvValue(advAmmo);
            ammo.SetPercent(props.lv / 100f);
        }

    }

    /// <summary>
    /// 精准度
    /// </summary>
    private void RefreshWeaponAccuracy(WeaponInfo info, WeaponStar star)
    {
        float bseAccu = 0;
        float advAccu = 0;

        if (GameRoot.netStatVersion == 1)
        {
            CalcWeaponAccuracy(out bseAccu, out advAccu, props.widgets[3], info, star);
            accuracy.SetBaseValue(bseAccu);
            accuracy.SetAdvValue(advAccu);
            accuracy.SetPercent(props.widgets[3] / 100f);
        }
        else if (GameRoot.netStatVersion == 2)
        {
            CalcWeaponAccuracy(out bseAccu, out advAccu, props.lv, info, star);
            accuracy.SetBaseValue(bseAccu);
            accuracy.SetAdvValue(advAccu);
            accuracy.SetPercent(props.lv / 100f);
        }
    }

    /// <summary>
    /// 穿透率
    /// </summary>
    private void RefreshWeaponPenetrate(WeaponInfo info, WeaponStar star)
    {
        float bsePen = 0;
        float advPen = 0;

        if (GameRoot.netStatVersion == 1)
        {
            CalcWeaponPenetrate(out bsePen, out advPen, props.widgets[4], info, star);
            penetrate.SetBaseValue(bsePen);
            penetrate.SetAdvValue(advPen);
            penetrate.SetPercent(props.widgets[4] / 100f);
        }
        else if (GameRoot.netStatVersion == 2)
        {
            CalcWeaponPenetrate(out bsePen, out advPen, props.lv, info, star);
            penetrate.SetBaseValue(bsePen);
            penetrate.SetAdvValue(advPen);
            penetrate.SetPercent(props.lv / 100f);                
        }
    }

    /// <summary>
    /// 枪移
    /// </summary>
    private void RefreshWeaponRecoil(WeaponInfo info, WeaponStar star)
    {
        float bseRecoil = 0;
        float advRecoil = 0;

        if (GameRoot.netStatVersion == 1)
        {
            CalcWeaponRecoil(out bseRecoil, out advRecoil, props.widgets[5], info, star);
            recoil.SetBaseValue(bseRecoil);
            recoil.SetAdvValue(advRecoil);
            recoil.SetPercent(props.widgets[5] / 100f);
        }
        else if (GameRoot.netStatVersion == 2)
        {
            CalcWeaponRecoil(out bseRecoil, out advRecoil, props.lv, info, star);
            recoil.SetBaseValue(bseRecoil);
            recoil.SetAdvValue(advRecoil);
            recoil.SetPercent(props.lv / 100f);
        }
    }

    /// <summary>
    /// 射击范围
    /// </summary>
    private void RefreshWeaponRange(WeaponInfo info, WeaponStar star)
    {
        float bseRange = 0;
        // Range ignores part levels and netStatVersion. Its advanced part and percent are forced
        // to 0, so GetColor reports red.
        CalcWeaponRange(out bseRange, props.lv, info, star);
        range.SetBaseValue(bseRange);
        range.SetAdvValue(0);
        range.SetPercent(0);
    }

    /// <summary>
    /// 刷新数据
    /// </summary>
    public void Refresh()
    {
        var totalPartsLv = 0;
        // Sums every part level; an empty widgets array gives 0.
        for (int i = 0; i < props.widgets.Length; i++)
        {
            totalPartsLv = totalPartsLv + props.widgets[i];
        }

        _totalPartsLv = totalPartsLv;
        
        var info = weaponInfo;
        var apprise = weaponAppraise;
        // Descriptive fields are copied from config on each refresh.
        name = info.name;
        type = info.type;
        s_type = info.s_type;
        typeDesc = info.type_desc;
        appraise = apprise.appraise;
        // The star row is looked up again from props.star rather than taken from the weaponStar
        // field, so a star changed by UpdateStarLv reaches every stat calculation.
        var star = DAO<WeaponStar>.GetById(props.star);
        // alllv is the upgrade row at the current star's level cap, and curlv is the row at the
        // current level.
        var alllv = DAO<Ixvovik.WeaponUpgrade>.GetById(star.weapon_lv_max);
        var curlv = DAO<Ixvovik.WeaponUpgrade>.GetById(props.lv);
        // At level 1, accumulated experience is just the in-level progress; above it, the current
        // level's acc_exp is added. Example: acc_exp 500 at level 3 with props.exp 40 gives
        // _curExp 540.
        if (props.lv > 1)
        {
            _curExp = curlv.acc_exp + props.exp;
        }
        else
        {
            _curExp = props.exp;
        }
        _totalExp = alllv.acc_exp;
        _totalStar = info.star_max;

        // The max-star row is the reference for the damage progress bar.
        WeaponStar TotalStar = DAO<WeaponStar>.GetById(info.star_max);

        // Power and damage take the summed part level; damage also relies on type, which is set
        // above, for its PVP step.
        RefreshWeaponPower(info, _totalPartsLv, star);
        RefreshWeaponHurt(info, _totalPartsLv, star, TotalStar);
        RefreshWeaponReload(info, star);
        RefreshWeaponCrit(info, star);
        RefreshWeaponShotsPerSec(info, star);
        RefreshWeaponAmmo(info, star);
        RefreshWeaponAccuracy(info, star);
        RefreshWeaponPenetrate(info, star);
        RefreshWeaponRecoil(info, star);
        RefreshWeaponRange(info, star);
    }

    public bool AddExp(int exp)
    {
        // The upgrade table is queried for rows whose acc_exp is at most the new total, highest
        // first, and the returned row's level is taken as the level this total reaches.
        int curAddExp = _curExp + exp;
        WeaponUpgrade wu = DAO<WeaponUpgrade>.GetInfoWithSql(string.Format("select * from WeaponUpgrade where acc_exp <= {0} order by acc_exp desc ", curAddExp));
        // Returns false if the level does not change; the added exp then stays as in-level exp. A
        // null row is ignored.
        if (wu != null && wu.level != props.lv)
        {
            // On a level change, the surplus over that level's acc_exp becomes the in-level exp.
            // Example: _curExp 540 plus 100 is 640; if the row is level 4 with acc_exp 600,
            // props.exp becomes 40 and lv becomes 4, and then Refresh recomputes _curExp.
            props.exp = (curAddExp - wu.acc_exp);
            props.lv = wu.level;
            Refresh();
            return true;
        }
        if (wu != null)
        {
            // Without a level change both counters advance by the same amount. Stats depend only
            // on level, star and parts, so Refresh is skipped.
            props.exp += exp;
            _curExp = curAddExp;
        }
        return false;
    }

    /// <summary>
    /// 武器升级还是升星
    /// </summary>
    /// <returns></returns>
    public StarState GetStarState()
    {
        // The star cap is star_max reduced by the appraisal's decrease_Maxstar. Reaching it
        // exactly gives FullStar. Below it, StarUpgrade is returned only when Star is under the
        // unreduced TotalStar and accumulated exp equals the level-cap exp; every other case gives
        // Upgrade.
        if (Star == weaponInfo.star_max - weaponAppraise.decrease_Maxstar)
        {
            return StarState.FullStar;
        }
        else if (Star < TotalStar && TotalExp == Exp)
        {
            return StarState.StarUpgrade;
        }

        return StarState.Upgrade;
    }

    public StarState GetStarStateUpgrade()
    {
        // Unlike GetStarState, experience is not checked here: any star below the reduced cap
        // gives StarUpgrade, and Upgrade is returned only when Star is above the cap.
        if (Star == weaponInfo.star_max - weaponAppraise.decrease_Maxstar)
        {
            return StarState.FullStar;
        }

        if (Star < weaponInfo.star_max - weaponAppraise.decrease_Maxstar)
        {
            return StarState.StarUpgrade;
        }

        return StarState.Upgrade;
    }

    public int GetCurStarExp()
    {
        return starExp;
    }

    public int GetLevelExp()
    {
        return LevelExp;
    }

    public int GetExpWithWeapon(int weaponId)
    {
        // Looks up another stored weapon by id and values it as star_exp times appraise_ratio
        // times 100, truncated. Example: 10 * 1.5 * 100 = 1500. An unknown id gives 0, and this
        // instance's own data is not used.
        WeaponData _StarWpnData = StorageManager.Instance.GetWeaponData(weaponId);
        double _curExpWithWeapon = 0;

        if (_StarWpnData != null)
        {
            _curExpWithWeapon = _StarWpnData.weaponStar.star_exp * _StarWpnData.weaponAppraise.appraise_ratio * 100f;
            return (int)_curExpWithWeapon;
        }

        return (int)_curExpWithWeapon;
    }

    /// <summary>
    /// 更新星级
    /// </summary>
    /// <param name="star"></param>
    public void UpdateStarLv(int star)
    {
        // Refresh is skipped when the star is unchanged.
        if (props.star != star)
        {
            props.star = star;
            Refresh();
        }
    }

    /// <summary>
    /// 更新部件等级
    /// </summary>
    /// <param name="partIndex"></param>
    /// <param name="lv"></param>
    public void UpdatePartToLv(int partIndex, int lv)
    {
        // Part levels only rise; a request at or below the current level does nothing. partIndex
        // must be within widgets.
        if (props.widgets[partIndex] < lv)
        {
            props.widgets[partIndex] = lv;
            Refresh();
        }
    }

    //添加了其他专门计算部件等级提升后对战斗力体现的功能函数

    public int GetPowerOnPartLvUpTo(int index, int lv)
    {
        var info = DAO<WeaponInfo>.GetById(props.weapon_id);
        var star = DAO<WeaponStar>.GetById(props.star);
        var pow = 0;
        // Swaps one part's level in the stored total: a total of 12 with part 2 at level 2 raised
        // to 5 gives 15. CalcWeaponPower still reads props.lv, so only the part total changes in
        // this preview.
        var totalLv = _totalPartsLv + lv - props.widgets[index];
        CalcWeaponPower(out pow, totalLv, info, star);
        return pow;
    }

    public object GetValueOnPartLvUpTp(int index, int lv)
    {
        var info = DAO<WeaponInfo>.GetById(props.weapon_id);
        var star = DAO<WeaponStar>.GetById(props.star);
        // The index picks the stat that the netStatVersion 1 refresh ties to that part: 0 crit, 1
        // shots per second, 2 ammo, 3 accuracy, 4 penetrate, 5 recoil. The preview uses lv as the
        // stat's level input and has no percent. It is returned only when its total differs from
        // the current attribute; otherwise null is returned, as it is for any other index.
        switch (index)
        {
            case 0:
                {
                    float bse = 0, adv = 0;
                    CalcWeaponCrit(out bse, out adv, lv, info, star);
                    var val = new WeaponData.WeaponPercentAttr();
                    val.SetBaseValue(bse);
                    val.SetAdvValue(adv);
                    return (val.Value != this.crit.Value) ? val : null;
                }
            case 1:
                {
                    float bse = 0, adv = 0;
                    CalcWeaponShotsPerSec(out bse, out adv, lv, info, star);
                    var val = new WeaponData.WeaponFloatAttr();
                    val.SetBaseValue(bse);
                    val.SetAdvValue(adv);
                    return (val.Value != this.shotsPerSec.Value) ? val : null;
                }
            case 2:
                {
                    int bse = 0, adv = 0;
                    CalcWeaponAmmo(out bse, out adv, lv, info, star);
                    var val = new WeaponData.WeaponIntAttr();
                    val.SetBaseValue(bse);
                    val.SetAdvValue(adv);
                    return (val.Value != this.ammo.Value) ? val : null;
                }
            case 3:
                {
                    float bse = 0, adv = 0;
                    CalcWeaponAccuracy(out bse, out adv, lv, info, star);
                    var val = new WeaponData.WeaponFloatAttr();
                    val.SetBaseValue(bse);
                    val.SetAdvValue(adv);
                    return (val.Value != this.accuracy.Value) ? val : null;
                }
            case 4:
                {
                    float bse = 0, adv = 0;
                    CalcWeaponPenetrate(out bse, out adv, lv, info, star);
                    var val = new WeaponData.WeaponPercentAttr();
                    val.SetBaseValue(bse);
                    val.SetAdvValue(adv);
                    return (val.Value != this.penetrate.Value) ? val : null;
                }
            case 5:
                {
                    float bse = 0, adv = 0;
                    CalcWeaponRecoil(out bse, out adv, lv, info, star);
                    var val = new WeaponData.WeaponFloatAttr();
                    val.SetBaseValue(bse);
                    val.SetAdvValue(adv);
                    return (val.Value != this.recoil.Value) ? val : null;
                }
            default:
                return null;
        }
    }

    /// <summary>
    /// 武器装备状态
    /// </summary>
    public void ChangeState()
    {
        // Starts from None, so every path that logs an error leaves the weapon unequipped. Values
        // 1 and 2 are cast straight to the enum. Values above 2 are matched against the slots of
        // the player_team row, and 0 or negative values stay None.
        equipState = WeaponEquipState.None;
        if (props.equiped == 1 ||
            props.equiped == 2)
        {
            equipState = (WeaponEquipState)props.equiped;
        }
        else if (props.equiped > 2)
        {
            var data = DataStore.Instance.Query("select * from player_team");
            // Exactly one team row is required; otherwise an error is logged and the state stays
            // None.
            if (data.Count != 1)
            {
                Debug.LogError(string.Format("weaponData ChangeState player_team count={0} error", data.Count));
                return;
            }
            if ((int)data[0]["slot1"] == props.equiped)
            {
                equipState = WeaponEquipState.Lans1;
            }
            else if ((int)data[0]["slot2"] == props.equiped)
            {
                equipState = WeaponEquipState.Lans2;
            }
            else if ((int)data[0]["slot3"] == props.equiped)
            {
                equipState = WeaponEquipState.Lans3;
            }
            else
            {
                Debug.LogError("weaponData ChangeState slot error");
            }
        }
    }

    /// <summary>
    /// 卖出价格
    /// </summary>
    /// <returns></returns>
    public int GetSellPrice()
    {
        // Example: price 200 at star 3 sells for 600.
        return propsCfg.price * props.star;
    }

    public string IsCanBeSold()
    {
        // Returns null when the weapon can be sold. The checks run in order and each later hit
        // overwrites the reason, so a locked weapon always reports the lock message, and an
        // equipped one reports the equip message unless it is also locked.
        string reason = null;

        if (propsRev.bIsDisableSell == 1)
        {
            reason = Localization.Instance.GetText("float046");
        }

        // Either the resolved equip state or a raw nonzero equiped value blocks selling, so a slot
        // value that matched no team slot still counts.
        if (equipState != WeaponEquipState.None || props.equiped != 0)
        {
            reason = Localization.Instance.GetText("float044");
        }

        if (props.locked == 1)
        {
            reason = Localization.Instance.GetText("float049");
        }

        return reason;
    }

    public bool IsLocked()
    {
        return props.locked == 1;
    }

    public int GetMaxLv()
    {
        // GetMaxLv reads the level cap of the weapon's highest star, and GetCurStarMaxLv reads
        // that of its current star.
        return DAO<WeaponStar>.GetById(weaponInfo.star_max).weapon_lv_max;
    }

    public int GetCurStarMaxLv()
    {
        return DAO<WeaponStar>.GetById(Star).weapon_lv_max;
    }

    public WeaponData GetMaxLvWeaponData()
    {
        //目前需求中，满级预览默认是最高星级
        var copyProps = this.props.DeepCopy();
        // The deep copy keeps this weapon's props untouched. Star goes to star_max, and the level
        // and every part go to that star's level cap, before Init recalculates all stats.
        var maxStar = DAO<WeaponInfo>.GetById(this.props.weapon_id).star_max;
        var maxLv = GetMaxLv();

        copyProps.star = maxStar;
        copyProps.lv = maxLv;
        for (int i = 0; i < copyProps.widgets.Length; i++)
        {
            copyProps.widgets[i] = maxLv;
        }

        var weaponData = new WeaponData();
        weaponData.Init(copyProps);
        return weaponData;
    }

    public static WeaponData GetWeaponDataWithId(int weaponId, int revId)
    {
        // Builds a weapon from a rev config alone: id 0, with level, star and rev id taken from
        // the config. All six parts are set to the config's widget_level; the initial ones are
        // overwritten by the loop.
        var revCfg = DAO<PropsRev>.GetById(revId);
        var props = new WeaponSrvData();
        props.id = 0;
        props.weapon_id = weaponId;
        props.lv = revCfg.level;
        props.star = revCfg.star;
        props.rev_id = revId;
        props.widgets = new int[] { 1,1,1,1,1,1};

        for (int i = 0; i < props.widgets.Length; i++)
        {
            props.widgets[i] = revCfg.widget_level;
        }

        var weaponData = new WeaponData();
        weaponData.Init(props);
        return weaponData;
    }

    public static WeaponData GetMaxLvWeaponDataWithId(int weaponId, int revId, int appraise)
    {
        //目前需求中，满级预览默认是最高星级
        var maxStar = DAO<WeaponInfo>.GetById(weaponId).star_max;
        var maxLv = DAO<WeaponStar>.GetById(maxStar).weapon_lv_max;
        var props = new WeaponSrvData();
        props.id = 0;
        props.weapon_id = weaponId;
        props.lv = maxLv;
        props.star = maxStar;
        props.rev_id = revId;
        props.appraise = appraise;
        props.widgets = new int[] { 1, 1, 1, 1, 1, 1 };

        for (int i = 0; i < props.widgets.Length; i++)
        {
            props.widgets[i] = maxLv;
        }

        var weaponData = new WeaponData();
        weaponData.Init(props);
        return weaponData;
    }

    public static int GetWeaponColorWithStarLv(int starLv)
    {
        // The argument is used as a WeaponAppraise id. Ids 1 to 5 map to colors 1, 2, 3, 6 and 10;
        // any other id yields 0.
        var qualityInfo = DAO<WeaponAppraise>.GetById(starLv);
        int weaponColor = 0;
        switch (qualityInfo.id)
        {
            case 1:
                weaponColor = 1;
                break;
            case 2:
                weaponColor = 2;
                break;
            case 3:
                weaponColor = 3;
                break;
            case 4:
                weaponColor = 6;
                break;
            case 5:
                weaponColor = 10;
                break;

        }

        return weaponColor;
    }

    public int GetWeaponColor()
    {
        // Unlike the static helper, this reads the color from the WeaponStarUpgrade row of the
        // current star.
        var starInfo = DAO<WeaponStarUpgrade>.GetById(this.props.star);
        return starInfo.star_color;
    }

    public bool IsWeaponExpireNow()
    {
        bool isOverTime = false;
        // expire 0 means no expiry. Otherwise the weapon counts as expired once the local
        // timestamp, cast to int, reaches the stored value.
        if (props.expire != 0 && props.expire <= (int)TimeUtil.GetLocalTS())
        {
            isOverTime = true;
        }
        return isOverTime;
    }

    public bool IsWeaponCanUpgrade()
    {
        bool canUpgrade = true;
        // Any nonzero expire blocks upgrading even before that time passes, as does either disable
        // flag on the rev config.
        if (props.expire != 0 || propsRev.bIsDisableUpgradePart == 1 || propsRev.bIsDisableUpgrade==1)
        {
            canUpgrade = false;
        }
        return canUpgrade;
    }

    /// <summary>
    /// Generic stat holder with a base part, an advanced part and a percent used for progress and
    /// color. The base Value returns only the base part; each subclass overrides it to return the
    /// sum.
    /// </summary>
    public class WeaponAttr<T>
    {
        protected T _baseValue;
        protected T _advValue;
        protected float _percent;

        public T BaseValue
        {
            get { return _baseValue; }
        }
        public T AdvValue
        {
            get { return _advValue; }
        }

        public float Percent
        {
            get { return _percent; }
        }

        public virtual T Value
        {
            get { return _baseValue; }
        }

        public virtual void SetBaseValue(T t)
        {
            _baseValue = t;
        }

        public virtual void SetAdvValue(T t)
        {
            _advValue = t;
        }

        public virtual void SetPercent(float p)
        {
            _percent = p;
        }

        public Color GetColor()
        {
            // Percent bands: above 0 up to 0.1 is white, up to 0.2 is green, and up to 0.5 is
            // blue. Anything else, including 0 and values over 0.5, is red.
            if (_percent > 0 && _percent <= 0.1)
            {
                return Color.white;
            }
            else if (_percent > 0.1 && _percent <= 0.2)
            {
                return Color.green;
            }
            else if (_percent > 0.2 && _percent <= 0.5)
            {
                return Color.blue;
            }
            else
            {
                return Color.red;
            }
        }

        public virtual string Desc(bool onlyValue = false)
        {
            if (onlyValue)
            {
                return string.Format("value:{0}", Value);
            }
            else
            {
                return string.Format("base:{0}  adv:{1}", _baseValue, _advValue);
            }
        }
    }

    public class WeaponIntAttr : WeaponAttr<int>
    {
        public override int Value
        {
            get { return _baseValue + _advValue; }
        }

        public override string Desc(bool onlyValue = false)
        {
            if (onlyValue)
            {
                return string.Format("{0}", Value);
            }
            else
            {
                // The custom format always signs the advanced part: 5 gives +5, -3 gives -3 and 0
                // gives +0, so base 120 with adv 5 shows as 120(+5).
                return string.Format("{0}({1})", _baseValue, _advValue.ToString("+#;-#;+0"));
            }
        }
    }

    public class WeaponFloatAttr : WeaponAttr<float>
    {
        public override float Value
        {
            get { return _baseValue + _advValue; }
        }

        public override string Desc(bool onlyValue = false)
        {
            if (onlyValue)
            {
                return string.Format("{0}", Value.ToString("0.00"));
            }
            else
            {
                // Two decimals, with a sign on the advanced part; zero falls into the first
                // section and prints +0.00. Example: base 1.5 and adv 0.25 give 1.50(+0.25).
                return string.Format("{0}({1})", _baseValue.ToString("0.00"), _advValue.ToString("+0.00;-0.00"));
            }
        }

    }

    /// <summary>
    /// Holds fractions where 1 means 100 percent; the sum of both parts and the percent are each
    /// capped at 1.
    /// </summary>
    public class WeaponPercentAttr : WeaponAttr<float>
    {
        public override void SetBaseValue(float t)
        {
            _baseValue = t;
        }

        public override void SetAdvValue(float t)
        {
            _advValue = t;

            // The clamp reads the current base, so the base must be set first, as every caller
            // here does. Example: base 0.8 with adv 0.3 clamps adv to 0.2, giving Value 1.
            if (_baseValue + _advValue > 1)
            {
                _advValue = 1 - _baseValue;
            }
        }

        public override void SetPercent(float p)
        {
            _percent = p;

            if (_percent > 1)
            {
                _percent = 1;
            }
        }


        public override float Value
        {
            get { return _baseValue + _advValue; }
        }

        public override string Desc(bool onlyValue = false)
        {
            if (onlyValue)
            {
                // The percent format multiplies by 100, so 0.25 displays as 25.00%.
                return string.Format("{0}", Value.ToString("0.00%"));
            }
            else
            {
                return string.Format("{0}({1})", _baseValue.ToString("0.00%"), _advValue.ToString("+0.00%;-0.00%"));
            }
        }
    }
}
