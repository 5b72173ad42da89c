/*
 * Scales the damage of the pawn's master and second weapons by one plus value when the value type
 * is Percent. Other value types leave damage as it is, and so does a missing weapon manager or
 * weapon.
 */
using UnityEngine;

/// <summary>
/// 攻击增加 buff
/// </summary>
public class Attack_Add_Buff : Buff
{

    public override void Apply(Pawn p)
    {
        PVEWeaponManager weaponManager = p.AIAgent._weaponManager;
        if (weaponManager == null)
        {
            return;
        }

        AddWeaponBuff(weaponManager.MasterWeapon);
        AddWeaponBuff(weaponManager.SecondWeapon);
    }

    private void AddWeaponBuff(HWeapon weapon)
    {
        if (weapon == null)
		{
            return;
		}

        float result;

        switch (valueType)
        {
            case BuffValueType.Percent:
				result = weapon._damage;
                result *= (1.0f + value);
                // The cast truncates, so damage 25 with value 0.1 gives 27.5, which is set as 27.
                weapon.SetWeaponDamage((int)result);
                break;
            default:
                break;
        }
    }

}
