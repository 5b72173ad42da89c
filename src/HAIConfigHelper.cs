using UnityEngine;

using Ixvovik;

/// <summary>
/// AI配置帮助类
/// </summary>
public class HAIConfigHelper
{
    /// <summary>
    /// AI配置
    /// </summary>
    public BotAIConfig aiConfig;

    /// <summary>
    /// 上一次寻找输出阵地的时间
    /// </summary>
    private float lastSeekAttackBunkerTime;

    /// <summary>
    /// 当寻找输出阵地时调用
    /// </summary>
    public void OnSeekAttackBunker()
    {
        lastSeekAttackBunkerTime = Time.time;
    }

    /// <summary>
    /// 能否寻找输出阵地
    /// </summary>
    /// <returns></returns>
    public bool CanSeekAttackBunker()
    {
        // Before the first OnSeekAttackBunker, the last time is 0, so a seek is allowed once
        // Time.time exceeds the interval.
        return Time.time - lastSeekAttackBunkerTime > aiConfig.fSeekAttackBunkerInterval;
    }
}
