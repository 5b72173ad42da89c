// Stand-in for Unity's engine: NavMeshAgent (in UnityEngine, as the game's Unity had it). There is no
// navigation mesh: the agent walks straight to its destination at its speed, once a frame.
namespace UnityEngine
{
	/// <summary>The ends of an off-mesh link (a jump between mesh parts).</summary>
	public struct OffMeshLinkData
	{
		public Vector3 startPos { get; internal set; }
		public Vector3 endPos { get; internal set; }
	}

	/// <summary>Moves its object towards the destination along a straight path.</summary>
	public class NavMeshAgent : Behaviour
	{
		Vector3? destination;
		bool stopped;

		public float speed { get; set; } = 3.5f;
		public float angularSpeed { get; set; } = 120f;
		public float acceleration { get; set; } = 8f;
		public float stoppingDistance { get; set; }
		public float radius { get; set; } = 0.5f;
		public Vector3 velocity { get; set; }
		/// <summary>The path is found at once here.</summary>
		public bool pathPending { get { return false; } }
		/// <summary>No mesh, no links.</summary>
		public bool isOnOffMeshLink { get { return false; } }
		public OffMeshLinkData currentOffMeshLinkData { get { return new OffMeshLinkData(); } }
		public float remainingDistance { get { return destination.HasValue ? Vector3.Distance(transform.position, destination.Value) : 0f; } }

		public bool SetDestination(Vector3 target)
		{
			destination = target;
			stopped = false;
			return true;
		}
		public void ResetPath() { destination = null; velocity = Vector3.zero; }
		public void Stop() { stopped = true; velocity = Vector3.zero; }
		public void Resume() { stopped = false; }
		public void CompleteOffMeshLink() { }

		/// <summary>One frame's step: towards the destination until within the stopping distance, facing the way.</summary>
		internal override void Tick()
		{
			if (!destination.HasValue || stopped) return;
			var to = destination.Value - transform.position;
			var left = to.magnitude;
			// Within rounding of the destination, the agent is put on it (remainingDistance then reads 0).
			if (left <= 1e-3f) transform.position = destination.Value;
			if (left <= Mathf.Max(stoppingDistance, 1e-3f)) { velocity = Vector3.zero; return; }
			var step = Mathf.Min(speed * Time.deltaTime, left);
			velocity = to / left * speed;
			transform.position += to / left * step;
			var flat = new Vector3(to.x, 0f, to.z);
			if (flat.sqrMagnitude > 1e-6f) transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * Time.deltaTime);
		}
	}
}
