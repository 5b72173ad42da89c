/*
 * Implements a grenade skill. PrepareCast spawns a grenade, poison or GvE grenade in a hand, or in
 * the head for an AIBoss_ZombieEye owner. DoCast chooses the landing point and starts the throw
 * animation, and ThrowGrenade gives damage data to the GrenadeController, frees the Rigidbody with
 * a velocity from CalcVelocity, and fires it. Targeting depends on the owner: the local player
 * aims through the screen centre, offline and client players use DestPosition, and AI aims at the
 * local player or their bunker. _grenade lives from PrepareCast until firing, so OnCancel destroys
 * only a grenade that has not been thrown.
 */
using DG.Tweening;
using UnityEngine;
using Ixvovik;

public class FireInTheHole : HSkillRoutine
{
    /// <summary>
    /// Chooses the prefab. For Poison it also turns off line and range drawing and makes
    /// ThrowGrenade treat the controller as a PoisonController.
    /// </summary>
    public GrenadeType grenadeType;

    /// <summary>
    /// With a 0.02 s physics step this is 70 steps, a flight of about 1.4 s.
    /// </summary>
    public float lob = 1.4f;

    private GameObject _rangeDrawer;

	private GameObject _grenade;
	private Vector3 _targetPosition;

    public override SkillType SType
    {
        get
        {
            return SkillType.Grenade;
        }
    }

    public override void InitWithData(AIAgent owner, SkillBase skillBase, float skillPower, int sType)
    {
        base.InitWithData(owner, skillBase, skillPower, sType);

        // Only the local player's duration is fixed at 0.9 s; other owners keep the value set by
        // the base class.
        if (_owner.IsLocalPlayer)
        {
            _duration = 0.9f;
        }
    }

    protected override void OnPrepare()
    {
        base.OnPrepare();
    }

