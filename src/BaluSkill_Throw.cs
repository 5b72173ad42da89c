/*
 * Runs a boss throw skill that conjures a car or zombie prop in the owner's hand and lobs it as a
 * physics projectile at the local player, or at the bunker they stand behind. PrepareCast spawns
 * the prop hidden and reveals it 0.6 s later through ApearCopCar1. DoCast schedules ThrowCar 0.6 s
 * later, which frees the prop's Rigidbody with a velocity from CalcVelocity and hands the damage
 * data to its CarController. When _multiAttack is 1, ThrowCar chains PrepareCast2, ApearCopCar2
 * and ThrowCar2 for a second prop. Every timed step goes through Unity's Invoke by method name, so
 * OnCancel cancels each of them by name and destroys any prop still held.
 */
using DG.Tweening;
using UnityEngine;
using Ixvovik;


public class BaluSkill_Throw : HSkillRoutine
{
    /// <summary>
    /// Picks the prefab in GetThrowPrefabByType: Car and Zombie each produce an object, and any
    /// other value produces null.
    /// </summary>
    public ThrowType trowType;

    /// <summary>
    /// Approximate flight time in seconds: CalcVelocity multiplies it by the fixed physics steps
    /// per second, so 0.5 at a 0.02 s step is a 25-step flight.
    /// </summary>
    public float lob = 0.5f;
    /// <summary>
    /// Scales only the from-to offset in CalcVelocity, so a value other than 1 lands the prop short
    /// of or past the target; 2 lands it at twice the distance.
    /// </summary>
    public float throwScale = 1f;

    private GameObject _rangeDrawer;

    /// <summary>
    /// First prop, held in the hand from PrepareCast until ThrowCar fires it and sets the field
    /// back to null.
    /// </summary>
    private GameObject _grenade1;

    /// <summary>
    /// Second prop for the chained throw, with the same lifecycle through PrepareCast2 and
    /// ThrowCar2.
    /// </summary>
    private GameObject _grenade2;

    /// <summary>
    /// Set in InitWithData for Stand boss mode and consumed by the first Car spawn, so only that
    /// prop uses the bunker variant.
    /// </summary>
    private bool hasBunker = false;
    private bool _attacked = false; //击中敌人（-》不再后仰）
    /// <summary>
    /// Shared by both throws: PrepareCast and PrepareCast2 set it from the bunker or the player,
    /// and the throw methods replace it with _skillTarget's position when there is one.
    /// </summary>
    private Vector3 _targetPosition; // 目标点

    public override SkillType SType
    {
        get
        {
            return SkillType.BaluThrow;
        }
    }

    /// <summary>
    /// For the local player the duration is fixed at 0.9 s. It gains one second whenever
    /// _multiAttack is nonzero, but ThrowCar chains a second throw only when _multiAttack equals 1.
    /// </summary>
    public override void InitWithData(AIAgent owner, SkillBase skillBase, float skillPower, int sType)
    {
        base.InitWithData(owner, skillBase, skillPower, sType);

        if (_owner.IsLocalPlayer)
        {
            _duration = 0.9f;
        }

        if (_multiAttack != 0)
        {
            _duration += 1;
        }

        if (TaskLevel.Instance.bossMode == BossMode.Stand)
        {
            hasBunker = true;
        }
    }

    protected override void OnCancel()
    {
        base.OnCancel();
        // A cancel counts as a cast for cooldown purposes: the timestamp and _inCD make the next
        // PrepareCast exit early for non-client owners.
        _lastCastTime = Time.time;
        _inCD = true;

        // Pending Invokes must be stopped here; otherwise ApearCopCar or ThrowCar would run later
        // against props that the block below destroys and nulls.
        CancelInvoke("ApearCopCar1");
        CancelInvoke("ThrowCar");
        CancelInvoke("PrepareCast2");
        CancelInvoke("ApearCopCar2");
        CancelInvoke("ThrowCar2");

        //如果没造，则销毁
        if (_grenade1 != null)
        {
            _grenade1.SetActive(false);
            Destroy(_grenade1);
            _grenade1 = null;
        }
        if (_grenade2 != null)
        {
            _grenade2.SetActive(false);
            Destroy(_grenade2);
            _grenade2 = null;
        }
        //由于_synStat导致的取消, playercontroller手动恢复数据
        if (_owner.IsLocalPlayer)
        {
            PVEUIManager.Instance.ShowCoolDown(_id, _cdTime);
            AIPlayerBase aiPlayer = _owner as AIPlayerBase;
            aiPlayer._weaponManager.MasterWeapon.ResetReloadTime();
            aiPlayer._weaponManager.ShowMasterWeapon();


            PVEUIManager.Instance.crosshairMng.ChangeWeaponCrosshair(aiPlayer._weaponManager.MasterWeapon, true);
        }
        else if (_owner.IsClientPlayer || _owner.IsOfflinePlayer)
        {
            AIAgent enemy = _owner as AIAgent;
            enemy._weaponManager.MasterWeapon.ResetReloadTime();
            enemy._weaponManager.ShowMasterWeapon();
        }
    }

