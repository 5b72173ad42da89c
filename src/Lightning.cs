/*
 * Runs a held lightning-gun skill. Setup adds the element's gun to the owner's weapon manager, and
 * PrepareCast picks a destination for AI casters, shows the incoming-attack warning and equips the
 * gun. DoCast runs repeatedly while the skill is cast, so timers and the hit counter carry over
 * from call to call. It drains energy, fires the gun and turns sustained hits into damage ticks
 * through OnHit, which sends each hit to the pawn or bunker handler. Cancel clears the hit
 * counter, so the next cast starts again from its first, damage-free tick.
 */
using UnityEngine;
using Ixvovik;

/// <summary>
/// Skill routine for the lightning gun. The timers below are summed from Time.deltaTime across
/// DoCast calls.
/// </summary>
public class Lightning : HSkillRoutine
{
    private PVEWeaponManager _weaponManager;
    public override SkillType SType
    {
        get
        {
            return SkillType.Lightning;
        }
    }

    public ActorManager ActorManager
    {
        get
        {
            return _actorManager;
        }
    }
    /// <summary>
    /// Filled in Awake from the ActorManager singleton, so it is null until Awake has run.
    /// </summary>
    private ActorManager _actorManager;
    
    private void Awake()
    {
        _actorManager = ActorManager.Instance;
    }


    /// <summary>
    /// Seconds since the last energy deduction while casting; set back to 0 each time energy is
    /// taken.
    /// </summary>
    private float continueTime = 0;
    private float warningTime = 0;
    /// <summary>
    /// Seconds of hitting frames since the last damage tick. It grows only on frames where the gun
    /// hits and is not reset on a miss.
    /// </summary>
    private float balanceHitTime = 0;


    public override void InitWithData(AIAgent _owner, SkillBase skillBase, float skillPower,int sType)
    {
        base.InitWithData(_owner, skillBase, skillPower,sType);
        // Only player-type and lansquenet owners get a gun, and only they get _weaponManager set
        // here. Attribute 1, 2 or 3 picks the fire, ice or plain electric prefab, and any other
        // value adds no weapon.
        if (_owner is AIPlayerBase || _owner is LansquenetAgent)
        {
            skillWeaponType = getWeaponTypeBySkillTypeAndAttribute(SType, _skillAtrribute);
            _weaponManager = _owner._weaponManager;
            if (_skillAtrribute == 1)
            {
                _weaponManager.AddWeaponSkills("Item/FireElectricGun", skillWeaponType, _owner);
            }
            else if (_skillAtrribute == 2)
            {
                _weaponManager.AddWeaponSkills("Item/IceElectricGun", skillWeaponType, _owner);
            }
            else if (_skillAtrribute == 3)
            {
                _weaponManager.AddWeaponSkills("Item/ElectricGun", skillWeaponType, _owner);
            }
            if (_owner.IsLocalPlayer)
            {
                _duration = 0;
            }
        }
        
    }

