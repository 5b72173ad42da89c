/*
 * Drives a third-person PVE camera that orbits the local player and takes its look input from the
 * "CameraMoveEvent" dispatcher event. Input goes through SetBaseCameraRotation, which wraps and
 * clamps yaw and pitch, and then into _rotation. LateUpdate applies _rotation each frame, either
 * by orbiting the player or, while the player is standing, by turning the player and placing the
 * camera behind it. Update eases the offsets, FOV and shake toward their targets, and weapon punch
 * is added to the final angles. Init must run after Awake before the camera moves, and
 * CalculateInterpolationParams temporarily takes over with a timed glide.
 */
using UnityEngine;

public class PVECameraController : MonoBehaviour
{
	#region property & field
	public float DistanceOffset = 2f;
	public float VerticalOffset = 1f;
	public float HorizontalOffset = 1f;
	public float DistanceOffsetStep = 1f;
	public float VerticalOffsetStep = 1f;
	public float HorizontalOffsetStep = 1f;
	public float DefaultFOV = 60f;
	public float StandFOV = 30f;
	public float SniperFOV = 10f;
	public float SensitivityX = 8f;
	public float SensitivityY = 8f;
	public float FOVChangeDuration = 0.3f;
	/// <summary>
	/// Yaw and pitch limits used by SetBaseCameraRotation; they are replaced whenever SetProperties
	/// or SetFieldSize is called.
	/// </summary>
	private float _minX = -90f;
	private float _maxX = 90f;
	private float _minY = -15f;
	private float _maxY = 15f;
	public bool _bePVPMode = false;
	public float playerAimingTime;
	public float fovScale = 1.48f;

	private Camera _core;
	private Camera _uiCamera;
	private Vector2 _baseRotation;
	private Vector2 _rotation;
	/// <summary>
	/// Centre yaw for the current position: the wrap window and the non-PvP yaw limits are measured
	/// from it.
	/// </summary>
	private float _cameraYaw;
	private float _waggleDeltaX;
	private float _waggleDeltaY;
	private float _pitchStep;
	private float _yawStep;
	private float _currentYaw;
	private float _desireYaw;
	private float _currentPitch;
	private float _desirePitch;
	private bool _positionDirty;
	private Vector3 _oldPosition;
	private Vector3 _desirePosition;
	private Vector3 _positionStep;
	/// <summary>
	/// When set to BackTo, the yaw wrap window in SetBaseCameraRotation becomes [_cameraYaw-90,
	/// _cameraYaw+270) instead of ±180 around _cameraYaw.
	/// </summary>
	private PlayerTowards towards;
	private float _currentDistanceOffset;
	private float _currentVerticalOffset;
	private float _currentHorizontalOffset;
	private bool _onChangeFOV;
	private float _desiredFOV;
	private float _fovStep;
	private float _minShakePitch;
	private int _shakeFrequency;
	private float _shakeFator;
	private float _shakeStartTime;
	private float _currentMaxShakePitch;
	private float _currentShakePitchOffset;
	private bool _onShake;
	private Vector3 _weaponPunchAngle;
	private Vector3 _weaponPunchAngleRecover;
	private bool _lockCamera;
	private static PVECameraController instance;
	private ActionController _player;
	private bool _onCloseUp;
	private bool _isInited;
	private Vector3 _playerEulerAngles = Vector3.zero;

	public Camera Core
	{
		get { return _core; }
	}

	public Camera UICamera
	{
		get { return _uiCamera; }
	}

	public Vector2 Rotation
	{
		get { return _rotation; }
	}

	public float CurrentDistanceOffset
	{
		get { return _currentDistanceOffset; }
	}

	public float CurrentVerticalOffset
	{
		get { return _currentVerticalOffset; }
	}

	public float CurrentHorizontalOffset
	{
		get { return _currentHorizontalOffset; }
	}

	public float FovStep
	{
		get { return _fovStep; }
	}

	public bool OnShake
	{
		get { return _onShake; }
	}

	public Vector3 WeaponPunchAngle
	{
		get { return _weaponPunchAngle; }
		set { _weaponPunchAngle = value; }
	}

	public float PunchShakeFactor
	{
		set { _punchFactor = value; }
	}

