/*
 * Moves a tail along its own forward axis at a fixed speed every frame. It starts from the shot's
 * start point, pushed forwardOffset units ahead. The end point is stored but does not steer or
 * stop it.
 */
using UnityEngine;

public class BulletFlyEffect_Tail : BulletFlyEffect
{
    public float speed = 0;
    public float forwardOffset = 0;

    Transform _cacheTransform;
    float _totalTime = 0;

    void Awake()
    {
        _cacheTransform = transform;
    }
    public override void SetFlyTrace(Vector3 start, Vector3 end)
    {
        base.SetFlyTrace(start, end);

        _cacheTransform.position = start + _cacheTransform.forward * forwardOffset;
    }

    void Update()
    {
        _cacheTransform.position += _cacheTransform.forward * speed * Time.deltaTime;
    }
}
