/*
 * Runs a flying networked enemy bot. Its MovePath ability is FlyPathAbility, and MovePos targets a
 * random attack position from the spawn point. It registers six abilities and has no Born entry,
 * so birth finishes in OnBorn itself. EnableAI, DisableAI, OnTaskQuit and OnAniOver are overridden
 * with empty bodies. On death the bot object is deactivated and a pooled explosion effect is
 * spawned at its position and released after 1.5 s.
 */
using System.Collections.Generic;
using UnityEngine;
using Ixvovik;

public class BotAgent_GVE_Fly : NetAIAgent
{
    #region 变量
    [Tooltip("死亡爆炸粒子效果")]
    public GameObject explodeEffectPrefab;
    #endregion

    #region 生命周期
    protected override void Awake()
    {
        // The group is assigned before base.Awake so that the base Awake sees Enemy.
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

        // Bot skills are added after the base weapons only when the config lists any, using the
        // config's skillPower.
        if (_acOwner.ConfigData.skills != null)
        {
            List<EquipSkill> list = new List<EquipSkill>(_acOwner.ConfigData.skills);
            _weaponManager.InitBotSkill(list, AcOwner.ConfigData.skillPower);
        }
    }

    #region Ability相关
    public override void InitAbilityList()
    {
        abilityMap.Clear();

        // MovePath is registered with FlyPathAbility, so path moves go through the flying version
        // under the same key.
        abilityMap.Add((int)NetAIAgent.AbilityType.AttackUnit, new AttackUnitAbility(this));
        abilityMap.Add((int)NetAIAgent.AbilityType.Idle, new IdleAbility(this));
        abilityMap.Add((int)NetAIAgent.AbilityType.MovePath, new FlyPathAbility(this));
        abilityMap.Add((int)NetAIAgent.AbilityType.MovePos, new MovePosAbility(this));
        abilityMap.Add((int)NetAIAgent.AbilityType.UseSkill, new UseSkillAbility(this));
        abilityMap.Add((int)NetAIAgent.AbilityType.RotateToTarget, new RotateToTargetAbility(this));
    }
    #endregion

    #region 行为参数
    public override bool IsFly()
    {
        return true;
    }
    #endregion

    #region 重写生命周期策略
    protected override void OnBorn()
    {
        base.OnBorn();
        
        string tName = Localization.Instance.GetText(_acOwner.ConfigData.name);
        _acOwner.SelfUIAgent.SetBotName(tName, _acOwner.ConfigData.level, _acOwner.ConfigData.titleColor);
        _acOwner.SelfUIAgent.SetBotIcon(_acOwner.ConfigData.headIcon);

        isBornCompleted = true;
        // The spawn sound plays after the birth is marked complete and the name and icon are set.
        botSndEffect.PlaySpawnSound();
    }

    public override void OnDie(bool isSuicide)
    {
        // The base death handling runs before the object is hidden and the explosion is spawned.
        base.OnDie(isSuicide);
        ShowBoomEffect();
    }

    public override void EnableAI()
    {

    }

    public override void DisableAI()
    {

    }
    #endregion

    #region 动画渐变相关
    protected override void OnTaskEnter(AI_STATE state)
    {
        if (state == AI_STATE.Move)
        {
            // The step sound starts when entering Move and stops only when entering Dead.
            botSndEffect.PlayStep();
            AniAgent.CrossFade("Base.Move.Default", 0.1f);
        }
        else if (state == AI_STATE.Idle)
        {
            AniAgent.CrossFade("Base.Idle", 0.1f);
        }
        else if (state == AI_STATE.UseSkill)
        {
            AniAgent.CrossFade("Base.UseSkill.Prepare", 0.1f);
        }
        else if (state == AI_STATE.Dead)
        {
            botSndEffect.StopStep();
        }
    }

    protected override void OnTaskQuit(AI_STATE state)
    {

    }

    public override void OnAniOver()
    {

    }
    #endregion

    protected override void MovePos()
    {
        MovePosParam param = new MovePosParam();
        param.timeLimit = -1;
        param.moveSpeed = _acOwner._moveSpeed;
        param.speedFactor = 1.0f;
        // The destination is a random attack point from the first set, or the current position
        // when none is available; speed comes from the owner with a factor of 1.
        param.destPos = SelectAttackPos();

        PushAbilityParam(param);
    }

    /// <summary>
    /// 从第一个点集里随机选取攻击点，没有可选的点时使用当前位置
    /// </summary>
    /// <returns></returns>
    private Vector3 SelectAttackPos()
    {
        Vector3 attackPos = Vector3.zero;
        AIAttackPosition pos = null;
        // pos is still null here, so only the array lengths decide. With no sets, or an empty
        // first set, pos stays null and the current position is used.
        if (pos == null && spawnPos.attackPositionSets.Length > 0
            && spawnPos.attackPositionSets[0].attackPositions.Length > 0)
        {
            // 从第一个点集里选起
            GameObject[] positions = spawnPos.attackPositionSets[0].attackPositions;
            // The integer Random.Range excludes the upper bound, so every entry can be picked. An
            // entry without an AIAttackPosition component also falls back to the current position.
            int index = Random.Range(0, positions.Length);
            pos = positions[index].GetComponent<AIAttackPosition>();
        }

        if (pos != null)
        {
            attackPos = pos.GetPosition();
        }
        else
        {
            attackPos = cachedTr.position;
        }

        return attackPos;
    }

    /// <summary>
    /// 播放死亡爆炸效果
    /// </summary>
    private void ShowBoomEffect()
    {
        // The bot is hidden first. The effect is then spawned at cachedTr.position from the effect
        // pool and despawned after 1.5 s.
        gameObject.SetActive(false);
        GameObject boomEffect = PoolUtils.Spawn(explodeEffectPrefab, cachedTr.position, Quaternion.identity, EPoolType.Effect);
        PoolUtils.Despawn(boomEffect, 1.5f, EPoolType.Effect);
    }
    #endregion
}
