/*
 * Steers a vehicle along a route's waypoints with a NavMeshAgent, which Awake disables until
 * StartMove finds a non-empty route. Update sends the agent to each waypoint in turn: within 0.5
 * units it advances the index, targets the next point and runs the reached point's WayPointTrigger
 * components. Pause stops and disables the agent, and Resume re-enables it toward the current
 * waypoint if the Pawn is alive.
 */
using UnityEngine;

public class VehicleMoveAgent:MonoBehaviour
{
	protected Route _route;

    private NavMeshAgent _navMesh;

	private GameObject[] _wayPoints;

	protected int _currentMoveIndex;
	
	protected bool _pause;

    protected float _startPauseTime;

	/// <summary>
	/// Setting the route also caches its waypoint array; the current index is not reset.
	/// </summary>
	public Route MovePath {
		set {
            _route = value;
            _wayPoints = _route.wayPoints;
		}
		get {return _route;}
	}

    protected virtual void Awake()
    {
        _navMesh = GetComponent<NavMeshAgent>();
        _navMesh.enabled = false;
    }

	public virtual void StartMove()
	{
        // Without a route or waypoints it logs an error and leaves the agent disabled.
        if (null == _route || _wayPoints == null || _wayPoints.Length == 0)
		{
			Debug.LogError ("there is no route!");
			return;
		}
		_navMesh.enabled = true;
	}

	public virtual void Pause()
	{
		GetComponent<Vehicle>().PlayPause();
        if (_navMesh.enabled)
        {
            _navMesh.Stop();
            _navMesh.enabled = false;
        }
		_pause = true;
	}

	public virtual void Resume()
	{
		if(!GetComponent<Pawn>().IsAlived)
			return;
		GetComponent<Vehicle> ().PlayMove ();
		_pause = false;
		_navMesh.enabled = true;
		if (_wayPoints != null && _currentMoveIndex < _wayPoints.Length)
			_navMesh.SetDestination (_wayPoints[_currentMoveIndex].transform.position);
	}

	protected virtual void DropToSurface(ref Vector3 position)
	{

	}

	protected virtual void OnReachPoint(GameObject point)
	{
        WayPointTrigger[] triggers = point.GetComponents<WayPointTrigger>();
        if (triggers != null)
        {
            for (int i = 0; i < triggers.Length; i++)
            {
                triggers[i].OnTrigger(point.GetComponent<WayPoint>(), gameObject);
            }
        }
    }

    protected virtual void Update ()
	{
		if (_wayPoints == null) {
			return;
		}

		if (_currentMoveIndex >= _wayPoints.Length) {
			return;
		}

		if (_pause) {
			return;
		}
		
		// With 3 waypoints and index 2, arriving sets index 3, sets no new destination and runs
		// point 2's triggers; later frames then return at the length check.
		if (_navMesh.enabled && !_navMesh.pathPending && _navMesh.remainingDistance < 0.5f) {
			_currentMoveIndex++;
			if (_currentMoveIndex < _wayPoints.Length) {
				_navMesh.SetDestination (_wayPoints [_currentMoveIndex].transform.position);
			}
			// Triggers run after the index has advanced and the next destination is set.
			OnReachPoint(_wayPoints[_currentMoveIndex - 1]);

        }
	}

	public virtual void Disable()
	{
        if (_navMesh != null && _navMesh.enabled)
        {
            _navMesh.Stop();
            _navMesh.enabled = false;
        }
    }

    public virtual void Enable()
    {
        // Re-enables the agent and this component but sets no destination.
        if(_navMesh != null)
            _navMesh.enabled = true;
        enabled = true;
    }
}