    protected override void OnCancel()
    {
        base.OnCancel();
        // The cancel starts the cooldown, so the next PrepareCast exits early for non-client
        // owners.
        _lastCastTime = Time.time;
        _inCD = true;

        //如果没造，则销毁
        if (_grenade != null)
        {
            _grenade.SetActive(false);
            Destroy(_grenade);
            _grenade = null;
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

        // The tutorial event is sent before the cooldown check, so it fires even when the cast is
        // aborted.
        EventDispatcher.SendEvent(TutorialEventType.Player_Get_Hurt.ToString());

        if (_inCD && !_owner.IsClientPlayer)
        {
            //如果在CD期间直接跳出
            SetNextState(State.NONE);
            return;
        }
        //预备阶段
        Transform hand = null;
		// Player-group owners hold the grenade in _hand and other owners in _leftHand, and the
		// ZombieEye boss below overrides both with _head.
		if ( _owner._groupId == GROUP_ID.LocalPlayer || _owner._groupId == GROUP_ID.Player
			|| _owner._groupId == GROUP_ID.OfflinePlayer)
        {
            hand = _owner.AcOwner._hand;
        }
        else
        {
            hand = _owner.AcOwner._leftHand;
        }

        if (_owner is AIBoss_ZombieEye)
        {
            hand = _owner.AcOwner._head;
        }

        // A grenade is created only when none is held, so a recovery call from ThrowGrenade reuses
        // one that still exists.
        if (null == _grenade)
        {
            _grenade = GetGrenadePrefabByType(grenadeType);

            _grenade.transform.SetParent(hand);
            _grenade.transform.localPosition = Vector3.zero;
        }

        // The local player gets the item crosshair, a use bar lasting _prepareDuration, a hidden
        // weapon, a crouch and the prepare animation; the target is chosen later in DoCast.
        if (_owner.IsLocalPlayer)
        {
            PVEUIManager.Instance.crosshairMng.ShowUseItemCrosshair(CrosshairType.Default);
            (_owner as AIPlayerBase).ShowUseLmit(_prepareDuration);
            _owner._weaponManager.HideMasterWeapon();
            _owner.Crouch();
            _owner.OnPrepareSkill(SkillType.Grenade);
            _owner.AniAgent.CrossFade("Base.Grenade.Prepare", 0.1f);
        }
        else
        {
            if (_owner.IsClientPlayer || _owner.IsOfflinePlayer)
            {
                _owner._weaponManager.HideMasterWeapon();
                _owner.Crouch();
                _owner.AniAgent.CrossFade("Base.Grenade.Prepare", 0.1f);
            }
            else
            {
                //npc的targetEnemy为空
                Bunker bk = (ActorManager.Instance.LocalPlayer._aiAgent as AIPlayer).CurrentBunker;// ai不会去checkbunker
                // AI owners aim at the local player's bunker when there is one, otherwise at the
                // player's position.
                if (bk == null)
                {
                    _targetPosition = ActorManager.Instance.LocalPlayer.transform.position;
                }
                else
                {
                    _targetPosition = bk.gameObject.transform.position;
                }
            }

            // The local player is marked as locked by this grenade in PvP only when the thrower is
            // on the other side, in team PvE only when the local player is the skill target, and
            // otherwise always.
            if (GlobalMiscData.Instance.isPVPGame())
            {
                if (_owner.Side != PvpManager._selfSide)
                {
                    (ActorManager.Instance.LocalPlayer.AIAgent as AIPlayerBase).LockedByGrenade(_grenade);
                }
            }
            else if (GlobalMiscData.Instance.isTeamPVEGame())
            {
                if (_skillTarget == ActorManager.Instance.LocalPlayer.gameObject)
                {
                    (ActorManager.Instance.LocalPlayer.AIAgent as AIPlayerBase).LockedByGrenade(_grenade);
                }
            }
            else
            {
                (ActorManager.Instance.LocalPlayer.AIAgent as AIPlayerBase).LockedByGrenade(_grenade);
            }
        }
    }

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

    protected override void DoCast()
    {
        base.DoCast();
        if (_owner.IsLocalPlayer || _owner.IsOfflinePlayer)
        {
            RaycastHit hit;
            // Screen centre, which is where the crosshair sits.
            Vector3 center = new Vector3(Screen.width / 2, Screen.height / 2, 0);
            if (_owner.IsLocalPlayer)
            {
                _owner._sndEffect.PlayLaunchGrenade();

                bool isSkillRange = false;
                // If GetSkillPoint reports a point within skill range, the grenade lands on the
                // raycast hit.
                _targetPosition = GetSkillPoint(out hit,out isSkillRange);
                if (isSkillRange)
                {
                    _targetPosition = hit.point;
                }
                else
                {
                    // With z 0, ScreenToWorldPoint returns the camera's own position, so the
                    // fallback target is 50 units along the crosshair ray.
                    Vector3 hitposition = PVECameraController.Instance.Core.ScreenToWorldPoint(center);
                    Ray ray = PVECameraController.Instance.Core.ScreenPointToRay(center);
                    _targetPosition = hitposition + ray.direction.normalized * 50;
                }
            }
            else
            {
                _targetPosition = DestPosition;
            }
            
            _owner.AniAgent.CrossFade("Base.Grenade.Throw", 0.1f);
            // The release happens 0.3 s after the throw animation starts.
            Invoke("ThrowGrenade", 0.3f);
        }
        else if (_owner.IsClientPlayer)
        {
            //明文设定为投给主角
            _targetPosition = DestPosition;
            // A client player throws immediately, without the 0.3 s delay used for the other
            // owners.
            _owner.AniAgent.CrossFade("Base.Grenade.Throw", 0.1f);
            //持续间比较短，暂时不做Invoke
            ThrowGrenade();
        }
        else
        {
            ((AIBehaviorAgent)_owner).AniAgent.animator.Play("Base.Grenade_Throw");
            // AI owners start the animation through Animator.Play rather than a crossfade.
            Invoke("ThrowGrenade", 0.3f);
        }
    }

    private void ThrowGrenade()
    {
    	// The warning shows only when there is a skill target and either it is the local player or
    	// the landing point lies within damage range of the player.
    	if( null != _skillTarget &&
    		( _skillTarget == ActorManager.Instance.LocalPlayer.gameObject 
			|| (_targetPosition - ActorManager.Instance.LocalPlayer.transform.position).magnitude < this._damageRange) )
		{
			PVEUIManager.Instance.indicator.warningIndicator.ShowGrenadeWarning();
		}

        // PrepareCast rebuilds a lost grenade. If it returns without one, for example when
        // cooldown makes it exit early, the throw is abandoned.
        if (_grenade == null)
        {
            //报错则重新生成
            PrepareCast();
            if (_grenade == null)
            {
                return;
            }
        }
        GrenadeController grenadeCtrl = _grenade.GetComponent<GrenadeController>();

        grenadeCtrl.Init(_id);
        grenadeCtrl._damage = _damage;
        // Poison also takes its linger time and tick interval from the skill base data.
        if (grenadeType == GrenadeType.Poison)
        {
            ((PoisonController)grenadeCtrl).poisonStayTime = _skillBaseData.fStayTime;
            ((PoisonController)grenadeCtrl).poisonTick = _skillBaseData.fTick;
        }
        grenadeCtrl._damageRadius = _damageRange;


        // Detaching from the hand lets physics move the grenade in world space.
        _grenade.transform.SetParent(null);

        //目标点到达位置

        _targetPosition = _skillTarget == null ? _targetPosition : _skillTarget.transform.position;

        Vector3 vel = CalcVelocity(_grenade.transform.position, _targetPosition);

        Rigidbody rigidbody = _grenade.GetComponent<Rigidbody>();

        rigidbody.isKinematic = false;
        // Turning gravity on is required because CalcVelocity assumes gravity acts for the whole
        // flight.
        rigidbody.useGravity = true;
        rigidbody.velocity = vel;

        
        if (IsDrawLine())
        {
            DrawLine(_grenade.transform.position, _targetPosition, rigidbody.velocity);
        }

        if (IsDrawRange())
        {
            DrawRanger();
        }
        // Player-controlled owners explode with no delay; AI owners keep the prefab's delay.
        if (_owner.IsLocalPlayer)
        {
            grenadeCtrl.explodeDelayTime = 0;
        }
        else if (_owner.IsClientPlayer || _owner.IsOfflinePlayer)
        {
            //俩客户端由多个玩家操控，所以为了收到延迟包时可以对其走到正确的爆炸本地
            grenadeCtrl.explodeDelayTime = 0;
        }
        grenadeCtrl._rangDrawer = _rangeDrawer;
        grenadeCtrl._acOwner = _owner.AcOwner;

        grenadeCtrl.Fire(_targetPosition);
        // Clearing the field keeps OnCancel from destroying the grenade in flight and makes the
        // next PrepareCast spawn a new one.
        _grenade = null;
    }

    /// <summary>
    /// Uses the same stepwise solution as the car throw, without a scale factor: the start speed
    /// that covers posTo minus posFrom in realTime fixed steps once each step's added g·dt is
    /// summed.
    /// </summary>
    private Vector3 CalcVelocity(Vector3 posFrom, Vector3 posTo)
    {
        //设定的发射角参数。对参数进行取整
        float dt = Time.fixedDeltaTime;
        float count = Mathf.Ceil((1f / dt));

        //实际的运行时间（整数个物理系统间隔）
        float realTime = lob * count;
        /*
         * 这里这样写可能不太好理解。根据高中物理，把不计空气阻力的抛物运动，分解成初速度方向的匀速直线运动和重力方向的自由落体运动。
         * & 初速度方向运动和重力方向的运动应该共享同一个时间（realTime）
         * realTime * (posTo - posFrom) / realTime + realTime * realTime / 2 * gilt = 0 
         * --> 初速度方向的位移量 + 下落方向的位移量 = 0(因为是要达到目的地，所以总位移应该是0)
         */

        Vector3 gilt = dt * dt * Physics.gravity;
        // Worked example: dt 0.02 and lob 1.4 give T 70, and (4900 + 70) / 2 × -0.003924 = -9.751.
        // For a target 20 units ahead on z at equal height, the negated vt is (0, 9.751, 20), and
        // dividing by 70 and by 0.02 gives a velocity of (0, 6.97, 14.29).
        Vector3 vt = (posFrom - posTo) + (realTime * realTime + realTime) * gilt / 2f;
        vt *= -1;
        Vector3 velocity = vt / realTime / dt;
       // 根据Lob计算出力度后，它的单位已经自动跟unity的系统统一了。在这里可以一样的当做speed使用。

        return velocity;
    }

    /// <summary>
    /// Poison never draws the arc; every other type draws it only for local or offline player
    /// owners.
    /// </summary>
    private bool IsDrawLine()
    {
        if (grenadeType == GrenadeType.Poison)
        {
            return false;
        }
        if (_owner.IsLocalPlayer || _owner.IsOfflinePlayer)
        {
            return true;
        }
        return false;
    }


    private void DrawLine(Vector3 from, Vector3 to, Vector3 velocity)
    {
        ParabolaDrawer.DrawLine(from, to, velocity);
    }

    /// <summary>
    /// The range marker is drawn for every grenade type except Poison.
    /// </summary>
    private bool IsDrawRange()
    {
        if (grenadeType == GrenadeType.Poison)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Player-side owners use the friendly ranger prefab and everyone else uses the enemy one. The
    /// projector size is set to the damage radius, and the target point is added to the prefab's
    /// own offset.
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
    /// Any type not listed here returns null, which makes ThrowGrenade abandon the throw.
    /// </summary>
    private GameObject GetGrenadePrefabByType(GrenadeType type)
    {
        GameObject go = null;
        switch (type)
        {
            case GrenadeType.Grenade:
                go = Instantiate(Resources.Load("Item/shoulei")) as GameObject;
                break;
            case GrenadeType.Poison:
                go = Instantiate(Resources.Load("Item/Poison")) as GameObject;
                break;
            case GrenadeType.GveGrenade:
                go = Instantiate(Resources.Load("Item/GvEGrenade")) as GameObject;
                break;
        }

        return go;
    }
}
