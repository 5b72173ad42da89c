/*
 * Base PVE weapon that turns sustained fire into crosshair spread, aim scatter and camera recoil
 * for the local player. InitWeaponData loads a bullet row into _crossAndKickInfo and _attackInfo.
 * Each local ray in OnRayCastHit reads _accuracy for spread, raises _shotsFired and calls KickBack
 * to push WeaponPunchAngle. Every frame, OnUpdateWeapon shrinks and redraws the crosshair; once
 * the trigger is released and a delay passes, it lets ItemPostFrame count _shotsFired back down.
 * Remote and server-side owners skip the spread and recoil math.
 */
using UnityEngine;

using Ixvovik;
/// <summary>
/// 武器父类 
/// PVE Weapon
/// </summary>
public class HWeaponBase : HWeapon
{
    [Tooltip("准星和后座力数据(走配置表)")]
    [HideInInspector]
    public CrossAndKickInfo _crossAndKickInfo;

    //对应武器BulletInfoId表格ID配置
    protected WeaponBulletInfo _bulletInfo;


    #region 武器后座力计算变量
    protected float _accuracy;          //根据开枪次数计算出的射击准确性
    protected float _inAccuracy;        //最终计算出的准星精确度[0,1]

    /// <summary>
    /// Init sets this to -1, a value the clamped _inAccuracy never takes, so the first
    /// DrawCrosshair call always reaches the UI.
    /// </summary>
    protected float _lastInAccuracy;    //上一次的准星精确度

    protected int _shotsFired;          //开枪次数
    protected bool _isLastFiring;       //判断是否一直连续射击

    #endregion

    protected PVEUIManager _uiManager; //仅客户端玩家存在

    protected float _lastSetPunchTime = 0;

    //后坐力阶梯方向变量

    private int _direction;

    /// <summary>
    /// A Time.time value before which ItemPostFrame won't decrement _shotsFired; it is pushed
    /// forward on trigger release and by 0.0225 s per decrement.
    /// </summary>
    private float _decreaseShotsFired; //后坐力递减参数;

    /// <summary>
    /// Half-width of the two uniform draws summed per axis for local aim, so each axis lands in
    /// [-0.44, 0.44] with values near 0 most likely.
    /// </summary>
    public float _randomRange = 0.22f; //随机数发生器;

    private float _decreaseShotsFiredDelay = 0.4f;  //后坐力恢复参数;
    #region Draw Crosshairs
    //画准星
    private void DrawCrosshair()
    {
        if (_lastInAccuracy == _inAccuracy)
            return;

        _lastInAccuracy = _inAccuracy;

        if (_uiManager)
        {
            _uiManager.RefreshCrosshair(_inAccuracy);
            PVEUIManager.Instance.crosshairMng.currCrosshair.SetCrosshairDistance(base.crosshairStroke);
        }
    }

    #endregion
    //计算伤害
    public override float GetHurtInfo(float distance, BodyType bodyType, bool isCrit)
    {
        return _attackInfo.GetHurtInfo(distance, bodyType, isCrit);
    }
    public override void Init(Pawn owner, PVEWeaponManager manager)
    {
        base.Init(owner, manager);

        _accuracy = 0.2f;
        _inAccuracy = 0.0f;

        _shotsFired = 0;
        _lastInAccuracy = -1;
        //是否AI带武器属性
        if (owner._aiAgent is AIPlayerBase)
        {
            _uiManager = PVEUIManager.Instance;
        }
    }
    public override void InitWeaponData(WeaponInfo info, int level = 0, WeaponData data = null)
    {
        base.InitWeaponData(info, level, data);

        //根据表格ID2(BulletInfo id) 获取数据
        WeaponBulletInfo bulletInfo = DAO<WeaponBulletInfo>.GetInfoWithCondition("WeaponBulletInfo", "id", info.id * 100 + 1);
        // The row id is the weapon id times 100 plus 1, so weapon 12 reads row 1201; with no row,
        // the default recoil fields and the 0.4 s reset delay stay in place.
        if (bulletInfo != null)
        {
            _bulletInfo = bulletInfo;
            _decreaseShotsFiredDelay = bulletInfo.fCrosshairResetTime;

            _crossAndKickInfo.Init(bulletInfo);
            _attackInfo.InitWithWeaponBulletInfo(bulletInfo);
        }

        InitCameraPunchFactor();
    }

    private void InitCameraPunchFactor()
    {
        // Only the local player's weapon writes the shared camera punch settings, and nothing
        // happens when no camera controller exists.
        if (!_owner._aiAgent.IsLocalPlayer || PVECameraController.Instance == null)
            return;
        //设置 摄像机 后坐力系数
        PVECameraController.Instance.SetPunchStringFactor(
            _crossAndKickInfo.PUNCH_DAMPING, _crossAndKickInfo.PUNCH_SPRING_CONSTANT);

        PVECameraController.Instance.SetPunchShakeFactor(_crossAndKickInfo.cameraShakeFactor);
    }