	public static PVECameraController Instance
	{
		get { return instance; }
	}

	public bool OnCloseUp
	{
		get { return _onCloseUp; }
		set { _onCloseUp = value; }
	}

	/// <summary>
	/// Only the first controller becomes the singleton; a later one destroys just this component,
	/// never registers the event, and so is skipped by OnDestroy.
	/// </summary>
	void Awake()
	{
		if (null == instance)
		{
			instance = this;
		}
		else
		{
			Destroy(this);
			return;
		}

		_core = GetComponent<Camera>();

		GameObject uiCamera = Instantiate(ResManager.GetInstance().Load("Prefabs/uiCamera")) as GameObject;
		uiCamera.name = "UI_Camera";
		_uiCamera = uiCamera.GetComponent<Camera>();

		// Copies the main camera's z onto the spawned UI camera, leaving its x and y as the prefab
		// set them.
		Vector3 uiPos = _uiCamera.transform.position;
		uiPos.z = _core.transform.position.z;
		_uiCamera.transform.position = uiPos;

		RegEvent();
	}

	public Vector3 EyeAngles()
	{
		return transform.eulerAngles;
	}

	void OnDestroy()
	{
		// Only the registered singleton clears the static instance and unregisters, so a destroyed
		// duplicate cannot remove the live handler.
		if (instance != this)
		{
			return;
		}

		instance = null;

		UnRegEvent();
	}

	void RegEvent()
	{
		EventDispatcher.RegEvent("CameraMoveEvent", HandleCameraMoveEvent);
	}

	void UnRegEvent()
	{
		EventDispatcher.UnRegEvent("CameraMoveEvent", HandleCameraMoveEvent);
	}
	#endregion

	/// <summary>
	/// Requires the local player to be an ActionController, because the cast throws otherwise;
	/// _player must be set before SetCameraOffset(..., true) reads its transform.
	/// </summary>
	public void Init(float angleOffset = 0f)
	{
		_isInited = true;

		_player = (ActionController)Ixvovik.ActorManager.Instance.LocalPlayer;
		transform.position = _player.transform.position;
		_core.fieldOfView = DefaultFOV;
		transform.eulerAngles = new Vector3(0f, angleOffset, 0f);

		SetCameraOffset(DistanceOffset, HorizontalOffset, VerticalOffset, true);
	}

	private object[] HandleCameraMoveEvent(bool hasCallback, object[] options)
	{
		// options[0] must be a Vector2. Below 15° FOV, as with SniperFOV 10, input is scaled by
		// 0.2 instead of 1.5 for finer aim.
		Vector2 delta = (Vector2)options[0];
		float rate = 1.5f;

		if (_core.fieldOfView < 15)
		{
			rate = 0.2f;
		}

		HandleCameraMoveEvent(GlobalMiscData.Instance.Sensitivity * delta.x * rate, GlobalMiscData.Instance.Sensitivity * delta.y * rate);

		return null;
	}

	private void HandleCameraMoveEvent(float deltaX, float deltaY)
	{
		// The aiming time is stamped even while the camera is locked, so it records input rather
		// than actual movement.
		playerAimingTime = Time.time;
		if (_lockCamera)
		{
			return;
		}
		// With SensitivityX 8 the step is delta×0.16; a delta of 10 turns yaw by 1.6° before the
		// limits are applied.
		SetBaseCameraRotation(_baseRotation.x + deltaX * 2 * SensitivityX / 100f, _baseRotation.y + deltaY * 2 * SensitivityY / 100f);
	}

	public void SetProperties(CameraProperty property, bool setCamera = false)
	{
		_minX = property.minX;
		_minY = property.minY;
		_maxX = property.maxX;
		_maxY = property.maxY;
		SetCameraOffset(property.distanceOffset, property.horizontalOffset, property.VerticalOffset, setCamera);
	}