    protected override void PrepareCast()
    {
        base.PrepareCast();
        //播放吼叫声
        if ((((AIBehaviorAgent)_owner).BSndEffect != null))
        {
            ((AIBehaviorAgent)_owner).BSndEffect.PlayAttack(0);
        }


        // Client players pass even during cooldown, so their remote copy still plays the throw.
        if (_inCD && !_owner.IsClientPlayer)
        {
            //如果在CD期间直接跳出
            SetNextState(State.NONE);
            return;
        }
        //预备阶段，判断抛的对象是哪个手中
        Transform hand = null;
        if (_owner._groupId == GROUP_ID.LocalPlayer || _owner._groupId == GROUP_ID.Player || _owner._groupId == GROUP_ID.OfflinePlayer)
        {
            hand = _owner.AcOwner._hand;
        }
        else
        {
            hand = _owner.AcOwner._hand;
        }
        // A prop is created only when none is held, so the recovery call from ThrowCar reuses an
        // existing one. Its renderers are switched off so it sits in the hand unseen until
        // ApearCopCar1 runs 0.6 s later.
        if (null == _grenade1)
        {
            _grenade1 = GetThrowPrefabByType(trowType);
            _grenade1.transform.SetParent(hand);
            _grenade1.transform.localPosition = Vector3.zero;
            _grenade1.transform.localRotation = Quaternion.identity;
            MeshRenderer[] renderers = _grenade1.GetComponentsInChildren<MeshRenderer>();
            foreach (MeshRenderer renderer in renderers)
            {
                renderer.enabled = false;
            }
            Invoke("ApearCopCar1", 0.6f);
        }

        _owner.AniAgent.CrossFade("Base.Attack.Default", 0.1f);

        // The AI aims at the local player's current bunker if there is one, otherwise at the
        // player's own position. This assumes the local player's agent is an AIPlayer.
        Bunker bk = (ActorManager.Instance.LocalPlayer._aiAgent as AIPlayer).CurrentBunker;
        if (bk == null)
        {
            _targetPosition = ActorManager.Instance.LocalPlayer.transform.position;
        }
        else
        {
            _targetPosition = bk.gameObject.transform.position;
        }


        (ActorManager.Instance.LocalPlayer.AIAgent as AIPlayerBase).LockedByGrenade(_grenade1);
    }

    /// <summary>
    /// Second-throw counterpart of PrepareCast, invoked 0.6 s after ThrowCar. It skips the cooldown
    /// check and always schedules the reveal. Timeline from ThrowCar at t: PrepareCast2 at t+0.6,
    /// reveal at t+1.2, ThrowCar2 at t+2.3.
    /// </summary>
    protected void PrepareCast2()
    {
        Transform hand = null;
        hand = _owner.AcOwner._hand;
        if (null == _grenade2)
        {
            _grenade2 = GetThrowPrefabByType(trowType);
            _grenade2.transform.SetParent(hand);
            _grenade2.transform.localPosition = Vector3.zero;
            _grenade2.transform.localRotation = Quaternion.identity;
            MeshRenderer[] renderers = _grenade2.GetComponentsInChildren<MeshRenderer>();
            foreach (MeshRenderer renderer in renderers)
            {
                renderer.enabled = false;
            }
        }
        Invoke("ApearCopCar2", 0.6f);
        _owner.AniAgent.CrossFade("Base.Attack.Default", 0.1f);

        Bunker bk = (ActorManager.Instance.LocalPlayer._aiAgent as AIPlayer).CurrentBunker;
        if (bk == null)
        {
            _targetPosition = ActorManager.Instance.LocalPlayer.transform.position;
        }
        else
        {
            _targetPosition = bk.gameObject.transform.position;
        }


        (ActorManager.Instance.LocalPlayer.AIAgent as AIPlayerBase).LockedByGrenade(_grenade2);
    }