    public override bool Reload()
    {
        bool canReload = base.Reload();

        if (!_owner._aiAgent.IsLocalPlayer)
            return canReload;
        //初始化 摄像机 后坐力系数
        InitCameraPunchFactor();

        //重置准星和后坐力
        if (canReload)
        {
            _accuracy = 0;
            _shotsFired = 0;

            // With zero shots the formula leaves _accuracy at accu_offset, 0.09 by default; the
            // crosshair is left to shrink on its own.
            RefreshCurAccuracyByShotsFired(false);
            PVECameraController.Instance.WeaponPunchAngle = Vector3.zero;
        }

        return canReload;
    }

    #region 开枪射击处理入口
    protected override void TryToShotTheTarget()
    {
        //如果PreFire返回true
        if (OnPreFire())
        {
            //开始处理开枪命中
            OnFireStateChange();

            _isPlayShellSound = false; //播放完音效，才能播放Shell_Shake
            _weaponEffect.PlayShootSound();

            //本地 开枪特效
            if (_owner._aiAgent.IsLocalPlayer && _fireRate > 3) 
                _weaponEffect.OnFireEffect(true);

            //是否渡鸦真实客户端
            if (_owner._aiAgent.IsClientPlayer)
            {
                // Client players simulate the shot through the mode-specific path; other owners
                // raycast directly with a crit roll from IsCritShot.
                if (GlobalMiscData.Instance._gameMode == GlobalMiscData.GameMode.TeamPVE)
                {
                    SimOneFireGvE(); //PVE/GVE
                }
                else
                    SimOneFire(); //渡鸦 PVP
            }
            else
            {
                //渡鸦服务器端 Raycast isCrit 开枪射击 武器命中
                OnChecktHit(IsCritShot());
            }
            OnPostFire();
        }
    }


    #endregion


    #region 武器的装备及更新
    protected override void OnEquipWeapon()
    {
        base.OnEquipWeapon();

        _accuracy = 0.2f; //开始准确性为 0.2f;
        _decreaseShotsFired = Time.time;
        _shotsFired = 0; //重置开枪的次数

        if (_owner._aiAgent.IsLocalPlayer)
            InitCameraPunchFactor();
    }

    protected override void OnUpdateWeapon()
    {
        base.OnUpdateWeapon();

        if (!_owner._aiAgent.IsLocalPlayer)
            return;

        RecalculateCrosshairAccuracy();

        DrawCrosshair();

        //判断开枪的状态 _isFiring是否开始 __isLastFiring 上一次开枪结束
        if (_isFiring != _isLastFiring)
        {
            _isLastFiring = _isFiring;

            // On the falling edge of firing, this caps the count at 15 so recovery is bounded,
            // then delays decay by the reset time.
            if (!_isFiring)
            {
                //开枪大于15发，则等于15发；
                if (_shotsFired > 15)
                    _shotsFired = 15;

                _decreaseShotsFired = Time.time + _decreaseShotsFiredDelay;
            }
        }

        if (Time.time > (_lastShootTime + _fireDelay))
        {
            ItemPostFrame();
        }

        PVECameraController.Instance.RecoverPunchAngle();
    }
    #endregion

    #region Raycast hit 准星扩张及武器后座力
    protected override void OnRayCastHit(Vector3 origin, Vector3 direction, bool isCrit)
    {
        if (!_owner._aiAgent.IsLocalPlayer)
        {
            base.OnRayCastHit(origin, direction, isCrit);
            return;
        }
        // Uses _accuracy from before this shot's refresh; for example, 0.09 gives 0.055 * 0.5 *
        // 0.09 = 0.002475.
        float spread = 0.055f * 0.5f * _accuracy;
        RefreshCurAccuracyByShotsFired(true);

        // The incoming direction is discarded; the local ray follows the eye angles plus the
        // current recoil punch, so kick moves the aim.
        direction = Quaternion.Euler(PVECameraController.Instance.EyeAngles() + PVECameraController.Instance.WeaponPunchAngle) * Vector3.forward;
        direction = CalculateFireDirectionOffset(direction.normalized, spread);

        base.OnRayCastHit(origin, direction, isCrit);

        // Shotgun-type weapons skip this per-ray count and kick; otherwise the counter rises
        // before KickBack, so a first shot from zero gets the base values.
        if (_type != WeaponType.Shotgun)
        {
            _shotsFired++; //加大精准度的值
            KickBack();
        }
    }
    #endregion
    protected virtual void ItemPostFrame()
    {
        if (_isFiring)
            return;

        if (_shotsFired <= 0 || _decreaseShotsFired >= Time.time)
            return;

        // Allows at most one decrement per 0.0225 s and per frame; passing false keeps the
        // crosshair from expanding while recovering.
        _decreaseShotsFired = Time.time + 0.0225f;
        _shotsFired--;

        //调整精准度
        RefreshCurAccuracyByShotsFired(false);
    }