	public void SetFieldSize(Bunker bunker, bool setCamera)
	{
		_minX = bunker._cameraProperty.minX;
		_maxX = bunker._cameraProperty.maxX;
		_minY = bunker._cameraProperty.minY;
		_maxY = bunker._cameraProperty.maxY;
		towards = bunker.towards;
		SetCameraOffset(bunker._cameraProperty.distanceOffset, bunker._cameraProperty.horizontalOffset, bunker._cameraProperty.VerticalOffset, setCamera);
		_cameraYaw = bunker.CameraYaw;

		// eulerAngles.x comes back in 0..360, so 350 becomes -10; it is then negated because this
		// class treats positive pitch as looking up.
		float pitch = transform.eulerAngles.x;

		if (pitch > 180f)
		{
			pitch -= 360f;
		}

		SetBaseCameraRotation(transform.eulerAngles.y, -1f * pitch);

		// Unlike the CameraProperty overload, this one repositions the camera immediately instead
		// of waiting for LateUpdate.
		RefreshCamera(_rotation.x, _rotation.y);

	}

	public void SetFieldSize(CameraProperty _property, float _yaw, bool setCamera)
	{
		_minX = _property.minX;
		_maxX = _property.maxX;
		_minY = _property.minY;
		_maxY = _property.maxY;
		SetCameraOffset(_property.distanceOffset, _property.horizontalOffset, _property.VerticalOffset, setCamera);
		_cameraYaw = _yaw;
		float pitch = transform.eulerAngles.x;

		if (pitch > 180f)
		{
			pitch -= 360f;
		}

		SetBaseCameraRotation(transform.eulerAngles.y, -1f * pitch);
	}

	public void SetDistanceOffset(float distance)
	{
		SetCameraOffset(distance, HorizontalOffset, VerticalOffset, false);
		RefreshCamera(_rotation.x, _rotation.y);
	}

	public void SetStanddCameraDistanceOffset(bool stand)
	{
		// The field itself is changed: stand subtracts 1.5 (2 becomes 0.5) and otherwise adds 1.5,
		// so repeated calls with the same value keep accumulating.
		float distance = stand ? DistanceOffset -= 1.5f : DistanceOffset += 1.5f;
		SetCameraOffset(distance, HorizontalOffset, VerticalOffset, false);
		RefreshCamera(_rotation.x, _rotation.y);
	}

	private void SetCameraOffset(float distanceOffset, float horizontalOffset, float verticalOffset, bool setCamera)
	{
		// The snap path zeroes the steps and places the camera at once, along the camera's forward
		// but the player's right and up.
		if (setCamera)
		{
			DistanceOffset = distanceOffset;
			HorizontalOffset = horizontalOffset;
			VerticalOffset = verticalOffset;

			_currentDistanceOffset = DistanceOffset;
			_currentHorizontalOffset = HorizontalOffset;
			_currentVerticalOffset = VerticalOffset;

			DistanceOffsetStep = 0f;
			HorizontalOffsetStep = 0f;
			VerticalOffsetStep = 0f;
			transform.position = _player.transform.position;
			transform.position -= transform.forward * _currentDistanceOffset;
			transform.position += _player.transform.right * _currentHorizontalOffset;
			transform.position += _player.transform.up * _currentVerticalOffset;
			return;
		}

		// The steps are per second, so each offset arrives after about FOVChangeDuration; going
		// from 2 to 3.5 over 0.3 s gives 5 units/s in UpdateOffset.
		DistanceOffsetStep = Mathf.Abs(distanceOffset - _currentDistanceOffset) / FOVChangeDuration;
		HorizontalOffsetStep = Mathf.Abs(horizontalOffset - _currentHorizontalOffset) / FOVChangeDuration;
		VerticalOffsetStep = Mathf.Abs(verticalOffset - _currentVerticalOffset) / FOVChangeDuration;

		DistanceOffset = distanceOffset;
		HorizontalOffset = horizontalOffset;
		VerticalOffset = verticalOffset;
	}

