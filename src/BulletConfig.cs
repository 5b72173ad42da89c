using UnityEngine;
using System;


[System.Serializable]
public class BulletConfig
{
    /// <summary>
    /// 目标类型
    /// </summary>
    public enum TargetType
    {

        /// <summary>
        /// 当前目标
        /// </summary>
        TARGET = 0,
        /// <summary>
        /// 攻击自己
        /// </summary>
        SELF = 1,
        /// <summary>
        /// 英雄
        /// </summary>
        HERO = 2,
    }

    /// <summary>
    /// 打击类型
    /// </summary>
    public enum HitType
    {
        /// <summary>
        /// 锁定目标
        /// </summary>
        LOCK_TARGET = 1,
        /// <summary>
        /// 多目标
        /// </summary>
        AOE=2,

        /// <summary>
        /// No summary comment; one of the hit types a bullet can use.
        /// </summary>
        SINGLE = 3
    }

    /// <summary>
    /// 子弹名称
    /// </summary>
    public string bulletName;

    /// <summary>
    /// 预设名
    /// </summary>
    public string prefab;

    /// <summary>
    /// 开始的位置检点
    /// </summary>
    public BodyPart startPos;

    /// <summary>
    /// 结束检点
    /// </summary>
    public BodyPart endPos;
    /// <summary>
    /// 打击标记
    /// </summary>
    public HitType hitType = HitType.LOCK_TARGET;

    /// <summary>
    /// 目标类型
    /// </summary>
    public TargetType targetType;
    /// <summary>
    /// 移动速度(m/s)
    /// </summary>
    public float maxSpeed;
    /// <summary>
    /// 最大速度花费的时间
    /// </summary>
    public float toMaxSpeed;

    /// <summary>
    /// 曲线
    /// </summary>
    public AnimationCurve curve;

    /// <summary>
    /// 持续时间(秒)
    /// </summary>
    public float moveTime = 3;
}
