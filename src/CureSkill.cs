/*
 * A mercenary heal skill that restores a fraction of maximum hit points to its owner, to each
 * living mercenary in the owner's manager list and to the local player. Init reads the heal
 * fraction, cooldown and health threshold from the first three skill-data parameters. CanUse gates
 * on the cooldown, on the owner's medicine counter and on the player or owner falling below the
 * threshold, and Cast checks CanUse again before acting. Every spawned heal effect goes into a
 * shared list, and DespawnEffect destroys the whole list two seconds after a cast.
 */
using System.Collections.Generic;
using UnityEngine;
using Ixvovik;

public class CureSkill : LansSkill
{
    /// <summary>
    /// Fraction of each target's ConfigData.hp restored per cast, taken from param1; for example
    /// 0.3 with 1000 max hp heals 300.
    /// </summary>
    float curePercent;
    /// <summary>
    /// Threshold compared against HpPercent, taken from param3; either the local player or the
    /// owner being below it allows a cast.
    /// </summary>
    float minHpPercent;
    float cd;
    float lastStartTime;

    public GameObject effect;
    List<GameObject> _effects = new List<GameObject>();

    public override float CD
    {
        get
        {
            return cd;
        }
    }

    public override void Init(LansquenetAgent owner, LansquenetSkill data)
    {
        base.Init(owner, data);
        curePercent = skillData.param1;
        cd = skillData.param2;
        minHpPercent = skillData.param3;
        // Starting far in the past makes Time.time minus lastStartTime exceed any ordinary cd, so
        // the first CanUse passes the cooldown check.
        lastStartTime = -9999f;
    }

    public override bool CanUse()
    {
        if (Time.time - lastStartTime < cd)
        {
            return false;
        }
        // Cast raises this counter by one each time, so once it goes above 3 the skill is blocked.
        if (owner.UseMedicineTimes > 3)
        {
            return false;
        }

        ActionController player = ActorManager.Instance.LocalPlayer;
        if (player != null && player.IsAlived && player.HpPercent < minHpPercent)
        {
            return true;
        }
        // Both triggers require a living local player, so the owner's low health alone does not
        // allow a cast while the player is missing or dead.
        if (player != null && player.IsAlived && owner.AcOwner.HpPercent < minHpPercent)
        {
            return true;
        }

        return false;
    }

    public override void Cast()
    {
        if (!CanUse())
        {
            return;
        }

        owner.OnSkillUse();

        //执行恢复
        lastStartTime = Time.time;
        List<LansquenetAgent> allLansquenets = owner.manager.lansquenetList;
        // The heal amount is recomputed from each target's own max hp, so targets with different
        // pools get different amounts.
        float curHp = owner.AcOwner.ConfigData.hp * curePercent;
        OnCure(owner.AcOwner, curHp);

		owner.UseMedicineTimes ++ ;
		
        foreach (LansquenetAgent lansquenet in allLansquenets)
        {
            if (lansquenet.AcOwner.IsAlived)
            {
                curHp = lansquenet.AcOwner.ConfigData.hp * curePercent;
                OnCure(lansquenet.AcOwner, curHp);
            }
        }

        ActionController player = ActorManager.Instance.LocalPlayer;
        curHp = player.ConfigData.hp * curePercent;
        OnCure(player, curHp);

        // Invoke runs DespawnEffect after 2 seconds. That call clears every effect in the list,
        // including any added by a later cast before it fires.
        Invoke("DespawnEffect", 2.0f);
    }

    void OnCure(ActionController ac, float hp)
    {
        ac.HPChange(hp);
        if (ac.AIAgent != null && ac.AIAgent.IsLocalPlayer)
        {
            // Only the local player's UI is updated, with current hp, max hp and the healed
            // amount, each truncated to int.
            PVEUIManager.Instance.OnPlayerHpChange((int)(ac._hitPoint.Value), (int)ac.ConfigData.hp, (int)hp);
        }

        GameObject go = Instantiate(effect) as GameObject;
        go.transform.position = ac.gameObject.transform.position;
        // Parenting the effect to the healed actor makes it follow that actor until DespawnEffect
        // destroys it.
        go.transform.SetParent(ac.gameObject.transform);
        _effects.Add(go);
    }

    void DespawnEffect()
    {
        for(int i = 0 ; i < _effects.Count ;i++)
        {
            Destroy(_effects[i]);
        }
        _effects.Clear();
    }
}
