using System;
using UnityEngine;

/// <summary>
/// 事件处理器
/// </summary>
public abstract class LevelEventListener
{
    /// <summary>
    /// Every hook is an empty virtual, so a listener overrides only the events it cares about and
    /// ignores the rest.
    /// </summary>
    public virtual void OnUnitSpawn(EventArgs args) { }

    public virtual void OnUnitDead(EventArgs args) { }

    public virtual void OnStartSpawnWave(EventArgs args) { }

    public virtual void OnEndSpawnWave(EventArgs args) { }

    public virtual void OnWaveAllDead(EventArgs args) { }
}

/// <summary>
/// 事件参数：生成怪物
/// </summary>
public class SpawnEventArgs : EventArgs
{
    /// <summary>
    /// The spawned unit; listeners should check it for null before use.
    /// </summary>
    public GameObject spawn;
}

/// <summary>
/// 事件参数：怪物死亡
/// </summary>
public class UnitDeadEventArgs : EventArgs
{
    public GameObject dead;
}

/// <summary>
/// 事件参数：怪物全部死亡
/// </summary>
public class WaveAllDeadEventArgs : EventArgs
{
    public int eventID;
}