    protected override void PrepareCast()
    {
        base.PrepareCast();
        // The weapon manager is read from the owner, so AIPlayerBase and lansquenet owners both work.
        _weaponManager = _owner._weaponManager;
        // LastItemType is set before the cooldown check, so it is updated even when the cast stops
        // there.
        _weaponManager.LastItemType = skillWeaponType;
        if (_inCD)
        {
            return;
        }

        // Remote and local players aim on their own, and lansquenets aim elsewhere, so only
        // offline players and the final AI branch choose DestPosition here.
        if (_owner.IsClientPlayer || _owner.IsLocalPlayer)
        {
            //远程玩家无需判断是否靠近
        }
        else if (_owner.IsOfflinePlayer)
        {
            Bunker bk = null;
            // An offline player aims at its target's bunker when it has one, otherwise at the
            // target itself. The warning shows only when the caster is not on the local side.
            if (_owner.Target.AIAgent != null)
            {
                bk = _owner._target.AIAgent.CurrentBunker;
            }
            if (bk == null)
            {
                DestPosition = _owner.Target.transform.position;
            }
            else
            {
                DestPosition = bk.gameObject.transform.position;
            }
            if (_owner.Side != PvpManager._selfSide)
            {
                PVEUIManager.Instance.indicator.warningIndicator.ShowRPGWarning();
            }
        }
        else if (_owner.IsLansquenet)
        {
        }
        else
        {
            // Any other caster aims at the local player's bunker, or at the player when not in
            // cover. The warning always shows outside PvP; in PvP it shows only for a caster on
            // the other side.
            Bunker bk = (Ixvovik.ActorManager.Instance.LocalPlayer._aiAgent as AIPlayer).CurrentBunker;
            if (bk == null)
            {
                DestPosition = Ixvovik.ActorManager.Instance.LocalPlayer.transform.position;
            }
            else
            {
                DestPosition = bk.gameObject.transform.position;
            }
            if (!GlobalMiscData.Instance.isPVPGame() ||
                GlobalMiscData.Instance.isPVPGame() && _owner.Side != PvpManager._selfSide)
            {
                PVEUIManager.Instance.indicator.warningIndicator.ShowRPGWarning();
            }
        }
        _weaponManager.UseWeaponSkill(skillWeaponType, _skillAtrribute);

        _owner.Stand(); //技能使用起身
        if (_owner.IsLocalPlayer)
        {
            _owner.OnPrepareSkill(SkillType.Lightning);
			_owner._sndEffect.PlayEquipRgp();
            PVEUIManager.Instance.crosshairMng.ShowUseItemCrosshair(CrosshairType.LightAim);
            PVECameraController.Instance.ChangeFOV(PVECameraController.Instance.StandFOV, false);
        }
    }

    protected override void DoCast()
    {
        // When energy runs out, the cast is cancelled and the launch sound stopped before anything
        // fires this frame.
        if (!checkEnergy(SType, _skillAtrribute))
        {
            Cancel();
            _owner._sndEffect.StopPlayLaunchElectric(_skillAtrribute);
            return;
        }
        if (_owner is AIPlayerBase)
        {
            AIPlayerBase pp = _owner as AIPlayerBase;
            // A moving player stops firing, and this frame adds nothing to the timers.
            if (pp.IsMoving())
            {
                pp.StopFire();
                return;
            }
        }

        continueTime += Time.deltaTime;
        base.DoCast();
        if (_owner.IsLocalPlayer)
        {
            // Energy drain starts only once count is above 1, that is after the second damage
            // tick. From then on, 300 sp is taken about every 0.08 s and also added to ConsumeSp.
            // sp is clamped at 0 and the HUD updated.
            if (continueTime >= 0.08f && count > 1)
            {

                _owner.AniAgent.CrossFade("Shoot.Rifle",0.1f);

                _owner.AcOwner.ConfigData.sp -= 300;
                _owner.AcOwner.ConfigData.ConsumeSp += 300;
                if (_owner.AcOwner.ConfigData.sp < 0)
                    _owner.AcOwner.ConfigData.sp = 0;
                PVEUIManager.Instance.OnPlayerSpChange(_owner.AcOwner.ConfigData.sp);
                continueTime = 0;
            }
            RaycastHit rst;
            bool isHit;
            _weaponManager.FireWeaponSkill(out rst, out isHit, skillWeaponType, _owner);

            if (isHit)
            {
                //为了模拟真实情况，做的均衡效果
                balanceHitTime += Time.deltaTime;
                // Hits are turned into damage every 0.15 s of hitting, not once per frame. With a
                // steady hit, the first tick at 0.15 s only sets count to 1 and deals nothing, and
                // the tick at 0.30 s sets count to 2 and calls OnHit.
                if (balanceHitTime >= 0.15f)
                {
                    bool isCrit = false;
                    //玩家才会判断暴击率
                    if (Random.value < _owner.AcOwner.ConfigData.criticalPercent)
                    {
                        isCrit = true;
                    }
                    count++;
                    if (count > 1)
                    {
                        // The hit direction is the unit vector from the owner to the hit point.
                        Vector3 direction = Vector3.Normalize(rst.point - _owner.cachedTr.position);
                        OnHit(rst, direction, isCrit, _damage);
                    }
                    balanceHitTime = 0f;
                }

            }
        }
        else if (_owner.IsClientPlayer)
        {
            //远程玩家技能释放成功与否以 表现强制为主
            Vector3 direction = (Vector3)this.DestPosition;
        }
        else if (_owner.IsOfflinePlayer)
        {
        }
        else if (_owner.IsLansquenet)
        {
            // Lansquenets use the same tick rules as the local player, but pay 500 sp per drain
            // step and get no HUD update.
            if (continueTime >= 0.08f && count > 1)
            {
                _owner.AcOwner.ConfigData.sp -= 500;
                _owner.AcOwner.ConfigData.ConsumeSp += 500;
                if (_owner.AcOwner.ConfigData.sp < 0)
                    _owner.AcOwner.ConfigData.sp = 0;
                continueTime = 0;
            }

            RaycastHit rst;
            Vector3 Direction;
            bool isHit;
            // The aim point from the weapon-port raycast becomes the firing direction.
            // FireWeaponSkill then overwrites rst and isHit, so its result decides the hit below.
            Direction = GetSkillPointToPosition(out rst, out isHit, DestPosition);
            _weaponManager.FireWeaponSkill(out rst, out isHit, skillWeaponType, _owner, Direction);

            if (isHit)
            {
                //为了数值考虑 修改此为均衡效果
                balanceHitTime += Time.deltaTime;
                if (balanceHitTime >= 0.15f)
                {
                    bool isCrit = false;
                    if (Random.value < _owner.AcOwner.ConfigData.criticalPercent)
                    {
                        isCrit = true;
                    }
                    count++;
                    if (count > 1)
                    {
                        OnHit(rst, rst.point, isCrit, _damage);
                    }
                    balanceHitTime = 0f;
                }
            }
        }
    }


