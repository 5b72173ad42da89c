/*
 * Raises the pawn's configured critical percent when applied. Percent multiplies it by one plus
 * value, so 0.1 with value 0.5 gives 0.15. FixNumber adds value, and other types change nothing.
 */
using UnityEngine;
/// <summary>
/// 暴击增加 buff
/// </summary>
public class CritRate_Add_Buff : Buff
{
    public override void Apply(Pawn p)
    {
        base.Apply(p);
        switch (valueType)
        {
            case BuffValueType.Percent:
                p.ConfigData.criticalPercent = p.ConfigData.criticalPercent + p.ConfigData.criticalPercent * value;
                break;
            case BuffValueType.FixNumber:
                p.ConfigData.criticalPercent = p.ConfigData.criticalPercent + value;
                break;
            default:
                break;
        }
    }
}
