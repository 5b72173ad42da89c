using UnityEngine;

/// <summary>
/// The gun turret of the chase vehicle: the chase weapon is mounted on it and it turns with the
/// battle camera, which calls RotateGun every frame.
/// </summary>
public class MachineGunController : MonoBehaviour
{
	public static MachineGunController Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public static void RotateGun(Vector3 forward)
	{
		if (Instance != null && forward.sqrMagnitude > 0)
		{
			Instance.transform.rotation = Quaternion.LookRotation(forward);
		}
	}
}
