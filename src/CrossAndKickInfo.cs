/*
 * Holds one weapon's crosshair and recoil tuning. The initializers are defaults, and Init
 * overwrites them from a WeaponBulletInfo row, so the weapon classes read spread, kick and camera
 * punch settings from a single object.
 */
using System;

using UnityEngine;

using Ixvovik;

/// <summary>
/// 准星和后座力数据
/// </summary>
[Serializable]
public class CrossAndKickInfo
{
    public float crosshair_shrink_speed;    //准星 (收缩时间)

    public float crosshair_rest_time;    //准星（重置时间）

    /// <summary>
    /// Integer divisor of the cubed shot count, so small counts round down to zero; the shotgun
    /// instead uses 10 divided by this value as its spread.
    /// </summary>
    public int accu_divisor = 200;        //当前武器的射击准确度
    public float accu_offset = 0.09f;		//准确度增加的偏移值
    public float accu_max = 1.25f;		//准确度最大值

    public float up_base = 0.5f;				//垂直后座力基数
    public float up_modifier = 0.175f;			//垂直后座力偏移值系数
    public float up_max = 6;						//垂直后座力最大值

    public float lateral_base = 0.1f;			//水平后座力基数
    public float lateral_modifier = 0.0375f;		//水平后座力偏移值系数
    public float lateral_max = 2.1f;				//水平后座力最大值

    /// <summary>
    /// Cast to int and used as the exclusive upper bound of Random.Range, so 8 gives a 1 in 8
    /// chance per shot.
    /// </summary>
    public float direction_change = 8f;			//数值越大，水平后座力反射概率越大（8）
    public float upDirection_change = 2f;		//数值越大，垂直后座力反射概率越大（2）

    //摄像机后座力 拉回时间
    public float PUNCH_DAMPING = 4.5f;

    //摄像机后座力 恢复速度
    public float PUNCH_SPRING_CONSTANT = 15f;

    //摄像机后座力 抖动幅度
    public float cameraShakeFactor = 1;

    public CrossAndKickInfo()
    {
    }

    public void Init(WeaponBulletInfo info)
    {
        accu_divisor = info.accu_divisor;
        accu_offset = info.accu_offset;
        accu_max = info.accu_max;

        up_base = info.up_base;
        up_modifier = info.up_modifier;
        up_max = info.up_max;

        lateral_base = info.lateral_base;
        lateral_modifier = info.lateral_modifier;
        lateral_max = info.lateral_max;

        direction_change = info.dir_change;
        upDirection_change = info.up_dirchange;

        crosshair_shrink_speed = info.crosshair_shrink_speed;

        // Passed on to the camera controller by the weapon's InitCameraPunchFactor.
        PUNCH_DAMPING = info.fpunch_damping;
        PUNCH_SPRING_CONSTANT = info.fpunch_spring_constant;

        cameraShakeFactor = info.camera_shake_factor;
    }
}