	public void SetBaseCameraRotation(float yaw, float pitch)
	{
		float yawLocal = _cameraYaw;

		float angle1 = 180;
		float angle2 = 180;

		// The wrap loops bring yaw into the window around _cameraYaw, so with _cameraYaw 0 a yaw
		// of 370 becomes 10 before clamping.
		if (towards == PlayerTowards.BackTo)
		{
			angle1 = 90;
			angle2 = 270f;
		}

		while (yaw < _cameraYaw - angle1)
		{
			yaw += 360f;
		}

		while (yaw >= _cameraYaw + angle2)
		{
			yaw -= 360f;
		}

        if (!GlobalMiscData.Instance.isPVPGame())
        {
            bool isMultiplayer = false;
            if (!isMultiplayer)
            {
                // When yaw lies outside both limits, it snaps to the limit with the larger cosine
                // of the angular gap. With limits ±90, a yaw of 170 gives gaps of 260 and 80, so
                // it goes to +90.
                float dis1 = yaw - (yawLocal + _minX);
                float dis2 = yaw - (yawLocal + _maxX);

                if (dis1 < 0 && dis2 < 0 || dis1 > 0 && dis2 > 0)
                {
                    float cos1 = Mathf.Cos(dis1 * Mathf.PI / 180f);
                    yaw = Mathf.Cos(dis2 * Mathf.PI / 180f) < cos1 ? yawLocal + _minX : yawLocal + _maxX;
                }
            }
            
        }
        
		// Outside PvP the final clamp is against _minX/_maxX offset by _cameraYaw, so it agrees with
		// the nearer-limit snap above; PvP bunkers give their limits as raw angles.
		if (GlobalMiscData.Instance.isPVPGame())
			yaw = Mathf.Clamp(yaw, _minX, _maxX);
		else
			yaw = Mathf.Clamp(yaw, _cameraYaw + _minX, _cameraYaw + _maxX);
		// Pitch limits are absolute in both modes.
		pitch = Mathf.Clamp(pitch, _minY, _maxY);

		_baseRotation.Set(yaw, pitch);

		// Passing false makes the current rotation update even when there is no pending waggle, so
		// _rotation always follows the new base.
		UpdateCurrentRotation(false);
	}

	private void UpdateCurrentRotation(bool isCheck)
	{
		// Update passes true so that _rotation is only rebuilt when a waggle is pending. The
		// waggle is used once and then zeroed, so it is an offset for a single frame.
		if (isCheck && Mathf.Abs(_waggleDeltaX) < 0.0001 && Mathf.Abs(_waggleDeltaY) < 0.0001)
		{
			return;
		}

		_rotation.Set(_baseRotation.x + _waggleDeltaX, Mathf.Clamp(_baseRotation.y + _waggleDeltaY, _minY, _maxY));

		_waggleDeltaX = 0f;
		_waggleDeltaY = 0f;
	}

	private Vector3 GetEulerAngles(float yaw, float pitch)
	{
		// Punch is scaled by zoom: at 30° FOV with DefaultFOV 60 and fovScale 1.48 it is 0.74. A
		// shake or a sniper master weapon forces 1.
		float punchAngleFactor = _onShake ? 1f : (_core.fieldOfView / DefaultFOV * fovScale);


		if (Ixvovik.ActorManager.Instance != null && Ixvovik.ActorManager.Instance.LocalPlayer != null && Ixvovik.ActorManager.Instance.LocalPlayer._aiAgent._weaponManager.MasterWeapon.IsSnipeGun())
		{
			punchAngleFactor = 1f;
		}

		// Pitch is negated into Unity's x angle, where positive x looks down, and the shake offset
		// is added on that axis.
		Vector3 euler = new Vector3(-pitch + _currentShakePitchOffset, yaw, 0f) + _weaponPunchAngle * _punchFactor * punchAngleFactor;

		if (euler.x > 180f)
		{
			euler.x -= 360f;
		}

		return euler;
	}

	public void RefreshCamera(float yaw, float pitch)
	{
		Vector3 originEuler = transform.eulerAngles;

		if (originEuler.x > 180f)
		{
			originEuler.x -= 360f;
		}
       
		Vector3 euler = GetEulerAngles(yaw, pitch);
		// The rotation must be set before the position lines, because they read the camera's new
		// forward, up and right to orbit the player.
		transform.eulerAngles = euler;

		transform.position = _player.transform.position;
		transform.position -= transform.forward * _currentDistanceOffset;
		transform.position += transform.up * _currentVerticalOffset;
		transform.position += transform.right * _currentHorizontalOffset;
	}

