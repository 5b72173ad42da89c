/*
 * Static helpers that build the squad's ActorData for the player's PVE team. InitLansData reads
 * the first six server slots, skipping zeros, and sizes lansDatas with one extra slot when a
 * friend is chosen. It fills the members first and the friend last. Each member goes from role
 * info to stats in EquipLansWithLansInfo, takes a skill row from the LansquenetSkill table by id
 * and star, and gets a weapon and weapon skill, with defaults built when missing. resetRebornData
 * rebuilds a single entry for in-battle rebirth.
 */
using System.Collections.Generic;
using UnityEngine;
using Ixvovik;

public class LansquenetCaculator
{
    public static void InitLansData(ActorData playerData)
    {
        int[] playerLans = UserRoleManager.Instance.userRoleInfo.srvData.slots;
        List<int> QueueLans = new List<int>();
        // Reads six entries, so slots must hold at least six; 0 marks an empty slot. For example,
        // {11,0,12,0,0,0} with a friend gives QueueLans {11,12}, lansCount 3 and the friend at
        // index 2.
        for (int i = 0; i < 6; ++i)
        {
            if (playerLans[i] != 0)
            {
                QueueLans.Add(playerLans[i]);
            }
        }
        int lansCount = QueueLans.Count;
        //多加一个守墙人
        if (PVEGameManager.friendId != -1)
        {
            lansCount++;
        }
        // With no members and no friend, lansDatas is left as it was.
        if (lansCount <= 0)
        {
            return;
        }
        playerData.lansDatas = new ActorData[lansCount];
        TryToAddLansquenet(playerData, QueueLans);
        TryToAddPlayer(playerData);
    }

    /// <summary>
    /// Each equipIds[index] fills the same index, so the last slot reserved for a friend stays
    /// untouched here. Global teammate buffs use the skill's param1: one per listed id outside
    /// TUTORIAL_03, and an armor buff for any skill that cannot be cast, so one member can add two.
    /// </summary>
    public static void TryToAddLansquenet(ActorData playerData, List<int> equipIds)
    {
        for (int index = 0; index < equipIds.Count; ++index)
        {
            int lansId = equipIds[index];
            var lansInfo = StorageManager.Instance.GetLansquenetData(lansId);
            var lansData = EquipLansWithLansInfo(lansInfo);
            lansData.lansSkill = DAO<LansquenetSkill>.GetInfoWithCondition("LansquenetSkill", new object[] { "skill_id", lansInfo.srvData.lansq_id, "star", lansInfo.srvData.star });
            //时光源巡航teammate增益
            if (lansInfo.srvData.lansq_id == 201001 && Application.loadedLevelName!=GameRoot.TUTORIAL_03) 
            {

                Buff buff = new Attack_Add_Buff();
                buff.Init(BuffType.Attack_Add, BuffValueType.Percent, BuffTargetType.Teamate, -1, lansData.lansSkill.param1);
                PVEGameManager.Instance.AddGlobalBuffData(buff);
            }
            //污染源巡航teammate增益
            if (lansInfo.srvData.lansq_id == 203001 && Application.loadedLevelName!=GameRoot.TUTORIAL_03) {

                Buff buff = new Amor_Add_Buff();
                buff.Init(BuffType.Amor_Add, BuffValueType.FixNumber, BuffTargetType.Teamate, -1, lansData.lansSkill.param1);
                PVEGameManager.Instance.AddGlobalBuffData(buff);
            }
            //没有主动技能的小队提供health恢复增益
            if (lansData.lansSkill.can_cast == 0) {
                Buff buff = new Amor_Add_Buff();
                buff.Init(BuffType.Amor_Add, BuffValueType.FixNumber, BuffTargetType.Teamate, -1, lansData.lansSkill.param1);
                PVEGameManager.Instance.AddGlobalBuffData(buff);
            }
            
            
            lansData.friendId = -1;
            // The server record id is what OnDie and resetRebornData match on.
            lansData.lanIdInGame = lansInfo.srvData.id;
            WeaponData weaponData = lansInfo.GetWeapon();
            WeaponSkillData weaponSkillData = lansInfo.GetWeaponSkill();
            EquipLansquenetWeapon(lansData, weaponData, weaponSkillData, lansInfo.srvData.primary,
                lansInfo.srvData.secondary);
            playerData.lansDatas[index] = lansData;
        }
    }
    
