/*
 * Base shot effect that keeps the start and end points; subclasses override SetFlyTrace to place
 * their visuals and call this to keep the points.
 */
using UnityEngine;

public class BulletFlyEffect : MonoBehaviour {

    [HideInInspector]
    public Vector3 _start;

    [HideInInspector]
    public Vector3 _end;

    public float _destroyTime;

    public virtual void SetFlyTrace(Vector3 start, Vector3 end)
    {
        _start = start;
        _end = end;
    }
}
