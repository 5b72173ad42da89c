/*
 * Defines several scene helpers. The main one is Bunker, a cover object that links to neighboring
 * bunkers and routes, holds camera and player yaw, and hands out the melee attack points added to
 * it. CloseUpFocus is an empty marker component. PlayerCloseUpEvent carries the tuning values for
 * a camera close-up on one pawn. On Awake a bunker links itself to the AIAttackPosition on its
 * object. Callers then pick either the nearest free point, a free point within a range, or a
 * random one.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Bunker : HObject
{
    public CameraProperty _cameraProperty;
    public Bunker _leftBunker;
    public Route _leftBunkerRoute;
    public Route _rightBunkerRoute;
    public Bunker _rightBunker;

    public GameObject _bunkerObject;

    public float CameraYaw;
    public float PlayerYaw;
    //掩体所在在房间的侧边类型
    public BunkerSideType sideType;
    public PlayerTowards towards;

	public GameObject NextStageStartBunker ;
	
	/// <summary>
	/// 副本关卡下一个路径的出生点
	/// </summary>
    public GameObject Route;
    public int _sideIndex; // 1 right, 0 left
    public AIAttackPosition _atkPos;
    protected WayPoint _wayPoint;
    /// <summary>
    /// 一个掩体包含的近战位置， 根据掩体所处位置，躲柱子，走直线，或者躲玻璃等
    /// </summary>
    private List<MeleeAttackPoint> _meleeAttackPoints = new List<MeleeAttackPoint>();

    public Ixvovik.AIAgent Owner { get; set; }

    public bool IsHealBunker { get; set; }

    protected override void Awake()
    {
        base.Awake();
        _atkPos = GetComponent<AIAttackPosition>();

        // The attack position gets a back reference, so code holding the position can reach this
        // bunker.
        if (_atkPos != null)
        {
            _atkPos.bunker = this;
        }

        Ixvovik.PvpMech mech = GetComponent<Ixvovik.PvpMech>();
        // The bunker counts as a heal bunker only when a PvpMech of heal type sits on the same
        // object.
        if (mech != null && mech.mechType == Ixvovik.PVP_MECH_TYPE.MECH_HEAL)
        {
            IsHealBunker = true;
        }

        // A right-side bunker turns its camera yaw round, so 30 degrees becomes 210.
        if (_sideIndex == 1)
        {
            CameraYaw += 180.0f;
        }
    }

    public Vector3 GetCoverPosition()
    {
        // A set waypoint decides the cover position; otherwise the bunker's own position is used.
        if (_wayPoint != null) return _wayPoint.GetPosition();
        return transform.position;
    }

    public MeleeAttackPoint GetUnoccupiedMeleeAttackPoint(GameObject self, GameObject center = null, float range = 9999.0f)
    {
        if (self == null)
        {
            return null;
        }

        // Picks the point closest to self that is neither used nor marked to be used. When center
        // is given, only points within range of it count. Range is squared to match the squared
        // distances, so range 3 allows a squared distance up to 9. Because minDis starts at
        // 999999, points about 1000 units or more from self are never picked.
        float minDis = 999999f;
        float sqrRange = range * range;
        int resultIndex = -1;
        for (int i = 0; i < _meleeAttackPoints.Count; ++i)
        {
            if (_meleeAttackPoints[i] != null && !_meleeAttackPoints[i].WillBeUsed && !_meleeAttackPoints[i].Used)
            {
                float dis = Vector3.SqrMagnitude(_meleeAttackPoints[i].transform.position - self.transform.position);
                if (center == null || Vector3.SqrMagnitude(_meleeAttackPoints[i].transform.position - center.transform.position) <= sqrRange)
                {
                    if (dis < minDis)
                    {
                        resultIndex = i;
                        minDis = dis;
                    }
                }
            }
        }

        if (resultIndex != -1)
        {
            return _meleeAttackPoints[resultIndex];
        }

        // Null comes back when self is null or when no point passes the checks.
        return null;
    }

    public MeleeAttackPoint GetChaseAttackPoint(GameObject self, GameObject center = null, float range = 9999.0f)
    {
        if (self == null)
        {
            return null;
        }

        if (_meleeAttackPoints != null && _meleeAttackPoints.Count > 0)
        {
            // The pick is random among all points, ignoring their used flags as well as center and
            // range. A null entry at the picked index yields null.
            int index = UnityEngine.Random.Range(0, _meleeAttackPoints.Count);
            if (_meleeAttackPoints[index] != null)
            {
                return _meleeAttackPoints[index];
            }
        }

        return null;
    }

	/// <summary>
	/// 获取没有被占据的最近的攻击点
	/// </summary>
	/// <returns>The nearest unoccupied melee attack point.</returns>
	/// <param name="pos">Position.</param>
	public MeleeAttackPoint GetNearestUnoccupiedMeleeAttackPoint(Vector3 pos)
	{
		// Measures plain rather than squared distance from a position, so only free points closer
		// than 1e6 units are candidates; null comes back if none qualifies.
		float minDis = 1e6f;
		MeleeAttackPoint resultMAP = null;
		for (int i = 0; i < _meleeAttackPoints.Count; ++i)
		{
			MeleeAttackPoint map = this._meleeAttackPoints[i];
			if (map != null && map.WillBeUsed == false && map.Used == false)
			{
				Vector3 v3 = map.transform.position - pos;
				if (v3.magnitude < minDis)
				{
					minDis = v3.magnitude;
					resultMAP = map;
				}
				
			}
		}
		return resultMAP;
	}

    public void AddMeleeAttackPoint(MeleeAttackPoint map)
    {
        _meleeAttackPoints.Add(map);
    }
    void OnDestroy()
    {
        // The list is cleared and dropped when the bunker is destroyed.
        _meleeAttackPoints.Clear();
        _meleeAttackPoints = null;
    }
}
public class CloseUpFocus : MonoBehaviour {
}

/// <summary>
/// Player close up event. 镜头拉近效果事件 参数列表
/// </summary>
public class PlayerCloseUpEvent 
{
	public float BlendInTime = 1.0f;
	public float CloseUpDuration = 3f;
	public float CloseUpFov = 15;
	public float BlendOutTime = 1.0f;
	public float TipSoundDuration = 1.0f;
	public float BackgroundSoundScale = 0.5f;
	public float TipSoundDelayTime = 1f;
	public float TipTextDuration = 1.0f;
	public float GameEventTimeScale = 0.5f;
	public float DistanceScale = 0.5f;
	public float MinCloseUpEndFov = 45f;
	public float MinDistance = 3f;
	public float FovModules = 0.7f;
	public float CameraSpeed = 4f;
	public bool HideAvatar = true;
	public float DiableDamageDelay =0.0f;
	public bool PlayTipSound = false;
	public bool DisplayTipText = false;
	
	public string TipText;
	public CloseUpType closeUpType;
	public Pawn targetPawn;
	public AudioClip tipSound;
	
	/// <summary>
	/// The constructor sets only the close-up type and the target pawn. Every timing, field-of-view
	/// and sound value keeps its field default unless it is changed afterwards.
	/// </summary>
	public PlayerCloseUpEvent(CloseUpType closeUpType,Pawn pawn)
	{
		this.closeUpType = closeUpType;
		this.targetPawn = pawn;
	}
}