	private void UpdateOffset()
	{
		if (!NeedRefreshCamera())
		{
			return;
		}

		// Each offset moves toward its target by its step×deltaTime and snaps to the target when
		// it would overshoot.
		if (_currentDistanceOffset > DistanceOffset)
		{
			_currentDistanceOffset -= DistanceOffsetStep * Time.deltaTime;

			if (_currentDistanceOffset < DistanceOffset)
			{
				_currentDistanceOffset = DistanceOffset;
			}
		}
		else if (_currentDistanceOffset < DistanceOffset)
		{
			_currentDistanceOffset += DistanceOffsetStep * Time.deltaTime;

			if (_currentDistanceOffset > DistanceOffset)
			{
				_currentDistanceOffset = DistanceOffset;
			}
		}

		if (_currentHorizontalOffset > HorizontalOffset)
		{
			_currentHorizontalOffset -= HorizontalOffsetStep * Time.deltaTime;

			if (_currentHorizontalOffset < HorizontalOffset)
			{
				_currentHorizontalOffset = HorizontalOffset;
			}
		}
		else if (_currentHorizontalOffset < HorizontalOffset)
		{
			_currentHorizontalOffset += HorizontalOffsetStep * Time.deltaTime;

			if (_currentHorizontalOffset > HorizontalOffset)
			{
				_currentHorizontalOffset = HorizontalOffset;
			}
		}

		if (_currentVerticalOffset > VerticalOffset)
		{
			_currentVerticalOffset -= VerticalOffsetStep * Time.deltaTime;

			if (_currentVerticalOffset < VerticalOffset)
			{
				_currentVerticalOffset = VerticalOffset;
			}
		}
		else if (_currentVerticalOffset < VerticalOffset)
		{
			_currentVerticalOffset += VerticalOffsetStep * Time.deltaTime;

			if (_currentVerticalOffset > VerticalOffset)
			{
				_currentVerticalOffset = VerticalOffset;
			}
		}
	}

	public bool NeedRefreshCamera()
	{
		// A tolerance of 0.001 ends the transition; until then LateUpdate repositions the camera
		// through RefreshCamera.
		return Mathf.Abs(_currentDistanceOffset - DistanceOffset) > 0.001 || Mathf.Abs(_currentHorizontalOffset - HorizontalOffset) > 0.001 || Mathf.Abs(_currentVerticalOffset - VerticalOffset) > 0.001;
	}

	private void PreUpdateStandedPlayer(float yaw, float pitch)
	{
		// The player gets the camera's full yaw and pitch first, so UpdateStandedPlayer can place
		// the camera using the player's own axes.
		Vector3 euler = GetEulerAngles(yaw, pitch);
		_playerEulerAngles.Set(euler.x, euler.y, 0f);

		_player.transform.eulerAngles = _playerEulerAngles;
	}

	private void UpdateStandedPlayer()
	{
		transform.position = _player.transform.position;
		transform.position -= _player.transform.forward * _currentDistanceOffset;
		transform.position += _player.transform.up * _currentVerticalOffset;
		transform.position += _player.transform.right * _currentHorizontalOffset;
		transform.eulerAngles = _playerEulerAngles;
	}

	private void PostUpdateStandedPlayer()
	{
		// The player is then re-aimed at a point 7 units in front of the camera, with the aim
		// vector lowered by 1.5 on y.
		Vector3 targetPos = _core.transform.position + _core.transform.forward * 7;
		
		targetPos -= _player.transform.position;
		targetPos.y -= 1.5f;
	
		
		_player.transform.eulerAngles = Quaternion.LookRotation(targetPos).eulerAngles;

	}

	private void RotateCamera(float yaw, float pitch)
	{
		// A standing, living player is turned with the camera; a dead player or one that is not
		// standing only has the camera orbit it.
		if (_player._aiAgent.IsStand())
		{
			if (_player.IsAlived)
			{
				PreUpdateStandedPlayer(yaw, pitch);
				UpdateStandedPlayer();
				PostUpdateStandedPlayer();
			}
			else
			{
				RefreshCamera(yaw, pitch);
			}
		}
		else
		{
			RefreshCamera(yaw, pitch);
		}
	}
	#region update
	void Update()
	{
	 
		UpdateCurrentRotation(true);
		UpdateOffset();
		UpdateFOV();
		UpdateShake();
	}

