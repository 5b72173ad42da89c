/*
 * Runs a stomp skill in two phases. The prepare phase plays an attack sound, attaches a reusable
 * effect object to the owner's hand and starts the prepare animation. The cast phase shows a
 * warning, switches animation and starts a named coroutine. Three seconds later that coroutine
 * detaches the effect, explodes it at the owner's position, hits the collected pawns directly,
 * shakes the camera and sends an event. Cancelling stops that coroutine by name and starts the
 * cooldown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ixvovik;

public class BaluSkill_Stomp : HSkillRoutine
{
    private Vector3 _targetPosition;
    private GameObject _rangeDrawer;
    private GameObject _hitball;

    protected override void OnCancel()
    {
        base.OnCancel();
        // Stopping by string only affects coroutines started with the same string, which is how
        // DoCast starts StompFlood, so a cancel during the wait prevents all damage.
        StopCoroutine("StompFlood");
        _lastCastTime = Time.time;
        _inCD = true;
    }

    protected override void PrepareCast()
    {
        base.PrepareCast();

        if ((_owner as Ixvovik.AIBehaviorAgent).BSndEffect != null)
        {
            (_owner as Ixvovik.AIBehaviorAgent).BSndEffect.PlayAttack(1);
        }

        // The attack sound above has already played by the time a non-client owner still in
        // cooldown is sent back to NONE here.
        if (_inCD && !_owner.IsClientPlayer )
        {
            SetNextState(HSkillRoutine.State.NONE);
            return;
        }

        // The effect is loaded and instantiated once, then reused by later casts.
        if (null == _hitball)
        {
            GameObject pf = Resources.Load("Item/StompEffect") as GameObject;
            _hitball = GameObject.Instantiate(pf) as GameObject;
            _hitball.transform.parent = _owner.AcOwner._hand;
            _hitball.transform.localPosition = new Vector3(0, 0, 0);
        }

        _owner.AniAgent.CrossFade("Base.Stomp.Prepare", 0.1f);

    }

    protected override void OnFinish()
    {
        base.OnFinish();      

        if (_owner._weaponManager.MasterWeapon != null)
        {
            _owner._weaponManager.MasterWeapon.ResetReloadTime();
            _owner._weaponManager.ShowMasterWeapon();
        }
    }

    protected override void DoCast()
    {
        base.DoCast();

        PVEUIManager.Instance.indicator.warningIndicator.ShowOtherWarning();

        _owner.AniAgent.CrossFade("Base.Stomp.Default", 0.1f);

        StartCoroutine("StompFlood");
        
    }

    IEnumerator StompFlood()
    {
        // This delay is the gap between the warning shown in DoCast and the damage.
        yield return new WaitForSeconds(3.0f);

        // Entries come from three sources without de-duplication, and each entry gets its own
        // OnHit call.
        List<Pawn> allPawns = new List<Pawn>();
        if (ActorManager.Instance.LocalPlayer._aiAgent.IsStand())
        {
            allPawns.Add(ActorManager.Instance.LocalPlayer);
        }

        foreach (LansquenetAgent la in (ActorManager.Instance.LocalPlayer.AIAgent as AIPlayerBase)._lansquenetMng.lansquenetList)
        {
            allPawns.Add(la.AcOwner);
        }

        foreach (Pawn bot in Pawn.AlivedPawns)
        {
            allPawns.Add(bot);
        }

        // Detaching keeps the explosion at its world position instead of following the hand.
        _hitball.transform.SetParent(null);
        Rigidbody rigidbody = _hitball.GetComponent<Rigidbody>();
        AirEnergy gc = _hitball.GetComponent<AirEnergy>();
        gc.Init(_id);
        gc._damage = _damage;
        gc._damageRadius = _damageRange;
        gc._acOwner = _owner.AcOwner;

        _targetPosition = _owner.cachedTr.position;
        gc.ExplodeSelf(_targetPosition);
        // Every collected pawn takes the full _damage at its spine, whatever its distance;
        // _damageRange is only passed to the effect. hitDir points from the pawn toward the owner.
        foreach (Pawn bot in allPawns)
        {
            Vector3 hitPoint = (bot as ActionController)._spine.position;
            Vector3 hitDir = _owner.cachedTr.position - bot.cachedTr.position;

            bot.AIAgent.OnHit(_owner.AcOwner, _damage, hitPoint, hitDir, Ixvovik.BodyType.Chest, null, false
                , StrikeType.None, 0.0f, false);
        }

        PVECameraController.Instance.ShakeCamera(90f, 1f, 9, 0.25f);

        EventDispatcher.SendEvent("BaluSkill_Stomp_Event");
    }

    #region PrepareCast

    bool IsDrawLine()
    {
        return false;
    }

    void DrawLine(Vector3 from, Vector3 to, Vector3 velocity)
    {
        ParabolaDrawer.DrawLine(from, to, velocity);

    }

    bool IsDrawRange()
    {
        return false;
    }

    void DrawRanger()
    {
        // Owners controlled by a player get the plain ranger prefab, and all others get the enemy
        // variant.
        if (_owner.IsLocalPlayer || _owner.IsOfflinePlayer || _owner.IsClientPlayer)
        {
            _rangeDrawer = Instantiate(Resources.Load("Prefabs/ranger")) as GameObject;
        }
        else
        {
            _rangeDrawer = Instantiate(Resources.Load("Prefabs/ranger_enemy")) as GameObject;
        }
        // The projector size matches the radius given to AirEnergy, so the drawn area shows the
        // explosion radius.
        _rangeDrawer.GetComponent<Projector>().orthographicSize = _damageRange;
        _rangeDrawer.transform.position += _targetPosition;
    }

    #endregion
}
