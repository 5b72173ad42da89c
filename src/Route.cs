using UnityEngine;

/// <summary>
/// A path through the scene as an ordered list of way points; seatType is the side that vehicles
/// on it unload their passengers.
/// </summary>
public class Route : MonoBehaviour
{
	public GameObject[] wayPoints = new GameObject[0];
	public SeatType seatType;

	public Vector3[] PathPositions
	{
		get
		{
			Vector3[] positions = new Vector3[wayPoints.Length];
			for (int i = 0; i < wayPoints.Length; i++)
			{
				positions[i] = wayPoints[i].transform.position;
			}
			return positions;
		}
	}

	public WayPoint[] PathWayPoints
	{
		get
		{
			WayPoint[] points = new WayPoint[wayPoints.Length];
			for (int i = 0; i < wayPoints.Length; i++)
			{
				points[i] = wayPoints[i].GetComponent<WayPoint>();
			}
			return points;
		}
	}

	public Vector3 GetStartPosition()
	{
		return wayPoints.Length > 0 ? wayPoints[0].transform.position : transform.position;
	}
}