    // 重置重生的Lans数据关联，理论上需要修改相应文案，处理走近光给lansId增加后缀
    public static void resetRebornData(ActorData[] playerData, int lansIdInGame)
    {
        // Rebuilds the member the same way TryToAddLansquenet does but adds no buffs. It replaces
        // the first entry whose lanIdInGame matches; with no match the new data is discarded.
        var lansInfo = StorageManager.Instance.GetLansquenetData(lansIdInGame);
        var lansData = EquipLansWithLansInfo(lansInfo);
        lansData.lansSkill = DAO<LansquenetSkill>.GetInfoWithCondition("LansquenetSkill", new object[] {"skill_id", lansInfo.srvData.lansq_id, "star", lansInfo.srvData.star });
        lansData.friendId = -1;
        lansData.lanIdInGame = lansInfo.srvData.id;
        WeaponData weaponData = lansInfo.GetWeapon();
        WeaponSkillData weaponSkillData = lansInfo.GetWeaponSkill();
        EquipLansquenetWeapon(lansData, weaponData, weaponSkillData, lansInfo.srvData.primary,
                         lansInfo.srvData.secondary);
        
       int index = 0;
       bool findLansIdIndex = false;
       for (int i = 0; i < playerData.Length; i++)
       {
           if (playerData[i].lanIdInGame == lansIdInGame)
           {
               index = i;
               findLansIdIndex = true;
               break;
           }
       }
       
       if (findLansIdIndex)
       {
           playerData[index] = lansData;
       }
    }

    public static void TryToAddPlayer(ActorData playerData)
    {
        // Must run after lansDatas is sized, because the friend is written to its last slot.
        if (PVEGameManager.friendId == -1)
        {
            return;
        }
        // player set data
        FriendInfo info = FriendManager.Instance.GetFriendInfo(PVEGameManager.friendId);
        FriendWeaponData primary = info.InfoData.primary;
        WeaponData weaponData = GetAssistPlayerWeapon(primary);

        FriendWeaponData secondary = info.InfoData.secondary;
        WeaponSkillData skillData = GetAssistPlayerWeaponSkill(secondary);
        WeaponType weaponType = (WeaponType)weaponData.type;
        int lansIdType = -1;
        // Weapon types not listed leave lansIdType at -1.
        switch (weaponType)
        {
            case WeaponType.Rifle:
                lansIdType = 201001 ;
                break;
            case WeaponType.Snipe:
                lansIdType = 202001 ;
                break;
            case WeaponType.MachineGun:
                lansIdType = 204001 ;//3为污染源code
                break;
            case WeaponType.Shotgun :
                lansIdType = 203001 ;
                break;    
        }
      
       
        // A made-up role record: level from the friend, star 1 and five equips of 1.
        LansquenetRoleSrvData srvData = new LansquenetRoleSrvData();
        srvData.lansq_id = lansIdType;
        srvData.lv = info.InfoData.level;
        srvData.primary = primary.weapon_id;
        srvData.equips = new int[]{1,1,1,1,1};
        srvData.star = 1;
        LansquenetRoleInfo lansInfo = new LansquenetRoleInfo();
        lansInfo.Init(srvData);
        var lansData = EquipLansWithLansInfo(lansInfo);
        lansData.friendId = PVEGameManager.friendId;
        // The skill data from GetAssistPlayerWeaponSkill is never null, so the unset secondary id
        // is not used as a default.
        EquipLansquenetWeapon(lansData, weaponData, skillData, lansInfo.srvData.primary,
            lansInfo.srvData.secondary);
        
        playerData.lansDatas[playerData.lansDatas.Length - 1] = lansData;
    }

