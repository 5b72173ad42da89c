/*
 * Defines the base mover and a NavMesh-driven mover. The base stores the agent in Init for later
 * calls, keeps a state that starts as UnMoving, and leaves Start, Update and Stop as empty hooks.
 * NavMeshMover drives the object's NavMeshAgent toward info.destPos and ends when the remaining
 * distance reaches the stopping distance, then stops and notifies the agent.
 */
using UnityEngine;

public class Mover
{
	public enum MoveState
	{
		MoveState_PreMoving,  		//before move ,like some animation
		MoveState_Moving,      		// moving
		MoveState_PostMoving,       // after move, like some action like jump
		MoveState_Crouch,
		MoveState_UnMoving,
	}

	protected PVEMoveAgent _moveAgent;

	[HideInInspector]
    protected MoveState curMoveState = MoveState.MoveState_UnMoving;
    public MoveState CurMoveState { get { return curMoveState; } }

	//向现有系统传递一个Agent
	public virtual void Init(PVEMoveAgent agent)
	{
		_moveAgent = agent;
	}

	public virtual bool IsMoving()
	{
		// Any state other than UnMoving, including PostMoving and Crouch, counts as moving.
		return curMoveState != MoveState.MoveState_UnMoving;
	}

	public virtual MoveState GetMoveState()
	{
		return curMoveState;
	}
	
	public virtual void Start(PVEMoveAgent.MoveInfo info)
	{
	}

	public virtual void Update()
	{
	}

	public virtual void Stop()
	{
	}
}


public class NavMeshMover : Mover
{
	private UnityEngine.NavMeshAgent navMeshAgent;
    private Vector3 destination;

	public override void Init(PVEMoveAgent agent)
	{
		base.Init(agent);
		navMeshAgent = agent.GetComponent<UnityEngine.NavMeshAgent>();
		navMeshAgent.enabled = false;
		destination = new Vector3();
	}

	protected void SetNaveMeshDestination(Vector3 Destination)
	{
		destination = Destination;
	}

	public override void Start(PVEMoveAgent.MoveInfo info)
	{
		navMeshAgent.speed = info.MoveSpeed;
		curMoveState = MoveState.MoveState_Moving;
		navMeshAgent.enabled = true;
		SetNaveMeshDestination(info.destPos);
		navMeshAgent.SetDestination(destination);
	}

	public override void Update()
	{
		if (!navMeshAgent.enabled)
		{
			return;
		}

		CameraRotate();
		// The camera is turned before the pathPending check, so it follows the agent's yaw even
		// while a path is still being computed.
		if (navMeshAgent.pathPending)
		{
			return;
		}

		if (navMeshAgent.remainingDistance <= navMeshAgent.stoppingDistance)
		{
			MoveEnd();
		}
	}

	private void CameraRotate()
	{
		PVECameraController.Instance.SetBaseCameraRotation(_moveAgent.gameObject.transform.eulerAngles.y, 0);
	}

	public void MoveEnd()
	{
		Stop();
		_moveAgent.OnMoveEnd();
	}

	public override void Stop()
	{
		// Returns early when the NavMeshAgent is already disabled, so a repeated call changes
		// nothing.
		if (!navMeshAgent.enabled)
		{
			return;
		}
		
		curMoveState = MoveState.MoveState_UnMoving;
		navMeshAgent.Stop();
		navMeshAgent.enabled = false;
	}
}