	void LateUpdate()
	{
		if (_lockCamera)
		{
			return;
		}

		if (_isInited)
		{
			// Priority order: a scripted glide first, then an offset transition, and only after
			// those the normal per-frame rotation.
			if (RotationDirty)
			{
				UpdateRotation();
			}
			else if (NeedRefreshCamera())
			{
				RefreshCamera(_rotation.x, _rotation.y);
			}
			else
			{
				RotateCamera(_rotation.x, _rotation.y);
			}
		}

		Debug.DrawLine(transform.position, transform.forward * 999, Color.red); 
		// The early return on lock also skips this gun rotation.
		MachineGunController.RotateGun(transform.forward);
	}

	private void UpdateRotation()
	{
		if (!RotationDirty)
		{
			return;
		}

		float pitchLocal = _currentPitch;
		float yawLocal = _currentYaw;
		Vector3 position = Instance.transform.position;

		if (_positionDirty)
		{
			float distance = (_oldPosition - _desirePosition).magnitude;

			// Position advances by its per-second step until it has moved as far as the
			// start-to-target distance, then snaps to the target.
			if ((position - _oldPosition).magnitude < distance)
			{
				position += _positionStep * Time.deltaTime;

				if ((position - _oldPosition).magnitude > distance)
				{
					position = _desirePosition;
					_positionDirty = false;
				}
			}
		}

		Instance.transform.position = position;

		if (Mathf.Abs(_pitchStep) > 0.001f)
		{
			// The step already carries the sign of the difference, so both branches add it;
			// crossing the target snaps the value and zeroes the step.
			if (pitchLocal < _desirePitch)
			{
				pitchLocal += _pitchStep * Time.deltaTime;

				if (pitchLocal > _desirePitch)
				{
					pitchLocal = _desirePitch;
					_pitchStep = 0f;
				}
			}
			else if (pitchLocal > _desirePitch)
			{
				pitchLocal += _pitchStep * Time.deltaTime;

				if (pitchLocal < _desirePitch)
				{
					pitchLocal = _desirePitch;
					_pitchStep = 0f;
				}
			}
			else
			{
				_pitchStep = 0f;
			}
		}

		if (Mathf.Abs(_yawStep) > 0.001f)
		{
			if (yawLocal < _desireYaw)
			{
				yawLocal += _yawStep * Time.deltaTime;

				if (yawLocal > _desireYaw)
				{
					yawLocal = _desireYaw;
					_yawStep = 0f;
				}
			}
			else if (yawLocal > _desireYaw)
			{
				yawLocal += _yawStep * Time.deltaTime;

				if (yawLocal < _desireYaw)
				{
					yawLocal = _desireYaw;
					_yawStep = 0f;
				}
			}
			else
			{
				_yawStep = 0f;
			}
		}

		_currentPitch = pitchLocal;
		_currentYaw = yawLocal;

		// When the glide finishes, its final angles become the new base rotation, with pitch
		// negated, so player input continues from there.
		if (Mathf.Abs(_pitchStep) < 0.001f && Mathf.Abs(_yawStep) < 0.001f && !_positionDirty)
		{
			if (_currentPitch > 180)
			{
				_currentPitch -= 360;
			}

			SetBaseCameraRotation(yawLocal, -pitchLocal);
		}

		transform.eulerAngles = new Vector3(_currentPitch, _currentYaw, transform.eulerAngles.z);
	}

	private void UpdateFOV()
	{
		if (Mathf.Abs(_fovStep) < 0.001)
		{
			return;
		}

		// A positive step widens the view; the FOV snaps to the target once it passes it, and the
		// step is then cleared.
		if (_fovStep > 0)
		{
			_core.fieldOfView += _fovStep * Time.deltaTime;
			if (_core.fieldOfView <= _desiredFOV)
			{
				return;
			}
			_core.fieldOfView = _desiredFOV;
		}
		else
		{
			_core.fieldOfView += _fovStep * Time.deltaTime;
			if (_core.fieldOfView >= _desiredFOV)
			{
				return;
			}
			_core.fieldOfView = _desiredFOV;
		}

		_fovStep = 0f;
		_onChangeFOV = false;
	}

