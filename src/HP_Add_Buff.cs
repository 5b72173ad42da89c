/*
 * Raises the pawn's configured hp, adding hp times value for Percent or value for FixNumber. It
 * then rounds by adding 0.5 before truncating, so hp 100 with value 0.125 gives 113.
 */
using UnityEngine;
/// <summary>
/// 血条增加 buff
/// </summary>
public class HP_Add_Buff : Buff
{
    public override void Apply(Pawn p)
    {
        base.Apply(p);
        switch (valueType)
        {
            case BuffValueType.Percent:
                p.ConfigData.hp = (int)(p.ConfigData.hp + p.ConfigData.hp * value + 0.5f);
                break;
            case BuffValueType.FixNumber:
                p.ConfigData.hp = (int)(p.ConfigData.hp + value + 0.5f);
                break;
            default:
                break;
        }
    }
}
