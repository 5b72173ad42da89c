/*
 * Runs the rocket-launcher skill. Setup adds the element's bazooka to the owner's weapon manager.
 * PrepareCast chooses a destination for AI casters, shows the warning, equips the launcher and
 * sets up the local player's aim view. DoCast plays the shot animation and fires one rocket at a
 * point that depends on who casts: the local player aims by screen-centre raycast, the others use
 * DestPosition. Cancelling starts the cooldown and switches back to the main weapon.
 */
using UnityEngine;
using Ixvovik;

public class RPG : HSkillRoutine
{
    public override SkillType SType
    {
        get
        {
            return SkillType.RPG;
        }
    }

    private PVEWeaponManager _weaponManager;

    public float _dmgScaleFactor = 2.2f;
    public float _dmgScaleFactorCrit = 3.2f;

    //得到技能的击中点和击中方向
    Vector3 targetPosition;
    RaycastHit hit;
    bool isHit;

    GameObject rangeDrawer;

    public override void InitWithData(AIAgent _owner, SkillBase skillBase, float skillPower,int sType)
    {
        base.InitWithData(_owner, skillBase, skillPower,sType);
        // Only player-type and lansquenet owners get a launcher and a weapon manager. Attribute 1,
        // 2 or 3 picks the fire, ice or light bazooka, and any other value adds none.
        if (_owner is AIPlayerBase || _owner is LansquenetAgent)
        {
            skillWeaponType = getWeaponTypeBySkillTypeAndAttribute(SType,_skillAtrribute);
            _weaponManager = _owner._weaponManager;
            if(_skillAtrribute == 1)
            {
                _weaponManager.AddWeaponSkills("Item/Fire_Bazooka", skillWeaponType, _owner);
            }
            else if (_skillAtrribute == 2)
            {
                _weaponManager.AddWeaponSkills("Item/Ice_Bazooka", skillWeaponType, _owner);
            } else if (_skillAtrribute == 3)
            {
                _weaponManager.AddWeaponSkills("Item/Light_Bazooka", skillWeaponType, _owner);
            }
            if (_owner.IsLocalPlayer)
            {
                _duration = 2f;
            }
            // A range-marker object is created here, inactive.
            rangeDrawer = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/ranger")) as GameObject;
            rangeDrawer.SetActive(false);
        }
        
    }

    protected override void PrepareCast()
    {
        base.PrepareCast();
        if (_inCD)
        {
            return;
        }

        if (_owner.IsClientPlayer || _owner.IsLocalPlayer)
        {
            //远程玩家无需判断是否靠近
        }
        else if (_owner.IsOfflinePlayer)
        {
            // Same aim rule as the lightning skill: an offline player aims at its target's bunker
            // or the target, and the warning shows when the caster is not on the local side.
            Bunker bk = null;
            if(_owner.Target.AIAgent != null)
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
            // Other AI casters aim at the local player's bunker or position. The warning shows
            // outside PvP, or in PvP when the caster is on the other side.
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
        _owner.Stand();  //技能使用起身

        _weaponManager.UseWeaponSkill(skillWeaponType,_skillAtrribute);
        if (_owner.IsLocalPlayer)
        {
            _owner.OnPrepareSkill(SkillType.RPG);
            _owner._sndEffect.PlayEquipRgp();
            PVEUIManager.Instance.crosshairMng.ShowUseItemCrosshair(CrosshairType.RocketAim);
            PVECameraController.Instance.ChangeFOV(PVECameraController.Instance.StandFOV, false);
            (_owner as AIPlayerBase).ShowUseLmit(_prepareDuration);
        }
    }

    protected override void DoCast()
    {

        _owner.AniAgent.CrossFade("Base.RPG.Shoot", 0f);
        Vector3 triggerPointPosition = Ixvovik.ActorManager.Instance.LocalPlayer.gameObject.transform.position;

        base.DoCast();
        if (_owner.IsLocalPlayer)
        {
            _owner._sndEffect.PlayLaunchRgp();
            Vector3 position;
            RaycastHit rst;
            Vector3 ScreenCenter = new Vector3(Screen.width / 2, Screen.height / 2, 0);
            bool isHit;
            position = GetSkillPoint(out rst, out isHit);
            // On a raycast hit the rocket goes to the contact point. On a miss it goes to a point
            // 50 units along the screen-centre ray from the camera's world point at the screen
            // centre.
            if(isHit)
            {
                position = rst.point;
            }
            else
            {
                Vector3 Direction = PVECameraController.Instance.Core.ScreenToWorldPoint(ScreenCenter);
                Ray ray = PVECameraController.Instance.Core.ScreenPointToRay(ScreenCenter);
                position = Direction + ray.direction.normalized * 50;
            }
            Fire(position);

        }
        else if (_owner.IsClientPlayer)
        {
            // Remote players fire at the DestPosition they were given, whether or not anything is
            // there.
            Vector3 position = (Vector3)this.DestPosition;
            Fire(position);

        }
        else if (_owner.IsOfflinePlayer)
        {
            Fire(DestPosition);
        }
        else
        {
            Fire(DestPosition);
        }
    }

    protected override void OnCancel()
    {
        base.OnCancel();
        // Cancelling stamps the cast time and sets _inCD, which starts the same cooldown as a
        // finished cast. The launcher is hidden and the main weapon shown again.
        _lastCastTime = Time.time;
        _inCD = true;
        _weaponManager.MasterWeapon.ResetReloadTime();
        _weaponManager.ShowWeaponSystem();
        _weaponManager.HideItemWeapon(skillWeaponType);
        if (_owner.IsLocalPlayer)
        {
            // Only the local player gets the cooldown display and the main weapon's crosshair
            // back.
            PVEUIManager.Instance.ShowCoolDown(_id, _cdTime);
            PVEUIManager.Instance.crosshairMng.ChangeWeaponCrosshair(_weaponManager.MasterWeapon, true);
        }

    }

    protected override void OnFinish()
    {
        base.OnFinish();
        if (_owner.IsLocalPlayer)
        {
            _weaponManager.MasterWeapon.ResetReloadTime();
        }
        if (_owner.IsOfflinePlayer)
        {
            _weaponManager.MasterWeapon.ResetReloadTime();
        }
    }

    private void Fire(Vector3 position)
    {
        int damageTemp = _damage;
        // Only AIPlayer owners roll for a crit and get damage from the second weapon's hurt info.
        // Other owners fire with the skill's _damage.
        if (_owner is AIPlayer)
        {
            bool isCrit = false;
            //玩家才会判断暴击率
            if (Random.value < _owner.AcOwner.ConfigData.criticalPercent)
            {
                isCrit = true;
            }
            damageTemp = (int)(_weaponManager.SecondWeapon.GetHurtInfo(hit.distance, BodyType.Chest, isCrit) * _weaponManager.SecondWeapon.WeaponManager);
        }
        // The weapon manager fires the rocket at the position, with the skill id, damage and
        // splash range.
        _weaponManager.FireWeaponSkill(position, skillWeaponType, _id, damageTemp, _damageRange);


    }
}