    //得到技能的击中点和击中方向
    public virtual Vector3 GetSkillPointToPosition(out RaycastHit hit, out bool isHit, Vector3 target)
    {
        Vector3 destPosition;
        LayerMask layerMask = new LayerMask();
        if (PvpManager.IsPvPMode)
        {            
            // Outside PvP the ray cannot hit Player-layer colliders and can hit lansquenets
            // instead. Bunkers and layer 10 are hittable in both modes.
            layerMask = 1 << LayerDefine.Player | 1 << LayerDefine.IndividualBunker | 1 << 10;
        }
        else
        {
            layerMask = 1 << LayerDefine.IndividualBunker | 1 << 10 | 1 << LayerDefine.Lansquenet;
        }
        int index = _weaponManager.getCurrentWeaponSkillIndex();
        // The ray starts at the "port" child of the weapon object that is active now, so a gun
        // must be equipped before this is called.
        Vector3 startpos = _weaponManager._weaponSkillsMap[index].transform.FindChild("port").position;
        Vector3 dir = target-startpos;
        // Range is 100 units. A hit returns the contact point.
        if (Physics.Raycast(startpos, dir, out hit, 100, layerMask))
        {
            //代表射击点所射到的位置  
            isHit = true;
            destPosition = hit.point;
        }
        else
        {
            isHit = false;
            // On a miss this returns the aimed world position, the same kind of value as on a hit.
            destPosition = target;
        }
        return destPosition;
    }

    public override void Cancel()
    {
        base.Cancel();
        // count is cleared only here, so the next cast again needs two ticks before it deals
        // damage.
        count = 0;
    }

    protected override void OnFinish()
    {
        base.OnFinish();
        // Local and offline players get the master weapon's reload timer reset when the skill
        // ends.
        if (_owner.IsLocalPlayer)
        {
            _weaponManager.MasterWeapon.ResetReloadTime();
        }
        if (_owner.IsOfflinePlayer)
        {
            _weaponManager.MasterWeapon.ResetReloadTime();
        }
    }

