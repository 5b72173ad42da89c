/*
 * Runs an elevator's fall after it dies. OnDead stops normal movement, kills the passengers, turns
 * on AutoRotate and records a start time. LateUpdate then moves the elevator toward dropPoint each
 * frame instead of running its base update. The fall ends within 0.1 units above the drop point or
 * after maxDropTime. Then the crash mesh, effect and camera shake play, and Disapear is invoked
 * four seconds later.
 */
using UnityEngine;

public class ElevatorController : VehicleController
{
    public WayPoint dropPoint;

    public float maxDropTime;

    public float dropSpeed = 0.02f;

    private Vector3 _dropVector;

    private Vector3 _dropDirect;

    /// <summary>
    /// Zero means the elevator is not falling. OnDead sets it to Time.time and OnDropped resets it.
    /// </summary>
    private float _dropStartTime;

    public ElevatorController()
    {
    }

    protected override void Awake()
    {
        base.Awake();
        this.RotateSelf(false);
    }

    private void RotateSelf(bool bRotate)
    {
        AutoRotate component = base.GetComponent<AutoRotate>();
        if (null != component)
        {
            component.enabled = bRotate;
        }
    }

    public override void OnDead()
    {
        this._moveAgent.Disable();
        this.vehicle.LeaveAllPassengers();
        this.RotateSelf(true);
        this._dropStartTime = Time.time;
        this._dropVector = this.dropPoint.GetPosition();
        this._dropDirect = (this._dropVector - base.transform.position).normalized;
        this.PlayCrashAudio();
    }

    private void OnDropped()
    {
        this._dropStartTime = 0f;
        this.RotateSelf(false);
        if (this.normalMesh != null && this.crashMesh != null)
        {
            this.normalMesh.SetActive(false);
            this.crashMesh.SetActive(true);
        }
        if (this.crashEffect != null)
        {
            this.crashEffect.SetActive(true);
        }
        PVECameraController.Instance.ShakeCamera(6f, 0.5f, 6, 0.7f);
        // Invoke finds the method by name string, so renaming Disapear leaves this call doing
        // nothing.
        base.Invoke("Disapear", 4f);
    }

    private void OnDropping()
    {
        if ((base.transform.position - this._dropVector).y >= 0.1f)
        {
            base.transform.position = base.transform.position + this._dropDirect * this.dropSpeed;
            // Speed grows by its own fraction of the frame time, for example 0.02 becomes 0.0204
            // after a 0.02 second frame. The position step itself is per frame and is not scaled
            // by time.
            this.dropSpeed = this.dropSpeed + this.dropSpeed * Time.deltaTime;
        }
        else
        {
            this.OnDropped();
        }
    }

    protected override void LateUpdate()
    {
        if (this._dropStartTime <= 0f)
        {
            base.LateUpdate();
        }
        else if (Time.time - this._dropStartTime <= this.maxDropTime)
        {
            this.OnDropping();
        }
        else
        {
            this.OnDropped();
        }
    }
}
