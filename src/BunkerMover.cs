/*
 * Moves an AI agent in a straight line to a bunker's cover position, stepping through the Mover
 * states once per Update call. Start copies speeds and durations from the move info and enters
 * pre-move, which turns the agent to face the cover point in a single frame. Moving then steps
 * along a fixed direction, dropping each step onto the building layer, and asks the owner to slide
 * once close enough. On arrival it passes through post-move into crouch, waits slideWalkTime and
 * reports the end to the move agent. Init must run first, because later steps use the agent and
 * its owner.
 */
using UnityEngine;

public class BunkerMover : Mover
{
	[HideInInspector]
	public Bunker moveDestBunker = null;
	[HideInInspector]
	public Vector3 moveStartPoint;
	[HideInInspector]
	public Vector3 moveDestination = Vector3.zero;
	private Vector3 moveDirection = Vector3.zero;
	private float moveNowYaw;
	private float moveDesiredYaw;

	public float moveSpeed = 2f;
	private float preMoveRotateSpeed = 0f;
	public float postMoveRotateSpeed = 180f;
	public float slideDuration = 0.3f;		// the duration of sliding
	private int slideDir = 2;
	private int slideType = -1; 					// 0 = middle-shot sliede, 1 = up-shot slide
	public float slideWalkTime = 0.2f;

	public bool IsSliding
	{
		// True from the moment the slide begins until arrival or Stop resets slideType to -1.
		get { return slideType >= 0; }
	}


	private Ixvovik.AIAgent _owner = null;
	private float startSlideTime;
	private bool slideAnim;

	public override void Init (PVEMoveAgent agent)
	{
		base.Init (agent);
		_owner = agent.Owner;
	}

	public override void Start (PVEMoveAgent.MoveInfo info)
	{
		preMoveRotateSpeed = info.PreMoveRotateSpeed;
		postMoveRotateSpeed = info.PostMoveRotateSpeed;
		moveSpeed = info.MoveSpeed;
		slideDuration = info.SlideDuration;
		slideWalkTime = info.SlideWalkDuration;
		moveDestBunker = info.curBunker;
		OnPreMoveBegin();
	}

	public override void Update ()
	{
		switch(curMoveState)
			{
		case MoveState.MoveState_PreMoving:
			{
				UpdatePreMove();
				break;
			}
		case MoveState.MoveState_Moving:
			{
				UpdateMove();
				break;
			}
		case MoveState.MoveState_PostMoving:
			{
				UpdatePostMove();
				break;
			}
		case MoveState.MoveState_Crouch:
			{
				// slideAnim is cleared on entering crouch, so the first crouch frame records the
				// start time and later frames measure elapsed time against it.
				if(!slideAnim)
				{
					slideAnim = true;
					startSlideTime = Time.time;
				}

				if (Time.time - startSlideTime > slideWalkTime)
				{
					UnMoving();
				}
				break;
			}
		default:
			{
				break;
			}
		}
	}

	/// <summary>
	/// Resets state and slide fields without moving the transform or notifying the agent.
	/// </summary>
	public override void Stop()
	{
		curMoveState = MoveState.MoveState_UnMoving;
		slideType = -1;
		slideDir = 2;
	}

	private void OnPreMoveBegin()
	{
		curMoveState = MoveState.MoveState_PreMoving;
		moveDestination = moveDestBunker.GetCoverPosition();
		moveStartPoint = _moveAgent.CacheTransform.position;
		moveDesiredYaw = Quaternion.LookRotation(moveDestination - _moveAgent.CacheTransform.position).eulerAngles.y;
		moveNowYaw = _moveAgent.CacheTransform.eulerAngles.y;

		if (moveDesiredYaw > 360)
		{
			moveDesiredYaw -= 360;
		}
		else if (moveDesiredYaw < 0)
		{
			moveDesiredYaw += 360;
		}

		// Shifts the target by 360 so its difference from the current yaw stays within 180
		// degrees; current 10 and desired 350 gives desired -10, a 20 degree turn instead of 340.
		if (moveDesiredYaw > moveNowYaw)
		{
			if (moveDesiredYaw - moveNowYaw > 180f)
			{
				moveDesiredYaw -= 360f;
			}
		}
		else
		{
			if (moveDesiredYaw - moveNowYaw < -180f)
			{
				moveDesiredYaw += 360f;
			}
		}

	}

