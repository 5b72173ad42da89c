using System;
using UnityEngine;

/// <summary>
/// 子弹设置
/// </summary>
[Serializable]
public class BulletSet
{
    /// <summary>
    /// Each bulletName must be unique; BulletAgent keys its dictionary on it.
    /// </summary>
    public BulletConfig[] configs;
}
