/*
 * Serializable inspector data for one vehicle spawn entry: timing, resource and data ids, path and
 * spawn point objects, plus a runtime start flag and the spawned object, exposed through plain
 * properties.
 */
using UnityEngine;

[System.Serializable]
public class VehicleItem
{
	public float SpawnInterval;

	[Tooltip("载具资源ID")]
	public int id;
	[Tooltip("载具数据ID")]
	public int dbid;
	[Tooltip("载具路径")]
	public GameObject MovePath;
	public int incLevel;

	public bool CheckDead;

	public GameObject SpawnPoint;
	public SpawnItem[] SpawnItems;

	private bool _isStart;
	public bool IsStart { get { return _isStart;} set { _isStart = value;} }

	private GameObject _vehicleObject;
	public GameObject VehicleObject { get{ return _vehicleObject; } set{ _vehicleObject = value; } }
}
