using UnityEngine;
using Ixvovik;

/// <summary>
/// 佣兵增益技能
/// </summary>
public class BuffSkill : LansSkill
{
}
