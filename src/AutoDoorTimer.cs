/*
 * After the watched wave dies, Update moves this object along MoveDir, in units per second, for
 * stopDelay seconds while _triggered is set.
 */
using UnityEngine;

public class AutoDoorTimer : WaveEventTrigger {
    private float _startTime;

    public Vector3 MoveDir = new Vector3(0f, 0f, 0f);
    public float stopDelay = 1.0f;

    protected Transform _cacheTrs;

    protected bool _triggered;

    protected override void Start()
    {
        base.Start();

        _cacheTrs = transform;
    }

    protected override void OnWaveDeadTrigger()
    {
        base.OnWaveDeadTrigger();

        _triggered = true;
        _startTime = Time.time;
    }

    void Update()
    {
        if(_triggered)
        {
            _cacheTrs.position += MoveDir * Time.deltaTime;
            // With MoveDir (0, 2, 0) and stopDelay 1, the object rises about 2 units before
            // stopping.
            if (Time.time - _startTime > stopDelay)
            {
                _triggered = false;
            }
        }
    }
}