	/// <summary>
	/// The shake amplitude is multiplied by factor once per 1/frequency seconds and stops when it
	/// drops below minPitch; for example 4° with factor 0.5 and min 1 stops after the third decay.
	/// </summary>
	public void ShakeCamera(float maxPitch, float minPitch, int frequency, float factor)
	{
		_minShakePitch = minPitch;

		_shakeFrequency = frequency;
		_shakeFator = factor;
		_shakeStartTime = Time.time;
		_currentMaxShakePitch = maxPitch;
		_onShake = true;
	}

	private void UpdateShake()
	{
		if (!_onShake)
		{
			return;
		}

		float duration = Time.time - _shakeStartTime;

		if (duration > 1f / _shakeFrequency)
		{
			_shakeStartTime = Time.time;
			_currentMaxShakePitch *= _shakeFator;
			if (_currentMaxShakePitch < _minShakePitch)
			{
				_onShake = false;
				_currentShakePitchOffset = 0f;
				return;
			}
		}

		// duration restarts after each decay, so the offset rises along sin from zero again within
		// each period.
		_currentShakePitchOffset = Mathf.Sin(duration) * _currentMaxShakePitch;
	}

	public void ChangeFOV(float fov, bool manual = false, float manualTime = 1f)
	{
		if (_onCloseUp)
		{
			return;
		}

		// Requests matching the current target are ignored; during a close-up every request is
		// ignored.
		if (_onChangeFOV || (Mathf.Abs(fov - _desiredFOV) <= 0.001))
		{
			return;
		}

		_desiredFOV = fov;

		if (manual && manualTime > 0.01)
		{
			// The step is per second: going from 60 to 30 over 0.3 s gives -100°/s. A manual time
			// also replaces FOVChangeDuration, which changes the timing of later offset
			// transitions.
			_fovStep = (_desiredFOV - _core.fieldOfView) / manualTime;
			FOVChangeDuration = manualTime;
		}
		else
		{
			_fovStep = (_desiredFOV - _core.fieldOfView) / FOVChangeDuration;
		}
	}
	#endregion

	#region punch & waggle

	/// <summary>
	/// Spring-damper constants for the weapon punch, and the multiplier applied to punch in
	/// GetEulerAngles.
	/// </summary>
	private float _punchDamping = 5f;
	private float _punchSpring = 20f;
	private float _punchFactor = 1f;

	public void SetPunchStringFactor(float damping, float spring)
	{
		_punchDamping = damping;
		_punchSpring = spring;
	}

	public void SetPunchShakeFactor(float factor)
	{
		PunchShakeFactor = factor;
	}

	public void RecoverPunchAngle()
	{
		if (_weaponPunchAngle.magnitude <= 0.001 && _weaponPunchAngleRecover.magnitude <= 0.001)
		{
			return;
		}

		// The punch is integrated from its velocity; a positive x (downward) clears the punch and
		// the x velocity, so the kick settles only from the upward side.
		_weaponPunchAngle += _weaponPunchAngleRecover * Time.deltaTime;

		if (_weaponPunchAngle.x > 0)
		{
			_weaponPunchAngle.x = 0;
			_weaponPunchAngle.y = 0;
			_weaponPunchAngle.z = 0;
			_weaponPunchAngleRecover.x = 0;
		}

		// With damping 5 and deltaTime 0.02 the velocity keeps 0.9 of its value, and the spring
		// pulls back 20×0.02=0.4 of the angle, capped at 2.
		float damping = 1f - _punchDamping * Time.deltaTime;

		if (damping < 0f)
		{
			damping = 0f;
		}

		_weaponPunchAngleRecover *= damping;
		_weaponPunchAngleRecover -= _weaponPunchAngle * Mathf.Clamp(_punchSpring * Time.deltaTime, 0f, 2f);

		_weaponPunchAngle.x = Mathf.Clamp(_weaponPunchAngle.x, -89, 89);
		_weaponPunchAngle.y = Mathf.Clamp(_weaponPunchAngle.y, -179, 179);
		_weaponPunchAngle.z = Mathf.Clamp(_weaponPunchAngle.z, -89, 89);
	}

	public void WaggleCamera(float deltaX, float deltaY)
	{
		// Read once by UpdateCurrentRotation and then reset, so it must be set again every frame
		// to keep an offset.
		_waggleDeltaX = deltaX;
		_waggleDeltaY = deltaY;
	}

