/*
 * Level event trigger that sends HitPointLowEvent while the attached pawn's hit points are at or
 * below a share of its maximum.
 */
using UnityEngine;

public class HitPointLowEvent : LevelEventTrigger
{
    protected Pawn _pawn;

    public float lowHPRate = 0.5f;
    public int maxTriggerCount = 1;

    protected int _triggerCount = 1;

    protected override void Start()
    {
        base.Start();
        _pawn = GetComponent<Pawn>();
        _triggerCount = 1;
    }

    protected virtual void FixedUpdate()
    {
        // Example: with Max 200, rate 0.5 and maxTriggerCount 1, the first step at 100 or less
        // sends once, the count becomes 2, and later steps return early.
        if (_triggerCount > maxTriggerCount || lowHPRate <= 0f || _pawn == null || _pawn._hitPoint.Value > _pawn._hitPoint.Max * lowHPRate)
            return;

        ++_triggerCount;
        EventDispatcher.SendEvent("HitPointLowEvent");
    }
}
