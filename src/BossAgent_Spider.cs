/*
 * Runs a networked enemy boss through a fixed set of abilities keyed by ability type, and plays
 * its animations when states are entered. It sets the Enemy group before base.Awake runs. Bot
 * skills are added on top of the base weapons. On birth an Enemy-group boss is added to
 * Pawn.AlivedPawns and is removed again on death before the base death handling runs.
 */
using System.Collections.Generic;
using UnityEngine;
using Ixvovik;

public class BossAgent_Spider : NetAIAgent
{
    // 上报机器人的出生方位
    protected Vector3 _bornDirection;

    #region 生命周期
    protected override void Awake()
    {
        // The group is set before base.Awake, so base code running during Awake sees Enemy.
        _groupId = GROUP_ID.Enemy;
        base.Awake();
    }

    public override void InitBot()
    {
        base.InitBot();
    }

    protected override void InitWeapons()
    {
        base.InitWeapons();

        if (_acOwner.ConfigData.skills != null)
        {
            List<EquipSkill> list = new List<EquipSkill>(_acOwner.ConfigData.skills);
            _weaponManager.InitBotSkill(list, AcOwner.ConfigData.skillPower);
        }
    }

    #region Ability相关
    public override void InitAbilityList()
    {
        // The map is cleared first so that calling this again does not throw on duplicate keys.
        abilityMap.Clear();

        abilityMap.Add((int)NetAIAgent.AbilityType.Born, new BornAbility(this));
        abilityMap.Add((int)NetAIAgent.AbilityType.AttackUnit, new AttackUnitAbility(this));
        abilityMap.Add((int)NetAIAgent.AbilityType.Idle, new IdleAbility(this));
        abilityMap.Add((int)NetAIAgent.AbilityType.MovePath, new MovePathAbility(this));
        abilityMap.Add((int)NetAIAgent.AbilityType.MovePos, new MovePosAbility(this));
        abilityMap.Add((int)NetAIAgent.AbilityType.UseSkill, new UseSkillAbility(this));
        abilityMap.Add((int)NetAIAgent.AbilityType.RotateToTarget, new RotateToTargetAbility(this));
    }
    #endregion

    #region 动画渐变相关
    protected override void OnTaskEnter(AI_STATE state)
    {
        if (state == AI_STATE.Move)
        {
            AniAgent.CrossFade("Base.Move.Default", 0.1f);
        }
        else if (state == AI_STATE.Idle)
        {
            AniAgent.CrossFade("Base.Idle", 0.1f);
        }
        else if (state == AI_STATE.Born)
        {
            // Entering Born plays the spawn effect and sound alongside the birth animation.
            PlayBornEffect();
            BSndEffect.PlaySpawnSound();
            AniAgent.CrossFade("Base.Born", 0.1f);
        }
    }

    public override void OnDie(bool isSuicide = false)
    {
        // Removal happens only if the owner is in the set, then the base death handling runs.
        if (Pawn.AlivedPawns.Contains(_acOwner))
        {
            Pawn.AlivedPawns.Remove(_acOwner);
        }

        base.OnDie(isSuicide);
    }
    #endregion

    #region 重写生命周期策略
    protected override void OnBorn()
    {
        // The owner is registered as alive only while in the Enemy group; this is the list OnDie
        // removes it from.
        if (_groupId == GROUP_ID.Enemy)
        {
            Pawn.AlivedPawns.Add(_acOwner);
        }

        base.OnBorn();

        string tName = Localization.Instance.GetText(_acOwner.ConfigData.name);
        _acOwner.SelfUIAgent.SetBotName(tName, _acOwner.ConfigData.level, _acOwner.ConfigData.titleColor);
        _acOwner.SelfUIAgent.SetBotIcon(_acOwner.ConfigData.headIcon);

        // The birth is marked complete only after the name and icon have been applied.
        isBornCompleted = true;
    }
    #endregion
    #endregion

    public override void OnAniOver()
    {
        // Animation-end events go to whichever ability is running; with none running they are
        // dropped.
        if (curAbility != null)
        {
            curAbility.OnAniOver();
        }
    }
}
