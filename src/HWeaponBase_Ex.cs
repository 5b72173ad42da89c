/*
 * Replaces the base kick with random signed vertical and lateral steps scaled by the square root
 * of the shot count. It also shrinks the crosshair at the configured crosshair_shrink_speed
 * instead of a fixed rate.
 */
using UnityEngine;

/// <summary>
/// 1. M4A1/M1911/AK47/MP5 
/// </summary>
public class HWeaponBase_Ex : HWeaponBase
{
    //击中后，计算武器后坐力
    protected override void KickBack()
    {
        if (!_owner._aiAgent.IsLocalPlayer)
            return;

        if (_crossAndKickInfo == null)
            return;

        int updir;
        // With upDirection_change 2 the roll is 0 or 1, so vertical growth is added or subtracted
        // with equal chance; larger values add a zero case.
        switch (UnityEngine.Random.Range(0, (int)_crossAndKickInfo.upDirection_change))
        {
            case 0:
                updir = -1;
                break;

            case 1:
                updir = 1;
                break;

            default:
                updir = 0;
                break;
        }

        int lateraldir;
        // With direction_change 8, rolls 0 and 1 each pick a side one time in 8; otherwise lateral
        // growth is dropped and only lateral_base applies.
        switch (UnityEngine.Random.Range(0, (int)_crossAndKickInfo.direction_change))
        {
            case 0:
                lateraldir = -1;
                break;

            case 1:
                lateraldir = 1;
                break;

            default:
                lateraldir = 0;
                break;
        }

        float up, lateral;

        if (_shotsFired <= 1)
        {
            up = _crossAndKickInfo.up_base;
            lateral = _crossAndKickInfo.lateral_base;
        }
        else
        {
            // Shot 4 with defaults and updir 1 gives 0.5 + 2 * 0.175 = 0.85; updir -1 gives 0.15.
            up = _crossAndKickInfo.up_base + Mathf.Sqrt(_shotsFired) * _crossAndKickInfo.up_modifier * updir;
            lateral = _crossAndKickInfo.lateral_base + Mathf.Sqrt(_shotsFired) * _crossAndKickInfo.lateral_modifier * lateraldir;
        }

        Vector3 p = PVECameraController.Instance.WeaponPunchAngle;

        // Both axes clamp symmetrically to their maximum, and the punch is written every shot with
        // no rate limit.
        lateral = p.y + lateral; //总和
        if (Mathf.Abs(lateral) > _crossAndKickInfo.lateral_max)
            lateral = lateral >= 0 ? _crossAndKickInfo.lateral_max : -1 * _crossAndKickInfo.lateral_max;

        p.y = lateral;

        //垂直 向上
        up = p.x - up;

        if (Mathf.Abs(up) > _crossAndKickInfo.up_max)
            up = up >= 0 ? _crossAndKickInfo.up_max : -1 * _crossAndKickInfo.up_max;

        p.x = up;

        //设置 后坐力
        PVECameraController.Instance.WeaponPunchAngle = p;
    }

    protected override void RecalculateCrosshairAccuracy()
    {
        //只有子弹类的才有准星X2
        if (_crossAndKickInfo == null) return;

        _inAccuracy -= Time.deltaTime * _crossAndKickInfo.crosshair_shrink_speed;
        _inAccuracy = Mathf.Clamp(_inAccuracy, 0, 1);
    }
}
