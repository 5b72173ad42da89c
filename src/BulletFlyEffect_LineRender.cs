/*
 * Draws a shot as a straight line by writing the start and end points into positions 0 and 1 of
 * the assigned LineRenderer.
 */
using UnityEngine;

public class BulletFlyEffect_LineRender : BulletFlyEffect
{
    public LineRenderer _lineRenderer;
    public override void SetFlyTrace(Vector3 start, Vector3 end)
    {
        base.SetFlyTrace(start, end);
        _lineRenderer.SetPosition(0, start);
        _lineRenderer.SetPosition(1, end);
    }
}