    /// <summary>
    /// Derived values: reloadSpeedFactor is 1 + factor; speed is (1 + moveSpeedFactor) × 5, so 0.2
    /// gives 6; aiHitPercent is hitRate × 100, so 0.85 gives 85. lockTargetTime is aim_time +
    /// aim_time_growth × level, so 2 + 0.1 × 10 gives 3.
    /// </summary>
    public static ActorData EquipLansWithLansInfo(LansquenetRoleInfo lansInfo)
    {
        var lansData = new ActorData();
        lansData.id = lansInfo.lansBaseInfo.id;
        lansData.level = lansInfo.srvData.lv;
        lansData.hp = lansInfo.roleAttr.maxHp;
        lansData.reloadSpeedFactor = 1 + lansInfo.roleAttr.reloadSpeedFactor;
        lansData.criticalPercent = lansInfo.roleAttr.critRate;
        lansData.speed = (1 + lansInfo.roleAttr.moveSpeedFactor) * 5;
        lansData.armor = lansInfo.roleAttr.defense;
        lansData.aiHitPercent = lansInfo.roleAttr.hitRate * 100;
        LansquenetInfo lansquenetBaseInfo = lansInfo.lansBaseInfo;
        //保留donkey 行为树
        lansData.lansType = lansquenetBaseInfo.lans_type;
        lansData.lockTargetTime = lansquenetBaseInfo.aim_time + lansquenetBaseInfo.aim_time_growth * lansData.level;
        lansData.stopWhenTargetHpRate = lansquenetBaseInfo.stop_fire + lansquenetBaseInfo.stop_fire_growth * lansData.level;
       
        lansData.crouchWhenMaxHurt = lansInfo.roleAttr.hurtAvoid;
        lansData.aiCrouchDuration = lansInfo.roleAttr.atkInterval;
        lansData.skillAvoid = lansInfo.roleAttr.lans_avoid_skill;
        return lansData;
    }

    /// <summary>
    /// Each actor gets exactly one weapon and one weapon skill. A null input is replaced by a level
    /// 1, star 1 item built from the default id, with six widgets all set to that level.
    /// </summary>
    public static void EquipLansquenetWeapon(ActorData data, WeaponData wpdata, WeaponSkillData wsd,
        int defaultWeaponId, int defaultWeaponSkillId)
    {
        data.playerWeapons = new WeaponData[1];
        if (wpdata == null)
        {
            WeaponSrvData weaponSrvData = new WeaponSrvData();
            weaponSrvData.lv = 1;
            weaponSrvData.star = 1;
            weaponSrvData.weapon_id = defaultWeaponId;
            weaponSrvData.widgets = new int[] { weaponSrvData.lv, weaponSrvData.lv, weaponSrvData.lv, weaponSrvData.lv, weaponSrvData.lv, weaponSrvData.lv };

            WeaponData weapon = new WeaponData();
            weapon.Init(weaponSrvData);
            data.playerWeapons[0] = weapon;
        }
        else
        {
            data.playerWeapons[0] = wpdata;
        }

        data.weaponSkillData = new WeaponSkillData[1];
        if (wsd == null)
        {
            var wpData = new SkillSrvData();
            wpData.lv = 1;
            wpData.star = 1;
            wpData.weapon_id = defaultWeaponSkillId;
            wpData.widgets = new int[] { wpData.lv, wpData.lv, wpData.lv, wpData.lv, wpData.lv, wpData.lv };
            wpData.appraise = 1;
            var skillData = new WeaponSkillData();
            skillData.Init(wpData);
            data.weaponSkillData[0] = skillData;
        }
        else
        {
            data.weaponSkillData[0] = wsd;
        }
    }

    /// <summary>
    /// Copies the friend's weapon fields into a new server record, with six widgets equal to its
    /// level.
    /// </summary>
    public static WeaponData GetAssistPlayerWeapon(FriendWeaponData weapon)
    {
        var wpData = new WeaponSrvData();
        wpData.lv = weapon.level;
        wpData.star = weapon.star;
        wpData.weapon_id = weapon.weapon_id;
        wpData.appraise = weapon.appraise;
        wpData.widgets = new int[] { wpData.lv, wpData.lv, wpData.lv, wpData.lv, wpData.lv, wpData.lv };

        WeaponData weaponData = new WeaponData();
        weaponData.Init(wpData);
        return weaponData;
    }

    /// <summary>
    /// Builds a skill from the same friend weapon fields as GetAssistPlayerWeapon.
    /// </summary>
    public static WeaponSkillData GetAssistPlayerWeaponSkill(FriendWeaponData weapon)
    {
        var wpData = new SkillSrvData();
        wpData.lv = weapon.level;
        wpData.star = weapon.star;
        wpData.weapon_id = weapon.weapon_id;
        wpData.appraise = weapon.appraise;
        wpData.widgets = new int[] { wpData.lv, wpData.lv, wpData.lv, wpData.lv, wpData.lv, wpData.lv };

        var skillData = new WeaponSkillData();
        skillData.Init(wpData);
        return skillData;
    }
}
