/*
 * Drives a flying enemy bot on top of the BotAgent base. It marks itself as Enemy before the base
 * Awake runs and passes its configured skills to the weapon manager. On spawn it shows its
 * localized name, level and icon. While it lives, AI state changes become animation cross-fades
 * and step sounds. On death the bot hides itself and plays a pooled explosion effect.
 */
using UnityEngine;
using System.Collections.Generic;
using Ixvovik;

/// <summary>
/// 飞行蜜蜂控制器
/// </summary>
public class BotAgent_Fly : BotAgent
{
    [Tooltip("死亡爆炸粒子效果")]
	public GameObject explodeEffectPrefab;

    #region base interface

    protected override void Awake()
    {
        // Set before base.Awake, so the group is already Enemy for anything the base setup does.
        _groupId = GROUP_ID.Enemy;
        base.Awake();
    }
	
	
	// load resources and components
    public override void InitBot()
    {
        base.InitBot();
    }
    protected override void InitWeapons()
    {
        base.InitWeapons();

        if (_acOwner.ConfigData.skills != null)
        {
            // A new list copies the configured skills, so the weapon manager gets its own list
            // rather than the config collection.
            List<EquipSkill> skills = new List<EquipSkill>(_acOwner.ConfigData.skills);
            // Skills are only passed on when the config has any; with a null skill set the base
            // weapons stay as they are.
            _weaponManager.InitBotSkill(skills, AcOwner.ConfigData.skillPower);
        }
    }
	// object is spawned by spawn system, birth sequence can be performed
    protected override void OnBorn()
    {
        base.OnBorn();
        string botName = Localization.Instance.GetText(_acOwner.ConfigData.name);
        _acOwner.SelfUIAgent.SetBotName(botName, _acOwner.ConfigData.level, _acOwner.ConfigData.titleColor);
        _acOwner.SelfUIAgent.SetBotIcon(_acOwner.ConfigData.headIcon);

        botSndEffect.PlaySpawnSound();
    }

    public override void OnDie(bool isSuicide)
    {
        base.OnDie(isSuicide);
        ShowBoomEffect();
    }
	// the behavior callback of current task
    protected override void OnTaskEnter(AI_STATE state)
    {
        // Each state change cross-fades in 0.1 seconds; Move also starts the step sound that Dead
        // later stops.
        if (state == AI_STATE.Move)
        {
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
            // Dead only stops the step sound here; no animation is started for it, and states not
            // listed do nothing.
            botSndEffect.StopStep();
        }
    }

	
	/// <summary>
	/// 寻找攻击目标位置
	/// </summary>
	/// <returns>The melee position.</returns>
    Vector3 SelectAttackPos()
    {
        Vector3 pos = Vector3.zero;
        AIAttackPosition targetMeleeSpot = null;

        //从攻击位置点数组第一组中随机选取一个
        if (targetMeleeSpot == null && spawnPos.attackPositionSets.Length > 0 && spawnPos.attackPositionSets[0].attackPositions.Length > 0)
        {
            // Only the first attack-position set is used, and one of its entries is picked at
            // random.
            GameObject[] attackPositions = spawnPos.attackPositionSets[0].attackPositions;
            int index = Random.Range(0, attackPositions.Length);
            targetMeleeSpot = attackPositions[index].GetComponent<AIAttackPosition>();
        }

        // If the first set or its positions are empty, or the picked object has no
        // AIAttackPosition, the bot's own position is returned.
        if (targetMeleeSpot != null)
        {
            pos = targetMeleeSpot.GetPosition();
        }
        else
        {
            pos = cachedTr.position;
        }
        return pos;
    }

    void ShowBoomEffect()
    {
        // The bot is hidden first. The explosion is then taken from the effect pool at its
        // position and returned after 1.5 seconds.
        gameObject.SetActive(false);
        GameObject fx = PoolUtils.Spawn(explodeEffectPrefab, cachedTr.position, Quaternion.identity, EPoolType.Effect);
        PoolUtils.Despawn(fx, 1.5f, EPoolType.Effect);
    }
    #endregion
}
