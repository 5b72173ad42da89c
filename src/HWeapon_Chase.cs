/*
 * Init repeats the spread setup and then calls an OnEquipWeapon that only stops the fire effect
 * and notifies the manager. Reload always refuses, and OnEnable does nothing.
 */
using UnityEngine;

/// <summary>
/// 追踪武器类
/// </summary>
public class HWeapon_Chase : HWeaponBase
{
    public Transform hand;

    #region 初始化准备

    public override void Init(Pawn owner, PVEWeaponManager manager)
    {
        base.Init(owner, manager);

        _weaponManager = manager; //将武器管理器交个PVEPlayer.cs管理
        _owner = owner;

        _accuracy = 0.2f;
        _inAccuracy = 0.0f;

        _shotsFired = 0;
        _lastInAccuracy = -1;
        //是否AI带武器属性
        if (owner._aiAgent is AIPlayerBase)
        {
            _uiManager = PVEUIManager.Instance;
        }

        //上弹了
        OnEquipWeapon();
    }
    #endregion

    protected override bool OnPreFire()
    {
        return base.OnPreFire();
    }

    public override bool Reload()
    {
        //终极武器不用换弹功能
        return false;
    }

    protected override void OnEnable()
    {
    }

    /// <summary>
    /// Doesn't call the base, so HWeaponBase's accuracy reset, decay timestamp and camera punch
    /// setup are not run.
    /// </summary>
    protected override void OnEquipWeapon()
    {
        //音效处理
        _weaponEffect.OnFireEffect(false);
        //全局开火动作状态切换
        _weaponManager.OnWeaponEnabled();
    }
}
