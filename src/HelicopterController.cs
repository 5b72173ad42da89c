/*
 * When the vehicle dies, the helicopter leaves base.LateUpdate and falls toward dropPoint, with a
 * nonzero _dropStartTime marking the falling state. It moves each frame at a growing speed until
 * it is less than 0.1 units above the drop point or maxDropTime passes. Then it shows the crash
 * visuals, shakes the camera and calls Disapear four seconds later.
 */
using UnityEngine;

public class HelicopterController : VehicleController
{
    public WayPoint dropPoint;
    public float maxDropTime;
    public float dropSpeed = 0.02f;

    Vector3 _dropVector;
    Vector3 _dropDirect;
    float _dropStartTime = 0;

	protected override void Awake()
	{
		base.Awake();
        RotateSelf(false);
	}

    void RotateSelf(bool bRotate)
    {
        AutoRotate self = GetComponent<AutoRotate>();
        if(null != self)
            self.enabled = bRotate;
    }

    public override void OnDead()
    {
        _moveAgent.Disable();
        vehicle.LeaveAllPassengers();

        RotateSelf(true);
        _dropStartTime = Time.time;
        _dropVector = dropPoint.GetPosition();
        // The direction is taken once at death, so the fall is a straight line.
        _dropDirect = (_dropVector - transform.position).normalized;

        PlayCrashAudio();
    }

    void OnDropping()
    {
        if ((transform.position - _dropVector).y >= 0.1f)
        {
            transform.position += _dropDirect * dropSpeed;
            // Speed grows by its own share each frame: 0.02 with a deltaTime of 0.02 becomes
            // 0.0204.
            dropSpeed += dropSpeed * Time.deltaTime;
        }
        else
        {
            OnDropped();
        }
    }

	void OnDropped()
	{
		// Clearing the timestamp sends LateUpdate back to base.LateUpdate.
		_dropStartTime = 0;
		RotateSelf(false);

		if (normalMesh != null && crashMesh != null)
		{
			normalMesh.SetActive(false);
			crashMesh.SetActive(true);
		}

		if (crashEffect != null)
			crashEffect.SetActive(true);

		PVECameraController.Instance.ShakeCamera(6f, 0.5f, 6, 0.7f);

        Invoke("Disapear", 4f);
	}

    protected override void LateUpdate()
    {
        if (_dropStartTime > 0)
        {
            if (Time.time - _dropStartTime > maxDropTime)
            {
                OnDropped();
                return;
            }
            OnDropping();
        }
        else
        {
            base.LateUpdate();
        }
    }
}
