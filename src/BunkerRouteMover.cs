/*
 * Moves an agent along a row of waypoints toward either end, left meaning index 0 and right the
 * last index, through a NavMeshAgent. Start marks an AIPlayerBase owner as bunker-moving; if it
 * already was, the current leg is kept so the agent can reverse mid-route, otherwise the walk
 * starts from the opposite end. Each Update advances to the neighbouring node within 1 unit and
 * finishes within 0.01 of the target node, clearing the flag and notifying the agent.
 */
using System.Collections.Generic;
using UnityEngine;

public class BunkerRouteMover : Mover
{
	private Mover.MoveState _currentMoveState;
	private GameObject _destWayPoint;
	private UnityEngine.NavMeshAgent _navMesh;

	private int nowIndex;		// 当前所在节点索引
	private int nextIndex;		// 下一步要去的节点索引
	private int targetIndex;	// 终点节点索引
	bool isRightMove = false;	// 是否从右边走
	private bool isMovingPre = false;


	private float moveSpeed = 3f;
	private float moveRotateSpeed = 360f;

	private List<WayPoint> wayPoints;		// the way points

	private PVEMoveAgent.MoveDirectionType directionType;

	public override void Init(PVEMoveAgent agent)
	{
		base.Init(agent);
		_navMesh = _moveAgent.GetComponent<UnityEngine.NavMeshAgent>();
		_navMesh.enabled = false;
	}

	public override void Start(PVEMoveAgent.MoveInfo info)
	{
		if (info.wayPoints == null || info.wayPoints.Count == 0)
		{
			Debug.Log("there is no way points to move");
			return;
		}

		if(_moveAgent.Owner is AIPlayerBase)
		{
			AIPlayerBase ai = _moveAgent.Owner as AIPlayerBase;
			isMovingPre = ai.IsBunkerMoving;
			ai.IsBunkerMoving = true;
		}
		else
		{
			isMovingPre = false;
		}

		directionType = info.MoveDirection;
		_navMesh.speed = info.MoveSpeed;
		_navMesh.enabled = true;

		base.Start(info);

		wayPoints = info.wayPoints;
		OnPreMove();
	}

	/// <summary>
	/// Does not clear IsBunkerMoving, so the next Start treats itself as a continuation and reuses
	/// nowIndex and nextIndex.
	/// </summary>
	public override void Stop()
	{
		if(null != _navMesh)
		{
			if(_navMesh.isActiveAndEnabled)
			{
				_navMesh.ResetPath();
				_navMesh.Stop();
			}
			_navMesh.enabled = false;
		}
	}

	private void OnPreMove()
	{
		_currentMoveState = MoveState.MoveState_Moving;
		_moveAgent.Owner.StateMech.SetNextState(AI_STATE.Move);

		if(directionType == PVEMoveAgent.MoveDirectionType.LEFT)
		{
			targetIndex = 0;
		}
		else
		{
			targetIndex = wayPoints.Count - 1;
		}

		if (!isMovingPre)
		{
			if (directionType == PVEMoveAgent.MoveDirectionType.LEFT)
			{
				nowIndex = wayPoints.Count - 1;
				nextIndex = nowIndex - 1;
			}
			else
			{
				nowIndex = 0;
				nextIndex = nowIndex + 1;
			}
		}
		else
		{
			bool bRight = (directionType == PVEMoveAgent.MoveDirectionType.RIGHT);
			// When the direction flips mid-route the current and next nodes swap, so the agent
			// heads back to the node it just left; moving right from 1 toward 2 then turning left
			// gives now 2, next 1, target 0.
			if (isRightMove != bRight)
			{
				int temp = nowIndex;
				nowIndex = nextIndex;
				nextIndex = temp;
			}
		}

		isRightMove = (directionType == PVEMoveAgent.MoveDirectionType.RIGHT);

		_destWayPoint = wayPoints[nextIndex].gameObject;
		_navMesh.SetDestination(_destWayPoint.transform.position);

		// NavMeshAgent angular speed is in degrees per second, so 3600 makes the agent face each
		// new leg almost at once.
		_navMesh.angularSpeed = 3600.0f;
	}

	private void OnMoveEnd()
	{
		_currentMoveState = MoveState.MoveState_UnMoving;
		wayPoints.Clear();
		wayPoints = null;
		_navMesh.enabled = false;
		_moveAgent.OnMoveEnd();
		isMovingPre = false;

		if(_moveAgent.Owner is AIPlayerBase)
		{
			AIPlayerBase ai = _moveAgent.Owner as AIPlayerBase;
			ai.IsBunkerMoving = false;
		}
	}

	private void OnReachPathNode()
	{
		// Steps one node in the travel direction; a next index below zero or above the list count
		// falls back to targetIndex.
		nowIndex = nextIndex;
		if (isRightMove)
		{
			nextIndex++;
		}
		else
		{
			nextIndex--;
		}

		if (nextIndex < 0 || nextIndex > wayPoints.Count)
		{
			nextIndex = targetIndex;
		}

		_destWayPoint = wayPoints[nextIndex].gameObject;
		_navMesh.SetDestination(_destWayPoint.transform.position);
		_navMesh.stoppingDistance = 0.01f;
	}

	private void UpdatePreMoving()
	{
	}

	private void UpdateMoving()
	{
		if(!_navMesh.isActiveAndEnabled)
		{
			return;
		}

		if (_navMesh.pathPending)
		{
			return;
		}

		// With four nodes moving right from rest: now 0, next 1, target 3; nodes 1 and 2 are
		// passed within 1 unit and the move ends within 0.01 of node 3.
		if (nextIndex == targetIndex)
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
