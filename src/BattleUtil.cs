/*
 * Decides whether an agent has enough sp for its first weapon skill: Lightning needs at least 500
 * and RPG at least 10000. Any other skill type, or an agent that is neither local player nor
 * lansquenet, yields false.
 */
using UnityEngine;
using Ixvovik;

public class BattleUtil : MonoBehaviour
{
    public static bool checkEnergy(Ixvovik.AIAgent agent)
    {
        int wsID = 0;
        SkillType stype = SkillType.NONE;
        bool check = false;
        if (agent.IsLocalPlayer)
        {
            // The local player's agent is read from ActorManager, not from the agent argument.
            var lp = ActorManager.Instance.LocalPlayer._aiAgent as AIPlayerBase;
            wsID = lp._weaponManager.WeaponSkills[0]._id;
            stype = lp._weaponManager.WeaponSkills[0].SType;
            if (stype == SkillType.Lightning && lp.AcOwner.ConfigData.sp >= 500)
            {
                check = true;
            }
            if (stype == SkillType.RPG && lp.AcOwner.ConfigData.sp >= 10000)
            {
                check = true;
            }
        }

        if (agent.IsLansquenet)
        {
            var lp = agent as LansquenetAgent;
            //Temp
            lp.AcOwner.ConfigData.sp = 100000;
            wsID = lp._weaponManager.WeaponSkills[0]._id;
            stype = lp._weaponManager.WeaponSkills[0].SType;
            if (stype == SkillType.Lightning && lp.AcOwner.ConfigData.sp >= 500)
            {
                check = true;
            }
            if (stype == SkillType.RPG && lp.AcOwner.ConfigData.sp >= 10000)
            {
                check = true;
            }
        }

        return check;
    }
}