    //获取绘制线编器 以及需要设置的射击起始点 并开始绘制
    private void Fire(Vector3 position)
    {
        DrawLightning controller;
        LineRenderer line;
        _weaponManager.getDrawLightning(skillWeaponType, out controller, out line);
        line.enabled = true;
        controller.enabled = true;
        controller.initPosition(position);
    }

    public virtual void OnHit(RaycastHit rst, Vector3 direction, bool isCrit, int damage)
    {
        bool IsReduce = false;

        LayerMask layerMask = rst.collider.gameObject.layer;
        bool isHit = false;
        // The hit is routed by the collider's layer. Bunker hits go to OnHitBunker; Player,
        // Lansquenet and Boss hits go to OnHitPawn. Hits on any other layer do nothing.
        if (layerMask == LayerDefine.IndividualBunker)
        {
            ObstacleChunk oc = rst.transform.GetComponent<ObstacleChunk>();
            OnHitBunker(rst, isCrit, damage);
            isHit = true;
        }
        else if (layerMask == LayerDefine.Player
            || layerMask == LayerDefine.Lansquenet
            || layerMask == LayerDefine.Boss
            )
        {
            OnHitPawn(rst, direction, isCrit, damage);
            IsReduce = true;
            isHit = true;
        }
    }

    public virtual void OnHitPawn(RaycastHit hit, Vector3 direction, bool isCrit, int damage)
    {
        HitTriggerAgent ht = hit.collider.gameObject.GetComponent<HitTriggerAgent>();
        Pawn p = null;
        // A hit-trigger collider gives its owner pawn, which takes damage only if it is an
        // ActionController. The trigger's hit effect plays either way.
        if (ht != null)
        {
            p = ht.GetOwnerPawn();
            if (p is ActionController)
            {
                float desDamage = 0;
                // Damage comes from the second weapon's hurt info for this distance, body part and
                // crit, times its WeaponManager value.
                desDamage = _weaponManager.SecondWeapon.GetHurtInfo(hit.distance, ht.bodyType, isCrit) * _weaponManager.SecondWeapon.WeaponManager;
                p.OnHit(_owner.AcOwner, desDamage, hit.point, direction, ht.bodyType, hit.collider.gameObject, isCrit);
            }
            ht.HitEffect();
        }
        else
        {
            // Without a hit trigger, a Pawn on the collider itself is damaged, using the chest
            // hurt value.
            p = hit.collider.gameObject.GetComponent<Pawn>();
            if (p != null)
            {
                float desDamage = 0;
                desDamage = _weaponManager.SecondWeapon.GetHurtInfo(hit.distance, BodyType.Chest, isCrit) * _weaponManager.SecondWeapon.WeaponManager;
                p.OnHit(_owner.AcOwner, desDamage, hit.point, direction, BodyType.Bunker, hit.collider.gameObject, isCrit);
            }
        }
    }

    public virtual void OnHitBunker(RaycastHit hit, bool isCrit, int damage)
    {
        HObject ho = hit.transform.GetComponent<HObject>();
        ObstacleChunk oc = ho as ObstacleChunk;
        // Only obstacle chunks take damage, and only outside PvP. The float damage is truncated to
        // an int.
        if (oc != null && !PvpManager.IsPvPMode)
        {
            float desDamage = 0;
            desDamage = _weaponManager.SecondWeapon.GetHurtInfo(hit.distance, BodyType.Chest, isCrit) * _weaponManager.SecondWeapon.WeaponManager;
            oc.TakeDamage(_owner.AcOwner, (int)desDamage, hit.point);
        }
    }
    public WeaponAttackInfo _attackInfo;
    /// <summary>
    /// Number of damage ticks in this cast. Ticks deal damage only once it is above 1.
    /// </summary>
    private int count = 0;
}
