/*
 * A claw scratch item placed on a UI anchor. Init unpacks the caster, target, side and damage,
 * picks the left or right scratch anchor and tilts the item about the Z axis by rotateAngle,
 * mirrored for the right side. Fire deals the damage, plays the particles when the local player is
 * hit, and plays the caster's hit sound.
 */
using UnityEngine;

public class SkillItemMeleeAtkScratch : SkillItemBase 
{
    public ParticleSystem particleEffect;

    private SkillMeleeAtk.MeleeAtkDirect _direct = SkillMeleeAtk.MeleeAtkDirect.None;

    private float _skillDamage = 0.0f;

    /// <summary>
    /// Tilt in degrees: the left side uses it as given and the right side negates it, so 75 gives
    /// 75 on the left and -75 on the right.
    /// </summary>
    public float rotateAngle = 75f;

    public override void Init(params object[] options)
    {
        base.Init(options);

        _skillCaster = (Pawn)options[0];
        _skillTarget = (Pawn)options[1];
        _direct = (SkillMeleeAtk.MeleeAtkDirect)options[2];
        _skillDamage = (float)options[3];

        Transform setto = null;
        float setAngle = rotateAngle;
        switch (_direct)
        {
            case SkillMeleeAtk.MeleeAtkDirect.Left:
                {
                    setto = PVEUIManager.Instance.gveUIControl.meleeAtkScratchPosLeft;
                    setAngle = rotateAngle;
                }
                break;
            case SkillMeleeAtk.MeleeAtkDirect.Right:
                {
                    setto = PVEUIManager.Instance.gveUIControl.meleeAtkScratchPosRight;
                    setAngle = -rotateAngle;
                }
                break;
            default:
                {
                    setto = PVEUIManager.Instance.gveUIControl.meleeAtkScratchPosLeft;
                    setAngle = rotateAngle;
                }
                break;
        }

        // worldPositionStays is false, so the item keeps its local pose relative to the anchor.
        transform.SetParent(setto, false);
        transform.localRotation = Quaternion.AngleAxis(setAngle, Vector3.forward);
    }

    public override void Fire()
    {
        base.Fire();
        (_skillCaster.AIAgent as Ixvovik.AIBehaviorAgent).BSndEffect.PlayHit();
    }

    protected override void TakeDamage()
    {
        if ((null == _skillTarget) || _skillDamage <= float.Epsilon)
        {
            return;
        }
        // The hit direction runs from this item's position to the target.
        _skillTarget.OnHit(_skillCaster, _skillDamage, _skillTarget.transform.position, _skillTarget.transform.position - this.transform.position, Ixvovik.BodyType.Chest);
    }


    protected override void PlaySkillItemEffect()
    {
        if (particleEffect != null)
        {
            particleEffect.Play();
        }
    }
}
