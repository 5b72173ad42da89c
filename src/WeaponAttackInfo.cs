/*
 * Per-weapon damage multipliers. InitWithWeaponBulletInfo copies body-part scales and range
 * falloff from a bullet row. GetHurtInfo multiplies the hit part's scale, crit or not, by a
 * distance factor between attenuate and 1, while GetHurtScale gives the part scale alone.
 */
using System; //序列号函数

using UnityEngine;
using Ixvovik;

[Serializable]
public class WeaponAttackInfo
{
    //半衰期 衰减系数，百分比
    public float attenuate = 1f;
    //最大伤害范围
    public float fMaxHurtRange = 1f;
    //最小伤害范围
    public float fMinHurtRange = 1f;
    //各部位伤害加成系数
    public float head = 1f;
    public float head_crit = 1f;

    public float chest = 1f;
    public float chest_crit = 1f;

    public float shield = 1f;
    public float shield_crit = 1f;

    public float limbs = 1f;
    public float limbs_crit = 1f;

    public float bunker = 1f;
    public float bunker_crit = 1f;

    public float barrel = 1f;
    public float barrel_crit = 1f;

    //载具武器能量消耗系数
    public float energy_factor = 1f;

    public WeaponAttackInfo()
    {
    }

    public void InitWithWeaponBulletInfo(WeaponBulletInfo info)
    {
        head = info.head_scale;
        head_crit = info.head_scale_crit;

        chest = info.chest_scale;
        chest_crit = info.chest_scale_crit;

        limbs = info.limb_scale;
        limbs_crit = info.limb_scale_crit;

        shield = info.shield_scale;
        shield_crit = info.shield_scale_crit;

        // Barrel reads the chrunk_scale and chunk_scale_crit columns, and bunker reads the widget
        // columns.
        barrel = info.chrunk_scale;
        barrel_crit = info.chunk_scale_crit;

        bunker = info.widget_scale;
        bunker_crit = info.widget_scale_crit;
        //衰减系数
        attenuate = info.range_atten_factor;
        //伤害的 最大范围，最小范围
        fMinHurtRange = info.min_hurt_range;
        fMaxHurtRange = info.max_hurt_range;

        energy_factor = info.energy_factor;
    }

    //计算伤害
    public float GetHurtInfo(float distance, BodyType bodyType, bool isCrit)
    {
        // A body type outside the six cases keeps 0, so the result is 0.
        float hurtScale = 0;
        //判断身体部位，爆头，普通
        switch (bodyType)
        {
            case BodyType.Head:
                hurtScale = isCrit ?head_crit : head;
                break;
            case BodyType.Limb:
                hurtScale = isCrit ? limbs_crit : limbs;
                break;
            case BodyType.Chest:
                hurtScale = isCrit ? chest_crit : chest;
                break;
            case BodyType.Shield:
                hurtScale = isCrit ? shield_crit : shield;
                break;
            case BodyType.Barrel:
                hurtScale = isCrit ? barrel_crit : barrel;
                break;
            case BodyType.Bunker:
                hurtScale = isCrit ? bunker_crit : bunker;
                break;
        }

        // Stays 1 when the two ranges are equal, which also avoids dividing by zero below.
        float attenuateScale = 1;

        //距离最大最小的衰减
        if (fMinHurtRange != fMaxHurtRange)
        {
            // Linear in distance: 1 at fMaxHurtRange and attenuate at fMinHurtRange. With
            // attenuate 0.5, fMaxHurtRange 20 and fMinHurtRange 50, distance 35 gives 1 - 0.5 * 15
            // / 30 = 0.75; distance 10 gives 1.17, clamped to 1; distance 60 gives 0.33, clamped
            // to 0.5.
            attenuateScale = 1 + ((attenuate - 1) * (distance - fMaxHurtRange)) / (fMinHurtRange - fMaxHurtRange);
            attenuateScale = Mathf.Clamp(attenuateScale, attenuate, 1f);
        }

        return hurtScale * attenuateScale;
    }

    public float GetHurtScale(BodyType bodyType, bool isCrit)
    {
        // Same part lookup as GetHurtInfo, and likewise 0 for unlisted types.
        float hurtScale = 0;
        //判断身体部位，爆头，普通
        switch (bodyType)
        {
            case BodyType.Head:
                hurtScale = isCrit ? head_crit : head;
                break;

            case BodyType.Limb:
                hurtScale = isCrit ? limbs_crit : limbs;
                break;

            case BodyType.Shield:
                hurtScale = isCrit ? shield_crit : shield;
                break;

            case BodyType.Chest:
                hurtScale = isCrit ? chest_crit : chest;
                break;
            case BodyType.Barrel:
                hurtScale = isCrit ? barrel_crit : barrel;
                break;
            case BodyType.Bunker:
                hurtScale = isCrit ? bunker_crit : bunker;
                break;
        }
        return hurtScale;
    }
}
