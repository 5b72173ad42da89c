/*
 * WaveEventTrigger registers a WaveDeadListener with TaskLevel in Start. When a wave's all-dead
 * event arrives, the listener passes the wave id to its owner. The owner calls the virtual
 * OnWaveDeadTrigger only if that id equals CheckWaveID. AutoDoorTimer and WaveEventTrigger_KillAll
 * override that hook.
 */
using System;
using UnityEngine;

public class WaveDeadListener : LevelEventListener
{
    public WaveEventTrigger owner;

    public override void OnWaveAllDead(EventArgs args)
    {
        WaveAllDeadEventArgs waveArgs = (WaveAllDeadEventArgs)args;
        if (waveArgs != null)
        {
            owner.OnWeveDeadNotify(waveArgs.eventID);
        }
    }
}

public class WaveEventTrigger : LevelEventTrigger 
{
    public int CheckWaveID = 0;

    protected WaveDeadListener _listener;

    protected override void Start()
    {
        base.Start();

        _listener = new WaveDeadListener();
        _listener.owner = this;
        TaskLevel.Instance.AddEventListener(_listener);
    }

    public void OnWeveDeadNotify(int waveId)
    {
        if (CheckWaveID == waveId)
        {
            OnWaveDeadTrigger();
        }
    }

    protected virtual void OnWaveDeadTrigger()
    {
    }
}
