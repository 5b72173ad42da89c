/*
 * Base class for level event listeners. Every callback is an empty virtual, so subclasses override
 * only the events they handle.
 */
using System;
using UnityEngine;

/// <summary>
/// 事件处理器
/// </summary>
public abstract class LevelEventListener
{
    public virtual void OnUnitSpawn(EventArgs args) { }

    public virtual void OnUnitDead(EventArgs args) { }

    public virtual void OnStartSpawnWave(EventArgs args) { }

    public virtual void OnEndSpawnWave(EventArgs args) { }

    public virtual void OnWaveAllDead(EventArgs args) { }
}
