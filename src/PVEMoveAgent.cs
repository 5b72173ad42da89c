/*
 * Dispatches a pawn's movement to one of four Mover strategies selected by MoveInfo.type: navmesh,
 * bunker, bunker path and bunker route. Init must run first; it creates one mover per type, caches
 * them by type and hands each this agent. StartMove stores the info, picks the cached mover and
 * starts it, and Update forwards each frame to the active mover. Completion reaches the AIAgent
 * through OnMoveEnd, called by a mover or by StopMove.
 */
using System.Collections.Generic;
using Ixvovik;
using UnityEngine;

public class PVEMoveAgent : MonoBehaviour
{
    public enum MoveDirectionType
    {
        UP = 0,
        LEFT = 1,
        RIGHT = 2,
    }

    public enum MoveType
    {
        NAVMESH = 0,
        BUNKER = 1,
        BUNKER_PATH = 2,
        BUNKER_ROUTE = 3,
    }

    /// <summary>
    /// Speeds and timings come from the inspector; the hidden fields are filled in at runtime by
    /// the caller of StartMove.
    /// </summary>
    [System.Serializable]
    public class MoveInfo
    {
        [Tooltip("移动速度")]
        public float MoveSpeed;

        [Tooltip("启动角速度")]
        public float PreMoveRotateSpeed;

        [Tooltip("停止角速度")]
        public float PostMoveRotateSpeed;

        [Tooltip("slide time")]
        public float SlideDuration;

        [Tooltip("slide time")]
        public float SlideWalkDuration;

        [HideInInspector]
        public bool IsMoving;

        [HideInInspector]
        public MoveDirectionType MoveDirection;

        [HideInInspector]
        public Vector3 destPos;

        [HideInInspector]
        public MoveType type;

        [HideInInspector]
        public Bunker curBunker;

        [HideInInspector]
        public List<WayPoint> wayPoints;
    }

    public bool IsSliding
    {
        get
        {
            // The type is checked before the cast, so only the bunker mover is queried; with no
            // move started it is false.
            return _info != null && _info.type == MoveType.BUNKER && (cache[_info.type] as BunkerMover).IsSliding;
        }
    }

    public bool IsBunkerMoveTurning
    {
        get
        {
            return _info != null && _info.type == MoveType.BUNKER && (cache[_info.type] as BunkerMover).IsPreMove();
        }
    }

    private MoveType _moveType;

    private Vector3 _rotateDirection = Vector3.zero;

    private Mover _mover;

    private MoveInfo _info;

    private Dictionary<MoveType, Mover> cache;

    private AIAgent _player;

    public AIAgent Owner
    {
        get
        {
            return _player;
        }
    }

    public Transform CacheTransform
    {
        get
        {
            return _player.cachedTr;
        }
    }

    public void Init(AIAgent player)
    {
        _player = player;
        cache = new Dictionary<MoveType, Mover>();
        cache.Add(MoveType.NAVMESH, new NavMeshMover());
        cache.Add(MoveType.BUNKER, new BunkerMover());
        cache.Add(MoveType.BUNKER_PATH, new BunkerPathMover());
        cache.Add(MoveType.BUNKER_ROUTE, new BunkerRouteMover());

        // Each mover is initialised only after all four are in the cache.
        foreach (var key in cache.Keys)
        {
            cache[key].Init(this);
        }
    }

    public void StartMove(MoveInfo info)
    {
        _info = info;
        _moveType = _info.type;
        _mover = cache[_moveType];
        _info.IsMoving = true;
        _mover.Start(info);
    }

    /// <summary>
    /// With no move ever started only the callback runs; passing false stops without notifying the
    /// owner.
    /// </summary>
    public void StopMove(bool needCallBack = true)
    {
        if (_info != null)
        {
            _mover.Stop();
            _info.IsMoving = false;
        }

        if (needCallBack)
        {
            _player.OnMoveEnd();
        }
    }

    /// <summary>
    /// Clears IsMoving without stopping the mover, then notifies the owner.
    /// </summary>
    public void OnMoveEnd()
    {
        _info.IsMoving = false;
        _player.OnMoveEnd();
    }

    void Update()
    {
        if (_mover != null)
        {
            _mover.Update();
        }
    }

    public void RotateTo(Vector3 direction, bool now)
    {
        _rotateDirection = direction;
        // The direction is flattened onto the ground plane before normalising, so (0, 5, 3)
        // becomes a forward of (0, 0, 1).
        _rotateDirection.y = 0;
        _rotateDirection.Normalize();
        if (now)
        {
            _player.cachedTr.forward = _rotateDirection;
        }
        else
        {
            _player.cachedTr.forward = _rotateDirection;
        }
    }
}
