using UnityEngine;
using Ixvovik;

public class LevelEventArgs : System.EventArgs
{
    public GameObject sender;
}

public class SpawnEventArgs : LevelEventArgs
{
    public GameObject spawn;
}

public delegate void OnSpawnHandler( SpawnEventArgs args );

public class UnitDeadEventArgs : LevelEventArgs
{
    public GameObject dead;
}

public delegate void OnUnitDeadHandler( UnitDeadEventArgs args );

public class WaveAllDeadEventArgs : LevelEventArgs
{
    public int eventID;
}

public delegate void OnWaveAllDeadHandler( WaveAllDeadEventArgs args );

/// <summary>
/// Wraps three optional callbacks. Any that are null are skipped, so a listener can subscribe to
/// only some events.
/// </summary>
public class LevelEventListener
{
    public OnSpawnHandler onSpawnHandler;
    public OnUnitDeadHandler onUnitDeadHandler;
    public OnWaveAllDeadHandler onWaveAllDeadHandler;

    public LevelEventListener( OnSpawnHandler onSpawnHandler, OnUnitDeadHandler onUnitDeadHandler, OnWaveAllDeadHandler onWaveAllDeadHandler )
    {
        this.onSpawnHandler = onSpawnHandler;
        this.onUnitDeadHandler = onUnitDeadHandler;
        this.onWaveAllDeadHandler = onWaveAllDeadHandler;
    }

    public void OnUnitSpawn( SpawnEventArgs args )
    {
        if ( null != onSpawnHandler )
        {
            onSpawnHandler( args );
        }
    }

    public void OnUnitDead( UnitDeadEventArgs args )
    {
        if ( null != onUnitDeadHandler )
        {
            onUnitDeadHandler( args );
        }
    }

    public void OnWaveAllDead( WaveAllDeadEventArgs args )
    {
        if ( null != onWaveAllDeadHandler )
        {
            onWaveAllDeadHandler( args );
        }
    }
}
