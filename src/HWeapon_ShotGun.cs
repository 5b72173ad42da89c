/*
 * Shotgun that counts each trigger pull as one shot: on the direct raycast path it fires
 * _bullPerShot rays, then raises _shotsFired once, snaps the crosshair to full size and applies a
 * purely vertical kick. Each ray is scattered by a spread derived from accu_divisor and resolved
 * with its own raycast, with misses reported to the network senders.
 */
using UnityEngine;
using Ixvovik;

public class HWeapon_ShotGun : HWeaponBase
{
    protected override void TryToShotTheTarget()
    {
        //如果PreFire返回true
        if (OnPreFire())
        {
            //开始处理开枪命中
            OnFireStateChange();

            _isPlayShellSound = false; //播放完音效，才能播放Shell_Shake
            _weaponEffect.PlayShootSound();

            //是否渡鸦真实客户端
            if (_owner._aiAgent.IsLocalPlayer)
            {
                //本地 开枪特效
                _weaponEffect.OnFireEffect(true);
            }

            //是否渡鸦真实客户端
            if (_owner._aiAgent.IsClientPlayer)
            {
                if (GlobalMiscData.Instance._gameMode == GlobalMiscData.GameMode.TeamPVE)
                {
                    SimOneFireGvE(); //PVE/GVE
                }
                else
                    SimOneFire(); //渡鸦 PVP
            }
            else
            {     
                //_bullPerShot为一次射击的弹丸数量
                for (int i = 0; i < _bullPerShot; i++)
                {
                    // Each pellet's index, counted from 1, is stored before its hit check.
                    _brustNum = i + 1;
                    //获取射线击中位置
                    OnChecktHit(IsCritShot());
                }
            }
            // Counted once per pull, after all rays, regardless of pellet count.
            _shotsFired++; //枪炮一次性发射，上升到 shotsFired
            //重新调整 开枪X2 ，准确变化。
            RefreshCurAccuracyByShotsFired(true);
            KickBack(); //散弹枪，摄像机后座力 上下波动
            OnPostFire();
        }
    }

    #region Weapon Settings
    //击中后，武器后坐力
    protected override void KickBack()
    {
        if (!_owner._aiAgent.IsLocalPlayer)
            return;

        //垂直 向上
        float up = _crossAndKickInfo.up_base;
        float mod = _crossAndKickInfo.up_modifier;
        float max = _crossAndKickInfo.up_max;

        // Includes the modifier even for the first shot: 0.5 + 1 * 0.175 = 0.675 with defaults;
        // there is no lateral kick and no rate limit.
        float w = up + (_shotsFired * mod);

        Vector3 p = PVECameraController.Instance.WeaponPunchAngle;
        p.x -= w;

        //垂直 最大值判断
        if (p.x < -1f * max)
        {
            p.x = -1f * max;
        }

        PVECameraController.Instance.WeaponPunchAngle = p;
    }
    //准星扩张系数大小
    protected override void RefreshCurAccuracyByShotsFired(bool calculateCrosshair)
    {
        //只有子弹类的才有准星X2
        if (_crossAndKickInfo == null) return;

        if (calculateCrosshair)
        {
            // Sets the crosshair straight to accu_max, 1.25 by default, which the next frame's
            // decay clamps back to at most 1.
            _inAccuracy = _crossAndKickInfo.accu_max;
        }
    }

    protected override void OnRayCastHit(Vector3 origin, Vector3 direction, bool isCrit)
    {

        float spread = 0.05f * 0.95f;

        //只对本地玩家计算偏移
        //射线的起点位置和         方向位置
        if (_owner._aiAgent.IsLocalPlayer)
        {
            direction = Quaternion.Euler(PVECameraController.Instance.EyeAngles() + PVECameraController.Instance.WeaponPunchAngle) * UnityEngine.Vector3.forward;

            // Local spread is 10 / accu_divisor, 0.05 with the default 200; other owners keep
            // 0.0475 and their incoming direction.
            if (_crossAndKickInfo.accu_divisor != 0)
                spread = 10f / _crossAndKickInfo.accu_divisor;
        }

        direction = CalculateFireDirectionOffset(direction.normalized, spread);

        //开启射线击中武器
        RaycastHit hitInfo;
        // Rays reach 100 units against _layermask; a miss reports the direction with target -1 and
        // passes direction * 5 to OnMiss.
        if (UnityEngine.Physics.Raycast(origin, direction, out hitInfo, 100, _layermask))
        {
            OnHit(hitInfo, origin, direction, isCrit);
        }
        else
        {
            if (_owner._aiAgent.IsLocalPlayer || _owner._aiAgent.IsOfflinePlayer)
                (_owner as ActionController).ActionSender.SendShootData(direction, -1, BodyType.Chest, UnityEngine.Vector3.zero, 0, (_owner.transform.eulerAngles.y));

            // In TeamPVE the miss is also reported on the GvE sender, in addition to the local or
            // offline report above.
            if (GlobalMiscData.Instance._gameMode == GlobalMiscData.GameMode.TeamPVE)
            {
                (_owner as ActionController).gveActionSender.SendPlayerShoot(direction, -1, BodyType.Chest, UnityEngine.Vector3.zero, 0, (_owner.transform.eulerAngles.y));
            }

            OnMiss(hitInfo, direction * 5f);
        }
    }

    #endregion
}