    /// <summary>
    /// Restores the master weapon whenever one exists; the crosshair is switched back only for the
    /// local player.
    /// </summary>
    protected override void OnFinish()
    {
        base.OnFinish();
        if (_owner._weaponManager.MasterWeapon != null)
        {
            _owner._weaponManager.MasterWeapon.ResetReloadTime();
            _owner._weaponManager.ShowMasterWeapon();
        }

        if (_owner.IsLocalPlayer)
        {
            PVEUIManager.Instance.crosshairMng.ChangeWeaponCrosshair(_owner._weaponManager.MasterWeapon, true);
        }
    }

    /// <summary>
    /// The boom warning appears at once, 0.6 s before ThrowCar releases the prop.
    /// </summary>
    protected override void DoCast()
    {
        base.DoCast();

        PVEUIManager.Instance.indicator.warningIndicator.ShowBoomWarning();
        //设置标志位，是否到后仰
        _attacked = false;

        Invoke("ThrowCar", 0.6f);
    }

    private void ApearCopCar1()
    {
        MeshRenderer[] renderers = _grenade1.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer renderer in renderers)
        {
            renderer.enabled = true;
        }
    }

    private void ApearCopCar2()
    {
        MeshRenderer[] renderers = _grenade2.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer renderer in renderers)
        {
            renderer.enabled = true;
        }
    }

    /// <summary>
    /// If the prop is gone, PrepareCast rebuilds it. The rebuilt prop is hidden again and only
    /// becomes visible after the 0.6 s reveal, so it can fly unseen until then.
    /// </summary>
    private void ThrowCar()
    {
        if (_grenade1 == null)
        {
            //报错则重新生成
            PrepareCast();
        }


        CarController copCar = _grenade1.GetComponent<CarController>();
        if (copCar)
        {
            // Skill damage and radius are copied onto the CarController before Fire, so the
            // explosion uses this cast's values.
            copCar.Init(_id);
            copCar._damage = _damage;
            copCar._damageRadius = _damageRange;
        }


        // Detaching from the hand lets physics move the prop in world space.
        _grenade1.transform.SetParent(null);

        // A live _skillTarget's current position wins over the point stored during preparation.
        _targetPosition = _skillTarget == null ? _targetPosition : _skillTarget.transform.position;

        Vector3 vel = CalcVelocity(_grenade1.transform.position, _targetPosition);

        Rigidbody rigidbody = _grenade1.GetComponent<Rigidbody>();
        // Turning gravity on is required because CalcVelocity assumes gravity acts for the whole
        // flight.
        rigidbody.isKinematic = false;
        rigidbody.useGravity = true;
        rigidbody.velocity = vel;

        if (IsDrawLine())
        {
            DrawLine(_grenade1.transform.position, _targetPosition, rigidbody.velocity);
        }

        if (IsDrawRange())
        {
            DrawRanger();
        }
        // Player-controlled owners explode with no delay; AI owners keep whatever delay the prefab
        // carries.
        if (_owner.IsLocalPlayer)
        {
            copCar.explodeDelayTime = 0;
        }
        else if (_owner.IsClientPlayer || _owner.IsOfflinePlayer)
        {
            copCar.explodeDelayTime = 0;
        }
        copCar._rangDrawer = _rangeDrawer;
        copCar._acOwner = _owner.AcOwner;

        copCar.Fire(_targetPosition);
        // Clearing the field means a later OnCancel cannot destroy the prop in flight, and the
        // next PrepareCast spawns a new one.
        _grenade1 = null;

        // The second throw is chained only when _multiAttack is exactly 1.
        if (_multiAttack == 1)
        {
            Invoke("PrepareCast2", 0.6f);
            Invoke("ThrowCar2", 2.3f);
        }
    }

    /// <summary>
    /// Releases _grenade2 the same way ThrowCar releases the first prop, but it has no rebuild path
    /// and chains nothing further.
    /// </summary>
    private void ThrowCar2()
    {
        CarController copCar = _grenade2.GetComponent<CarController>();
        if (copCar)
        {
            copCar.Init(_id);
            copCar._damage = _damage;
            copCar._damageRadius = _damageRange;
        }


        _grenade2.transform.SetParent(null);

        _targetPosition = _skillTarget == null ? _targetPosition : _skillTarget.transform.position;

        Vector3 vel = CalcVelocity(_grenade2.transform.position, _targetPosition);

        Rigidbody rigidbody = _grenade2.GetComponent<Rigidbody>();
        rigidbody.isKinematic = false;
        rigidbody.useGravity = true;
        rigidbody.velocity = vel;

        if (IsDrawLine())
        {
            DrawLine(_grenade2.transform.position, _targetPosition, rigidbody.velocity);
        }

        if (IsDrawRange())
        {
            DrawRanger();
        }
        if (_owner.IsLocalPlayer)
        {
            copCar.explodeDelayTime = 0;
        }
        else if (_owner.IsClientPlayer || _owner.IsOfflinePlayer)
        {
            copCar.explodeDelayTime = 0;
        }
        copCar._rangDrawer = _rangeDrawer;
        copCar._acOwner = _owner.AcOwner;

        copCar.Fire(_targetPosition);
        _grenade2 = null;
    }


    /// <summary>
    /// Solves for the launch velocity that reaches posTo after realTime fixed steps, with gravity
    /// adding g·dt to velocity each step before moving. The offset after T steps is v·dt·T +
    /// g·dt²·T(T+1)/2, and the code solves that for v.
    /// </summary>
    private Vector3 CalcVelocity(Vector3 posFrom, Vector3 posTo)
    {
        //设定的发射角参数。对参数进行取整
        float dt = Time.fixedDeltaTime;
        float count = Mathf.Ceil(1f / dt);

        //实际的运行时间（整数个物理系统间隔）
        float realTime = lob * count;

        Vector3 gilt = dt * dt * Physics.gravity;
        // Worked example: dt 0.02 gives count 50, lob 0.5 gives T 25, and gravity (0,-9.81,0)
        // gives gilt.y = -0.003924. For a target 10 units ahead on x at equal height, vt = (-10,
        // -1.2753, 0), which is negated and divided by 25 and by 0.02 to give a velocity of (20,
        // 2.55, 0).
        Vector3 vt = throwScale * (posFrom - posTo) + (realTime * realTime + realTime) * gilt / 2f;
        vt *= -1;
        Vector3 velocity = vt / realTime / dt;
        // 根据Lob计算出力度后，它的单位已经自动跟unity的系统统一了。在这里可以一样的当做speed使用。

        return velocity;
    }

    private bool IsDrawLine()
    {
        return false;
    }


    private void DrawLine(Vector3 from, Vector3 to, Vector3 velocity)
    {
        ParabolaDrawer.DrawLine(from, to, velocity);
    }

    private bool IsDrawRange()
    {
        return false;
    }


    /// <summary>
    /// Player-side owners use the friendly ranger prefab and everyone else uses the enemy one. The
    /// projector's orthographicSize is set to the damage radius, and the target point is added to
    /// the prefab's own offset.
    /// </summary>
    private void DrawRanger()
    {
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

    /// <summary>
    /// Only the first Car spawn after InitWithData sets hasBunker uses CopCarBunker, because the
    /// flag is cleared here.
    /// </summary>
    private GameObject GetThrowPrefabByType(ThrowType type)
    {
        GameObject go = null;
        switch (type)
        {
            case ThrowType.Car:
                if (hasBunker)
                {
                    hasBunker = false;
                    go = Instantiate(Resources.Load("Item/CopCarBunker")) as GameObject;
                }
                else
                {
                    go = Instantiate(Resources.Load("Item/CopCar")) as GameObject;
                }
                break;
            case ThrowType.Zombie:
                go = Instantiate(Resources.Load("Item/CopZombie")) as GameObject;
                break;
            default:
                break;
        }

        return go;
    }

}