    //设置 后坐力回弹 时间间隔
    protected bool CouldSetPunchAngle()
    {
        // Rate-limits punch writes to one per 0.077 s; the timestamp moves only when a write is
        // allowed.
        if (Time.time - _lastSetPunchTime < 0.077f)
            return false;
        else
        {
            _lastSetPunchTime = Time.time;
            return true;
        }
    }
    //击中后，计算武器后坐力
    protected virtual void KickBack()
    {
        if (!_owner._aiAgent.IsLocalPlayer)
            return;

        float up,lateral;

        // Later shots grow linearly: shot 5 with defaults gives up 0.5 + 5 * 0.175 = 1.375 and
        // lateral 0.1 + 5 * 0.0375 = 0.2875.
        if (_shotsFired <= 1)
        {
            up = _crossAndKickInfo.up_base;
            lateral = _crossAndKickInfo.lateral_base;
        }
        else
        {
            up = _crossAndKickInfo.up_base + _shotsFired * _crossAndKickInfo.up_modifier;
            lateral = _crossAndKickInfo.lateral_base + _shotsFired * _crossAndKickInfo.lateral_modifier;
        }

        // Negative x pitches the view up, so upward kick subtracts from x and is capped at
        // -up_max, with no cap on the downward side.
        Vector3 p = PVECameraController.Instance.WeaponPunchAngle;

        //垂直 向上
        p.x -= up;

        //判断 垂直 向上 最大值
        if (p.x < -1f * _crossAndKickInfo.up_max)
        {
            p.x = -1f * _crossAndKickInfo.up_max;
        }

        //判断 _direction 表示是左右

        if (_direction == 1)
        {
            p.y += lateral;
            if (p.y > _crossAndKickInfo.lateral_max)
            {
                p.y = _crossAndKickInfo.lateral_max;
            }
        }
        else
        {
            p.y -= lateral;
            if (p.y < -1 * _crossAndKickInfo.lateral_max)
            {
                p.y = -1 * _crossAndKickInfo.lateral_max;
            }
        }

        //取随机值 0 — 8(X)－－ 0
        if (0 == UnityEngine.Random.Range(0, (int)_crossAndKickInfo.direction_change))
        {
            // Toggles between 0 and 1 when Random.Range returns 0; with direction_change 8 that is
            // 1 in 8 per shot, decided even when the punch write below is skipped.
            _direction = 1 - _direction;    //直接反转方向,并维持原方向
        }

        //设置 后坐力延时
        if (CouldSetPunchAngle())
        {
            PVECameraController.Instance.WeaponPunchAngle = p;
        }
    }
    //子弹开枪射击时候计算
    protected virtual void RefreshCurAccuracyByShotsFired(bool calculateCrosshair)
    {
        // The cube uses integer arithmetic: with divisor 200, 5 shots give 125 / 200 = 0, so 0.09;
        // 6 shots give 1.09; 8 shots give 2.09, clamped to 1.25.
        _accuracy = _shotsFired * _shotsFired * _shotsFired / _crossAndKickInfo.accu_divisor + _crossAndKickInfo.accu_offset;
        if (_accuracy > _crossAndKickInfo.accu_max)
            _accuracy = _crossAndKickInfo.accu_max;

        //是否准星精准度
        if (calculateCrosshair)
        {
            // Only a firing refresh widens the crosshair, for example 1.09 / 1.25 = 0.872.
            _inAccuracy = _accuracy / _crossAndKickInfo.accu_max;
        }
    }
    //准星大小计算的过程
    protected virtual void RecalculateCrosshairAccuracy()
    {
        //只有子弹类的才有准星X2
        if (_crossAndKickInfo == null) return;

        _inAccuracy -= Time.deltaTime * 2;
        _inAccuracy = Mathf.Clamp(_inAccuracy, 0, 1);
    }

    //计算偏移, 一次方向，偏移量
    protected virtual Vector3 CalculateFireDirectionOffset(Vector3 direction, float spread)
    {
        //x,y的偏移
        float x, y;

        if (_owner._aiAgent.IsLocalPlayer)
        {
            x = UnityEngine.Random.Range(-_randomRange, _randomRange) +
                UnityEngine.Random.Range(-_randomRange, _randomRange);

            y = UnityEngine.Random.Range(-_randomRange, _randomRange) +
                UnityEngine.Random.Range(-_randomRange, _randomRange);
        }
        else
        {
            // Other owners redraw both axes in [-1, 1] until the point lies inside the unit
            // circle, giving a round scatter.
            do
            {
                x = UnityEngine.Random.Range(-0.5f, 0.5f) +
                    UnityEngine.Random.Range(-0.5f, 0.5f);

                y = UnityEngine.Random.Range(-0.5f, 0.5f) +
                    UnityEngine.Random.Range(-0.5f, 0.5f);
            } while (((x * x) + (y * y)) > 1);
        }

        // An x of 0.3 with spread 0.0275 shifts the ray by 0.00825, roughly half a degree.
        Vector3 offset = new Vector3
               (x * spread,
                y * spread,
                0.0f);

        Vector3 rotation = Quaternion.FromToRotation(Vector3.forward, direction) * offset;

        //get the Random rotation

        direction += rotation;
        direction = direction.normalized;

        return direction;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        _uiManager = null;
    }
}
