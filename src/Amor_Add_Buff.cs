/*
 * Raises the pawn's configured armor when applied. Percent adds armor times value, so 100 with 0.2
 * gives 120. FixNumber adds value directly, and other types change nothing.
 */
using UnityEngine;
/// <summary>
/// 护甲增加
/// </summary>
public class Amor_Add_Buff : Buff
{
    public override void Apply(Pawn p)
    {
        base.Apply(p);
        switch (valueType)
        {
            case BuffValueType.Percent:
                p.ConfigData.armor = p.ConfigData.armor + p.ConfigData.armor * value;
                break;
            case BuffValueType.FixNumber:
                p.ConfigData.armor = p.ConfigData.armor + value;
                break;
            default:
                break;
        }
    }
}
