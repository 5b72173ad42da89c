/*
 * A flying bot's ranged poison attack. Preparing, unless the skill is cooling down, fixes the
 * target point (the skill target, else the local player) and a launch point just ahead of the
 * owner's skill point, and shows a pooled prepare effect there. Casting plays the cast animation
 * and attack sound, then after castAniSecs RealSkillCast spawns the pooled projectile at that
 * launch point and hands it the target pawn, damage range and damage. Any range ring is destroyed
 * when the skill finishes.
 */
using UnityEngine;
using Ixvovik;

public class SkillFlyPoisonAtk : HSkillRoutine
{
    public GameObject skillPrepareEffect, skillPrefab;

    private GameObject _rangeDrawer;

    private Vector3 _startPoint = Vector3.zero, _targetPosition;

    public float castAniSecs = 0.8f;

    public override void InitWithData(AIAgent owner, SkillBase skillBase, float skillPower, int sType)
    {
        base.InitWithData(owner, skillBase, skillPower, sType);
    }

    protected override void PrepareCast()
    {
        base.PrepareCast();

        // During cooldown the routine drops straight back to NONE and shows nothing.
        if (_inCD)
        {
            SetNextState(State.NONE);
            return;
        }
        PlayPrepareEffect();
    }

    protected override void DoCast()
    {
        base.DoCast();

        if (_skillTarget == null)
        {
            return;
        }

        _owner.AniAgent.CrossFade("Base.UseSkill.Cast", 0.1f);
		(_owner as BotAgent_Fly).BSndEffect.PlayAttack();
        Invoke("RealSkillCast", castAniSecs);
    }

    private Transform GetSkillStartPoint()
    {
        // Falls back to the owner's own transform when no skill point is assigned.
        Transform startPoint = _owner.AcOwner.skillPoint;
        if (startPoint == null)
        {
            startPoint = _owner.transform;
        }
        return startPoint;
    }

    private void PlayPrepareEffect()
    {
        // _startPoint and _targetPosition are set on every prepare; the effect is shown only when one exists.
        {
            Vector3 position = GetSkillStartPoint().position;
            if (_skillTarget != null)
            {
                _targetPosition = _skillTarget.transform.position;
            }
            else
            {
                _targetPosition = ActorManager.Instance.LocalPlayer.transform.position;
            }
            // Moves the launch point 0.1 toward the target; for example, skill point (0,2,0) and
            // target (0,2,10) give (0,2,0.1).
            position = position + (_targetPosition - position).normalized * 0.1f;
            _startPoint = position;
            if (skillPrepareEffect != null)
            {
                GameObject go = PoolUtils.Spawn(skillPrepareEffect, _startPoint, Quaternion.identity, EPoolType.Effect);
                PoolUtils.Despawn(go, _prepareDuration, EPoolType.Effect);
            }
        }
		
    }

    protected override void OnFinish()
    {
        base.OnFinish();
        if (_rangeDrawer != null)
        {
            Destroy(_rangeDrawer);
        }
    }

    void DrawRanger()
    {
        // Owners on the player side get the player ring prefab; all others get the enemy ring.
        if (_owner.IsLocalPlayer || _owner.IsOfflinePlayer || _owner.IsClientPlayer)
        {
            _rangeDrawer = Instantiate(Resources.Load("Prefabs/ranger")) as GameObject;
        }
        else
        {
            _rangeDrawer = Instantiate(Resources.Load("Prefabs/ranger_enemy")) as GameObject;
        }
        _rangeDrawer.GetComponent<Projector>().orthographicSize = _damageRange;
        _rangeDrawer.transform.position += _targetPosition;

    }

    private void RealSkillCast()
    {
        // The target can be lost during the castAniSecs delay, so it is checked again here.
        if (_skillTarget == null)
        {
            return;
        }
        GameObject skillItem = PoolUtils.Spawn(skillPrefab, _startPoint, Quaternion.identity, EPoolType.Effect);
        LineMoveToAtkController controller = skillItem.GetComponent<LineMoveToAtkController>();
        // A prefab without the controller goes straight back to the pool.
        if (controller == null)
        {
            PoolUtils.Despawn(skillItem, EPoolType.Effect);
            return;
        }

        controller.Init(_owner.AcOwner,_skillTarget.GetComponent<Pawn>(), _startPoint, _damageRange, (float)_damage);
        controller.Fire();
    }


}
