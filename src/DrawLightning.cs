/*
 * Draws a flickering lightning bolt with the attached LineRenderer, from the position of a child
 * named "port" to a target point. Call initPosition first to fix the endpoints and the base
 * height. After that, Update builds a new random zigzag every 0.2 seconds of accumulated frame
 * time. setDrawLightingFalse clears the line on the next frame until initPosition is called again.
 */
using UnityEngine;

public class DrawLightning : MonoBehaviour
{

    private Vector3[] positions;
    private Vector3 startPosition;
    private Vector3 end;
    private Vector3 center;
    private float orginal;
    private float timer;
    private LineRenderer lr;
    private bool start = true;

    public virtual Color GetPointColor()
    {
        return Color.magenta;
    }


    // Use this for initialization
    void Awake()
    {


        lr = GetComponent<LineRenderer>();
    }



    public void setDrawLightingFalse()
    {
        start = false;
    }


    public void intTimer()
    {
        timer = 0;
    }


    /// <summary>
    /// Fixes both endpoints for later redraws. The base height of every middle point is the y of
    /// the midpoint of the two endpoints.
    /// </summary>
    public void initPosition(Vector3 target)
    {
        start = true;
        startPosition = transform.FindChild("port").position;
        end = target;
        center = (startPosition + end) / 2;
        orginal = center.y;
    }

    // Update is called once per frame
    void Update()
    {
        if (start)
        {
            timer = timer + Time.deltaTime;

            // The timer carries the time between redraws, so the bolt shape holds for about 0.2
            // seconds, and the first redraw after intTimer comes once that much time has passed.
            if (timer >= 0.2f)
            {
                int pointNum = 0;
                changeLightning(out pointNum);
                lr.SetVertexCount(pointNum);
                lr.SetPositions(positions);
                timer = 0;
            }

        }
        else
        {
            lr.SetVertexCount(0);
        }
    }

    protected void OnDrawGizmos()
    {

    }

    private void changeLightning(out int pointNum)
    {
        // The integer overload excludes the upper bound, so a bolt has 5 to 14 vertices, with the
        // first and last pinned to the endpoints.
        pointNum = Random.Range(5, 15);
        positions = new Vector3[pointNum];

        positions[0] = startPosition;
        positions[pointNum - 1] = end;

        // Each step is the full span divided by the vertex count, scaled by 1.2 in the loop. For
        // example, with 10 vertices and x running from 0 to 10, perX is 1, and the last middle
        // point (i = 8) sits at x = 9.6.
        float perZ = (end.z - startPosition.z) / pointNum;
        float perX = (end.x - startPosition.x) / pointNum;

        for (int i = 1; i < pointNum - 1; i++)
        {
            Vector3 point = new Vector3(startPosition.x + perX * i * 1.2f, orginal, startPosition.z + perZ * i * 1.2f);
            float hight = Random.Range(0f, 0.3f);
            // This returns 1 or 2 with equal odds, choosing whether the point rises or drops by up
            // to 0.3 from the base height.
            int maxOrMin = Random.Range(1, 3);
            if (maxOrMin == 1)
            {
                //max
                point.y = point.y + hight;

            }
            else if (maxOrMin == 2)
            {
                //min 
                point.y = point.y - hight;

            }

            // Points more than 5 units from the base height are reset to the base height.
            if (point.y < orginal - 5)
            {
                point.y = orginal;
            }
            if (point.y > orginal + 5)
            {
                point.y = orginal;
            }
            positions[i] = point;
        }




    }

}
