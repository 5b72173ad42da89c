/*
 * Runs a boss spider's needle attack. PrepareCast returns at once while on cooldown. Otherwise it
 * fixes a target point at the target's bunker, or at the local player when the target has no
 * bunker, plays the wind-up animation and shows the warning when the local player is threatened.
 * DoCast schedules FireNeedling 0.3 s later. FireNeedling spawns the needle, launches it
 * horizontally toward the point and places a range marker there. Cancelling removes the pending
 * launch and any needle, and starts the cooldown.
 */
using UnityEngine;
using Ixvovik;
public class Needling : HSkillRoutine
{
    public override SkillType SType
    {
        get { return SkillType.Needling; }
    }

    private GameObject _needling;

    protected BossAgent_Spider _spider;

    private Vector3 _targetPosition;
    private bool _drawLine = false;

    public override void InitWithData(AIAgent owner, SkillBase skillBase, float skillPower, int sType)
    {
        base.InitWithData(owner, skillBase, skillPower, sType);
        // _spider is null when the owner is not a spider boss. FireNeedling uses it for the attack
        // sound.
        _spider = owner as BossAgent_Spider;
    }

    protected override void OnPrepare()
    {
        base.OnPrepare();
    }
    protected override void OnCancel()
    {
        base.OnCancel();
        // Dropping the pending FireNeedling stops a cancelled cast from still launching a needle
        // 0.3 s later.
        CancelInvoke("FireNeedling");
        (_owner as AIBehaviorAgent).BSndEffect.StopPlayCharge();
        // Stamping the cast time and setting _inCD starts the cooldown, so a cancel costs the same
        // as a finished cast.
        _lastCastTime = Time.time;
        _inCD = true;
        if (_needling != null)
        {
            _needling.SetActive(false);
            GameObject.Destroy(_needling);
            _needling = null;
        }
    }

    protected override void PrepareCast()
    {
        base.PrepareCast();
        if (_inCD)
        {
            SetNextState(State.NONE);
            return;
        }
        Bunker bk = null;
        // Only player-type targets give a bunker. If there is none, the aim falls back to the
        // local player's position, not to the target's.
        AIAgent pa = _skillTarget.GetComponent<Pawn>().AIAgent;
        if (pa is AIPlayerBase)
        {
            bk = (pa as AIPlayerBase).CurrentBunker;
        }
        else if (pa is AIPlayerOffline)
        {
            bk = (pa as AIPlayerOffline).CurBunker;
        }
        if (bk == null)
        {
            _targetPosition = Ixvovik.ActorManager.Instance.LocalPlayer.transform.position;
        }
        else
        {
            _targetPosition = bk.gameObject.transform.position;
        }

        (_owner as Ixvovik.AIBehaviorAgent).AniAgent.animator.Play("Base.Needling_pre");

        // The warning shows when the local player is the target itself, or is within _damageRange
        // of the aim point.
        if ((_skillTarget != null && Ixvovik.ActorManager.Instance.LocalPlayer.gameObject == _skillTarget)
            || (_targetPosition - Ixvovik.ActorManager.Instance.LocalPlayer.transform.position).magnitude < _damageRange)
        {
            PVEUIManager.Instance.indicator.warningIndicator.ShowRPGWarning();
        }
    }

    protected override void OnFinish()
    {
        base.OnFinish();
    }


    /// <summary>
    /// 施放
    /// </summary>
    protected override void DoCast()
    {
        base.DoCast();
        _drawLine = false;
        // The 0.3 s delay lets the attack animation lead the projectile. OnCancel removes this
        // pending call.
        Invoke("FireNeedling", 0.3f);
    }

    private void FireNeedling()
    {
        if(_needling == null)
        {
            _needling = UnityEngine.Object.Instantiate(Resources.Load("Item/Needling")) as GameObject;
            // The needle starts at the owner's position, and is detached after launch so it no
            // longer moves with the boss.
            _needling.transform.parent = _owner.AcOwner.transform;
            _needling.transform.localPosition = Vector3.zero;
            NeedlingController nc = _needling.GetComponent<NeedlingController>();
            nc.Init(_id);
            nc._damage = _damage;
            nc._damageRadius = _damageRange;
            nc._acOwner = _owner.AcOwner;
            _spider.BSndEffect.PlayAttack(-1);
            Rigidbody rb = _needling.GetComponent<Rigidbody>();
            rb.isKinematic = false;
            rb.useGravity = false;
            // Velocity is flattened to the ground plane and scaled to the controller's speed. From
            // (0,2,0) toward (3,0,4) the direction is (0.6,0,0.8), times _movSpeed.
            Vector3 velocity = _targetPosition - this.transform.position;
            velocity.y = 0f;
            velocity = velocity.normalized * nc._movSpeed;
            rb.velocity = velocity;
            _needling.transform.parent = null;

            GameObject obj = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/ranger")) as GameObject;
            obj.GetComponent<Projector>().orthographicSize = _damageRange;
            // The range projector is sized to the damage radius and moved to the aim point, offset
            // by the prefab's own position. The controller is given the projector.
            obj.transform.position += _targetPosition;
            nc._rangDrawer = obj;
            nc.Fire(_targetPosition); 
        }
        // The reference is cleared after every launch, so each cast spawns a new needle, and
        // OnCancel does not destroy one already in flight.
        _needling = null;
    }
}
