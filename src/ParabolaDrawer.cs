/*
 * Draws a pooled line along a projectile's arc under Physics.gravity and returns it to the effect
 * pool when its time runs out. DrawLine spawns an instance and calls Draw, which samples the path
 * every 0.05 seconds. Update hides the line once drawDur seconds have passed since drawTime, and
 * until then enables the LineRenderUtil with a change duration of 1.
 */
using UnityEngine;

public class ParabolaDrawer : MonoBehaviour
{
    const float PointInterval = 0.05f;

    float drawTime = 0;
    float drawDur = 0;
    LineRenderer _lineRender;
    LineRenderUtil _lineUtil;

    Vector3 _start;
    Vector3 _velocity;
    Color _changeColor;


    void Awake()
    {
        _lineRender = this.GetComponent<LineRenderer>();
        _lineRender.useWorldSpace = true;
        _lineUtil = this.GetComponent<LineRenderUtil>();
        _lineUtil.enabled = false;
    }


    void Update()
    {
        if ( drawTime <= 0 ) return;
        if ( Time.time > drawTime + drawDur )
        {
            Hide();
        }
        else if ( !_lineUtil.enabled )
        {
            _lineUtil._changeDuration = 1;
            _lineUtil.enabled = true;
        }
    }

    public static void DrawLine( Vector3 start, Vector3 end, Vector3 velocity )
    {
        var go = PoolUtils.Spawn("Prefabs/line", EPoolType.Effect );
        ParabolaDrawer drawer = go.GetComponent<ParabolaDrawer>();
        drawer.Draw( start, end, velocity );
    }

    public void Draw( Vector3 start, Vector3 end, Vector3 velocity )
    {
        _lineRender.enabled = true;
        drawTime = Time.time;
        _start = start;
        _velocity = velocity;

        // Only horizontal distance and speed set the duration; the stored _start and _velocity
        // keep their y for the arc itself.
        start.y = 0;
        end.y = 0;
        velocity.y = 0;

        float velocityScal = velocity.magnitude;
        // When horizontal speed is 0.01 or less, drawDur keeps its previous value.
        if ( velocityScal > 0.01f )
        {
            // One extra second past the horizontal flight time, capped at 5: distance 10 at speed
            // 5 gives 3 seconds, so 60 points.
            drawDur = Vector3.Distance( start, end ) / velocityScal + 1;
            if ( drawDur > 5 ) drawDur = 5f;
        }


        int count = (int)( drawDur / PointInterval );
        _lineRender.SetVertexCount( count );
        _lineRender.SetColors( Color.white, Color.white );
        _changeColor = Color.white;
        for ( int i = 0; i < count; i++ )
        {
            _lineRender.SetPosition( i, _start + _velocity * i * PointInterval + 0.5f * Physics.gravity * i * PointInterval * i * PointInterval );
        }
    }

    public void Hide()
    {
        _lineRender.enabled = false;
        PoolUtils.Despawn(this.gameObject, EPoolType.Effect );
    }
}