	#endregion
	public bool IsLock
	{
		get { return _lockCamera; }
	}
	public void LockCamera()
	{
		// While locked, input is dropped and LateUpdate moves nothing, but Update still eases
		// offsets, FOV and shake.
		_lockCamera = true;
	}

	public void UnLockCamera()
	{
		_lockCamera = false;
	}

	private bool RotationDirty
	{
		// True while a scripted glide from CalculateInterpolationParams is still running.
		get { return Mathf.Abs(_pitchStep) > 0.001f || Mathf.Abs(_yawStep) > 0.001f || _positionDirty; }
	}

	public void CalculateInterpolationParams(Vector3 playerPosition, Vector3 targetPosition, int direction, float duration)
	{
		// The final pose is computed first, and its desired angles and position are then fed in as
		// glide targets over duration seconds.
		CalculateFinalParams(_currentDistanceOffset, _currentHorizontalOffset, _currentVerticalOffset, playerPosition, targetPosition, direction);
		CalculateInterpolationParams(_desirePitch, _desireYaw, _desirePosition, duration);
	}

	private void CalculateFinalParams(float distanceOffset, float horizontalOffset, float VerticalOffset, Vector3 playerPosition, Vector3 targetPosition, int direction)
	{
		float offset = 0;
		float offsetAngle = 0f;

		Vector3 toCamera = transform.position;
		Vector3 forward = transform.forward;
		targetPosition.y += offset;
		Quaternion rotation = Quaternion.LookRotation(forward);

		// Each of the 8 passes rotates the camera about the player so that its forward points at
		// the target, then repeats, because moving the camera changes the direction to the target.
		for (int i = 0; i < 8; i++)
		{
			Vector3 ctp = toCamera - playerPosition;
			Vector3 ctt = targetPosition - toCamera;

			if (Mathf.Abs(Vector3.Angle(forward, ctt)) >= offsetAngle)
			{
				rotation = Quaternion.FromToRotation(forward, ctt);

				if (direction == 1)
				{
					rotation.eulerAngles = new Vector3(rotation.eulerAngles.x, rotation.eulerAngles.y - offsetAngle, rotation.eulerAngles.z);
				}
				else if (direction == 0)
				{
					rotation.eulerAngles = new Vector3(rotation.eulerAngles.x, rotation.eulerAngles.y + offsetAngle, rotation.eulerAngles.z);
				}
				toCamera = playerPosition + rotation * ctp;
				forward = rotation * forward;
				rotation = Quaternion.LookRotation(forward);
			}
			else
			{
				break;
			}
		}

		float degreeX = rotation.eulerAngles.x;

		if (degreeX > 180)
		{
			degreeX -= 360;
		}

		_desirePitch = degreeX;

		float degreeY = rotation.eulerAngles.y;

		_desireYaw = degreeY;
        if (_desireYaw < 0)
        {
            _desireYaw += 360;
        }

		// The basis is built from the final forward and world up, and the offsets are applied in
		// it from the local player's position.
		Vector3 f = forward.normalized;
		Vector3 r = Vector3.Cross(Vector3.up, f);
		Vector3 u = Vector3.Cross(f, r);

		_desirePosition = Ixvovik.ActorManager.Instance.LocalPlayer.gameObject.transform.position - f * distanceOffset + u * VerticalOffset + r * horizontalOffset;
	}

	private void CalculateInterpolationParams(float newPitch, float newYaw, Vector3 newPosition, float duration)
	{
		Vector3 position = transform.position;
		_oldPosition = transform.position;

		if (position != _desirePosition)
		{
			_positionDirty = true;
			_positionStep = (newPosition - position) / duration;
		}
		else
		{
			_positionDirty = false;
		}

		float pitch = transform.eulerAngles.x;
		if (pitch > 180)
		{
			pitch -= 360;
		}
		float yaw = transform.eulerAngles.y;

		_currentPitch = pitch;
		_desirePitch = newPitch;
		// The steps are per second, so pitch, yaw and position all reach their targets after about
		// duration seconds.
		_pitchStep = (_desirePitch - pitch) / duration;

		_currentYaw = yaw;
		_desireYaw = newYaw;
		_yawStep = (_desireYaw - yaw) / duration;
	}
}
