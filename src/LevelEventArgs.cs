/*
 * Argument types and matching handler signatures for three level events: a spawned object, a dead
 * unit, and a wave whose units are all dead, each deriving from LevelEventArgs.
 */
using UnityEngine;
using Ixvovik;

public class LevelEventArgs : EventArgs
{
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