	private void UpdatePreMove()
	{
		Vector3 moveRotation = _moveAgent.CacheTransform.eulerAngles;
		moveRotation.y = moveDesiredYaw;
		_moveAgent.CacheTransform.eulerAngles = moveRotation;

		// rotation finish
		OnPreMoveEnd();
	}

	private void OnPreMoveEnd()
	{
		curMoveState = MoveState.MoveState_Moving;
		// The direction is fixed here and reused every frame, so the path stays straight even
		// though height is adjusted per step.
		moveDirection = (moveDestination - _moveAgent.CacheTransform.position).normalized;
	}

	private void UpdateMove()
	{
		Vector3 nextPosition = _moveAgent.CacheTransform.position + moveDirection * moveSpeed * Time.deltaTime;

		Vector3 temp = nextPosition - moveDestination;
		temp.y = 0f;
		// With moveSpeed 2 and slideDuration 0.3 the slide starts once the next step lies within
		// 0.6 units horizontally; the slideType check makes it fire only once per move.
		if (temp.magnitude < moveSpeed * slideDuration && slideType < 0)
		{
			OnBeginSlide();
		}

		float moveDistance = (moveDestination - moveStartPoint).magnitude;
		// Arrival is judged by distance travelled from the start, so a step that would overshoot
		// the cover point is clamped exactly onto it.
		if((nextPosition - moveStartPoint).magnitude >= moveDistance)
		{
			_moveAgent.CacheTransform.position = moveDestination;
			OnMoveEnd();
		}
		else
		{
			DropToSurface(ref nextPosition);
			_moveAgent.CacheTransform.position = nextPosition;
		}
	}

	/// <summary>
	/// Casts a ray 6 units down from 3 units above the point against the building layer and moves
	/// the point to the hit; with no hit the original point is restored.
	/// </summary>
	public void DropToSurface(ref Vector3 testPosition) {
		Vector3 targetPos = testPosition;
		testPosition = testPosition + (Vector3.up * 3);

		var dropDirection = Vector3.down;

		Debug.DrawRay(testPosition, dropDirection * 6, default(Color), 0, true);
		var ray = new Ray();
		ray.origin = testPosition;
		ray.direction = Vector3.down;
		LayerMask mask = 1 << LayerMask.NameToLayer("building");
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, 6, mask.value)) {
			testPosition = hit.point;
		}
		else {
			testPosition = targetPos;
		}
	}


	private void OnBeginSlide()
	{
		_owner.BeginSlide();

		// Random.Range with ints excludes 10, so only 8 and 9 pick type 1, about one draw in five.
		slideType = Random.Range(0, 10) >= 8 ? 1 : 0;
	}

	private int GetSlideDir()
	{
		return 0;
	}

	private void OnMoveEnd()
	{
		curMoveState = MoveState.MoveState_PostMoving;

		slideType = -1;
		slideDir = 2;

		moveDesiredYaw = moveDestBunker.PlayerYaw;
		moveNowYaw = _moveAgent.CacheTransform.eulerAngles.y;

		if (moveDesiredYaw > 360)
		{
			moveDesiredYaw -= 360;
		}
		else if (moveDesiredYaw < 0)
		{
			moveDesiredYaw += 360;
		}

		if (moveDesiredYaw > moveNowYaw)
		{
			if (moveDesiredYaw - moveNowYaw > 180f)
			{
				moveDesiredYaw -= 360f;
			}
		}
		else
		{
			if (moveDesiredYaw - moveNowYaw < -180f)
			{
				moveDesiredYaw += 360f;
			}
		}

	}

	private void UpdatePostMove()
	{
		OnPostMoveEnd();
	}

	private void OnPostMoveEnd()
	{
		slideAnim = false;
		curMoveState = MoveState.MoveState_Crouch;

	}


	private void UnMoving()
	{
		curMoveState = MoveState.MoveState_UnMoving;
		_moveAgent.OnMoveEnd();
	}

	#region interface
	public bool IsPreMove()
	{
		return curMoveState == MoveState.MoveState_PreMoving;
	}

	public bool IsPostMove()
	{
		return curMoveState == MoveState.MoveState_PostMoving;
	}

	public float GetSliderDis()
	{
		return moveSpeed * slideDuration;
	}
	#endregion
}
