/*
 * Walks an agent through an ordered list of waypoints with a NavMeshAgent, keeping its own move
 * state. Start enables the NavMeshAgent at the given speed, switches the owner's AI state to Move
 * and heads for waypoint 0. Each Update while moving turns the camera to the agent's yaw; an
 * intermediate waypoint counts as reached within 1 unit and fires its triggers, the last one
 * within 0.01, which ends the move.
 */
using System.Collections.Generic;
using UnityEngine;

public class BunkerPathMover : Mover
{
	private int _wayPointIndex;
	private Mover.MoveState _currentMoveState;
	private GameObject _destWayPoint;
	private UnityEngine.NavMeshAgent _navMesh;
	public Route movePath;                 // icludes the information of coordinate  of path way points
	private List<WayPoint> wayPoints;		// the way points
	private float moveSpeed = 3f;
	private float moveRotateSpeed = 360f;


	public override void Init(PVEMoveAgent agent)
	{
		base.Init(agent);
		_navMesh = _moveAgent.GetComponent<UnityEngine.NavMeshAgent>();
		_navMesh.enabled = false;
	}

	public override void Start(PVEMoveAgent.MoveInfo info)
	{
		// With no waypoints the mover keeps its previous state and the NavMeshAgent is left
		// untouched.
		if (info.wayPoints == null || info.wayPoints.Count == 0)
		{
			Debug.Log("there is no way points to move");
			return;
		}

		_navMesh.speed = info.MoveSpeed;
		_navMesh.enabled = true;

		base.Start(info);

		wayPoints = info.wayPoints;
		OnPreMove();
	}

	public override void Stop()
	{
		// Only disables the NavMeshAgent; the state stays Moving, but UpdateMoving returns early
		// while the agent is disabled.
		if(null != _navMesh)
		{
			_navMesh.enabled = false;
		}
	}

	private void OnPreMove()
	{
		_currentMoveState = MoveState.MoveState_Moving;
		_moveAgent.Owner.StateMech.SetNextState(AI_STATE.Move);
        _wayPointIndex = 0;
		_destWayPoint = wayPoints[_wayPointIndex].gameObject;
		_navMesh.SetDestination(_destWayPoint.transform.position);
	}

	private void OnMoveEnd()
	{
		_currentMoveState = MoveState.MoveState_UnMoving;
		// Clears the list object handed in through the move info, not a copy.
		wayPoints.Clear();
		wayPoints = null;
		_navMesh.enabled = false;
		_moveAgent.OnMoveEnd();
	}

	private void OnReachPathNode()
	{
        WayPointTrigger[] components = wayPoints[_wayPointIndex].GetComponents<WayPointTrigger>();
        if (components != null) {
            for (int i = 0; i < components.Length; i++) {
                components[i].OnTrigger(wayPoints[_wayPointIndex], _moveAgent.gameObject);
            }
        }
        _wayPointIndex = _wayPointIndex + 1;

		_destWayPoint = wayPoints[_wayPointIndex].gameObject;
		_navMesh.SetDestination(_destWayPoint.transform.position);
		// From the second leg on the agent stops within 0.01 units, matching the arrival threshold
		// used for the last waypoint.
		_navMesh.stoppingDistance = 0.01f;
	}

	private void UpdatePreMoving()
	{
	}

	private void UpdateMoving()
	{
		if (!_navMesh.isActiveAndEnabled)
		{
			return;
		}

		CameraRotate();

		if (_navMesh.pathPending)
		{
			return;
		}

		// With a single waypoint, index 0 is already the last, so the move ends when the agent
		// reaches it.
		if (_wayPointIndex == wayPoints.Count - 1)
		{
			if (_navMesh.remainingDistance > 0.01f)
			{
				return;
			}
			OnMoveEnd();
		}
		else
		{
			if (_navMesh.remainingDistance > 1f)
			{
				return;
			}
			OnReachPathNode();
		}
	}

	private void CameraRotate()
	{
		PVECameraController.Instance.SetBaseCameraRotation(_moveAgent.gameObject.transform.eulerAngles.y, 0);
	}

	private void UpdatePostMoving()
	{
	}

	public override void Update ()
	{
		switch(_currentMoveState)
		{
		case MoveState.MoveState_PreMoving:
			{
				UpdatePreMoving();
				break;
			}
		case MoveState.MoveState_Moving:
			{
				UpdateMoving();
				break;
			}
		case MoveState.MoveState_PostMoving:
			{
				UpdatePostMoving();
				break;
			}
		default:
			{
				break;
			}
		}
	}
}
