/*
 * Holds one player's battle statistics as public counters, plus damage per id in lansDamages and a
 * single friendId with its own damage total.
 */
using System.Collections.Generic;

public class BattleData
{
    public int TotalDamage;
    public int UserSkillDamage;
    public int UserGunDamage;
    public int UserHeadshot;
    public int UserTakeDamage;
    public int UserTakeHeal;
    public int UserHpReduce;
    public int UserHpAdd;
    public int UserBeAttackedCount;
    public int UserMaxHeadshotCombo;
    public int UserMaxCombo;
    public int UserKillCount;
    public int UserUseSkillCount;
    public Dictionary<int, int> lansDamages = new Dictionary<int, int>();
    public int friendId;
    public int friendDamage;
}
