/*
 * A bite skill item shown in the UI. Init takes the caster, target, side and damage, then parents
 * itself to the left or right bite anchor; Fire applies the damage, plays the particle effect when
 * the local player is the target, and plays the caster's hit sound.
 */
using UnityEngine;

public class SkillItemMeleeAtkDogBite : SkillItemBase
{
    public ParticleSystem particleEffect;

    private SkillMeleeAtk.MeleeAtkDirect _direct = SkillMeleeAtk.MeleeAtkDirect.None;

    private float _skillDamage = 0.0f;

    public override void Init(params object[] options)
    {
        base.Init(options);

        // Options must arrive as Pawn, Pawn, MeleeAtkDirect and boxed float in this order; a
        // shorter array or other types throw.
        _skillCaster = (Pawn)options[0];
        _skillTarget = (Pawn)options[1];
        _direct = (SkillMeleeAtk.MeleeAtkDirect)options[2];
        _skillDamage = (float)options[3];

        Transform setto = null;
        switch (_direct)
        {
            case SkillMeleeAtk.MeleeAtkDirect.Left:setto = PVEUIManager.Instance.gveUIControl.meleeAtkDogBitePosLeft;
                break;
            case SkillMeleeAtk.MeleeAtkDirect.Right:setto = PVEUIManager.Instance.gveUIControl.meleeAtkDogBitePosRight;
                break;
            // None, and any other value, uses the left anchor.
            default:setto = PVEUIManager.Instance.gveUIControl.meleeAtkDogBitePosLeft;
                break;
        }

        transform.SetParent(setto, false);
    }

    public override void Fire()
    {
        base.Fire();
        (_skillCaster.AIAgent as Ixvovik.AIBehaviorAgent).BSndEffect.PlayHit();
    }

    protected override void TakeDamage()
    {
        // Skips a missing target and damage of zero or less.
        if ((null == _skillTarget) || _skillDamage <= float.Epsilon)
        {
            return;
        }
        _skillTarget.OnHit(_skillCaster, _skillDamage, _skillTarget.transform.position, _skillTarget.transform.position-this.transform.position, Ixvovik.BodyType.Chest);
    }


    protected override void PlaySkillItemEffect()
    {
        if (particleEffect != null)
        {
            particleEffect.Play();
        }
    }
}
