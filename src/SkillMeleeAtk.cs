/*
 * A melee skill. Preparing plays the attack sound unless the skill is cooling down. Casting at a
 * live target spawns a pooled skill item, hands it the caster, target pawn, a random side and the
 * damage, and fires it.
 */
using UnityEngine;

/// <summary>
/// 近程攻击技能
/// </summary>
public class SkillMeleeAtk : HSkillRoutine
{
    public enum MeleeAtkDirect
    {
        None = 0,
        Left = 1,
        Right = 2,
    }
    public GameObject skillPrefab;

    protected override void DoCast()
    {
        base.DoCast();

        if (_skillTarget == null)
        {
            return;
        }

        PlaySkillEffect();
    }

    protected override void PrepareCast()
    {
        base.PrepareCast();

        if (_inCD)
        {
            return;
        }

		(_owner as Ixvovik.AIBehaviorAgent).BSndEffect.PlayAttack();
    }

    private void PlaySkillEffect()
    {
        GameObject go = PoolUtils.Spawn(this.skillPrefab, EPoolType.Effect);
        SkillItemBase skillItem = go.GetComponent<SkillItemBase>();
        if (skillItem == null)
        {
            PoolUtils.Despawn(go, 2f, EPoolType.Effect);
            return;
        }
        SkillMeleeAtk.MeleeAtkDirect direct = CalcAtkDirect();
        // The argument order must match what the skill items' Init unpacks: caster, target, side,
        // then damage as a float.
        skillItem.Init(_owner.AcOwner, _skillTarget.GetComponent<Pawn>(), direct, (float)_damage);
        skillItem.Fire();
    }

    private SkillMeleeAtk.MeleeAtkDirect CalcAtkDirect()
    {
        SkillMeleeAtk.MeleeAtkDirect direct = SkillMeleeAtk.MeleeAtkDirect.Left;
        // The upper bound is exclusive, so the roll is 0 or 1 and each side has even odds; None is
        // never chosen.
        int random = Random.Range(0, 2);
        if (random == 1)
        {
            direct = SkillMeleeAtk.MeleeAtkDirect.Right;
        }
        return direct;
    }
}
