/*
 * Spins the object each frame about one local axis while autoRotate is set, at rotateSpeed degrees
 * per second scaled by frame time.
 */
using UnityEngine;

public class AutoRotate : MonoBehaviour
{
    public enum RotateDirection
    {
        X, Y, Z
    }

    public bool autoRotate = false;
    public RotateDirection rotateDirection = RotateDirection.X;
    public float rotateSpeed = 360f;

    // Update is called once per frame
    void Update ()
    {
        if (autoRotate)
        {
            if (rotateDirection == RotateDirection.X)
            {
                // Transform.Rotate works in local space by default; at the default 360 a full turn
                // takes one second.
                transform.Rotate(Vector3.right * rotateSpeed * Time.deltaTime);
            }
            else if (rotateDirection == RotateDirection.Y)
            {
                transform.Rotate(Vector3.up * rotateSpeed * Time.deltaTime);
            }
            else
            {
                // Z is the fallback branch, so any value other than X or Y rotates about forward.
                transform.Rotate(Vector3.forward * rotateSpeed * Time.deltaTime);
            }
        }
    }
}
