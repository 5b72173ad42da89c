/*
 * Behavior-tree action that makes the agent fire its master weapon at its current target with hit
 * chance forced to 100. OnStart starts the weapon on that target and saves its previous hit
 * percent. OnUpdate reloads when ammo runs low and follows target changes until the owner dies or
 * an event condition trips. OnEnd sets the agent to Idle and clears its target, and stops fire and
 * restores the hit percent only if firing began.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HFire")]
[TaskDescription("佣兵集火")]
public class FocusAttack : HCanInterruptAction
{
    private bool isFiring;
    private GameObject target;
    private int percent;

    public override void OnStart()
    {
        target = null;

        // No target leaves isFiring untouched, so OnUpdate fails at once unless it is still true
        // from an earlier run.
        if (_aiAgent.Target == null)
        {
            return;
        }

        isFiring = true;
        _aiAgent.StateMech.SetNextState(AI_STATE.Firing, false);
        target = _aiAgent.Target.gameObject;

        // Saved before overriding so OnEnd can put the weapon's accuracy back; a start with no
        // target saves nothing and OnEnd leaves the accuracy as it is.
        percent = _aiAgent._weaponManager.MasterWeapon._hitPercent;
        _aiAgent._weaponManager.MasterWeapon.SetBotHitPercent(100);

        _aiAgent._weaponManager.MasterWeapon.SetTarget(target);
        _aiAgent._weaponManager.MasterWeapon.StartFire();
    }

    public override TaskStatus OnUpdate()
    {
        if (!_aiAgent.AcOwner.IsAlived)
        {
            return TaskStatus.Failure;
        }

        if (!isFiring)
        {
            return TaskStatus.Failure;
        }

        if (CheckEventCondition())
        {
            return TaskStatus.Failure;
        }

        HWeapon wpn = _aiAgent._weaponManager.MasterWeapon;
        // Below two rounds the weapon reloads instantly and fire restarts, so the burst does not
        // pause for a reload.
        if (wpn.CurrAmmo < 2)
        {
            wpn.FastReload();
            wpn.StartFire();
        }

        // A new non-null target makes the weapon aim at it; if the agent's target goes null, the
        // weapon keeps firing at the last one.
        if (_aiAgent.Target != target && _aiAgent.Target != null)
        {
            wpn.StopFire(false);
            wpn.SetTarget(_aiAgent.Target.gameObject);
            wpn.StartFire();
            target = _aiAgent.Target.gameObject;
        }

        return TaskStatus.Running;
    }

    public override void OnEnd()
    {
        _aiAgent.StateMech.SetNextState(AI_STATE.Idle, false);
        if (isFiring)
        {
            _aiAgent._weaponManager.MasterWeapon.StopFire(false);
            isFiring = false;
            _aiAgent._weaponManager.MasterWeapon.SetBotHitPercent(percent);
        }
        target = null;
        _aiAgent.SetTarget(null);
    }
}
