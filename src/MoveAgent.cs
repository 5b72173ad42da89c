/*
 * Moves and turns its owner in three ways, checked in priority order each Update. A NavMesh path
 * started by MoveTo ends when the agent reaches stopping distance, which stops movement and
 * notifies the owner's AI. A straight move set by Move translates forward for a time or
 * indefinitely. Otherwise the transform eases toward _rotateDirection, which RotateTo, FaceTo and
 * Move all set. Init must run before Update, since every branch uses the owner's transform or
 * speed.
 */
using UnityEngine;

public class MoveAgent : HObject, HLAgent
{
    private Vector3 _moveDirection;
    private Vector3 _rotateDirection;
    /// <summary>
    /// Seconds left for a straight move; StopMove sets it to -1.
    /// </summary>
    private float _lastTime;
    /// <summary>
    /// Set by Move with timeLast at or below -1; keeps moving until StopMove.
    /// </summary>
    private bool _autoMove;
    private ActionController _acOwner;
    private Transform _transform;
    private UnityEngine.NavMeshAgent _navAgent;

    #region 高级移动机制相关
    /// <summary>
    /// 转向计时
    /// </summary>
    protected float _rotateTime = 0;

    /// <summary>
    /// 转向速度
    /// </summary>
    protected float _rotateSpeed = 5f;

    /// <summary>
    /// 是否NavMesh移动途中
    /// </summary>
    bool _navMeshMode = false;

    /// <summary>
    /// NavAgent移动半径
    /// </summary>
    public float Radius { get { return _navAgent.radius; } }

    /// <summary>
    /// 启用或禁用NavMeshAgent
    /// </summary>
    /// <param name="toEnable"></param>
    public void EnableNavMesh(bool toEnable)
    {
        // Clears path mode so Update does not report an arrival for a disabled agent.
        _navMeshMode = false;
        _navAgent.enabled = toEnable;
    }
    #endregion 高级移动机制相关


    protected override void Awake()
    {
        base.Awake();
        _navAgent = GetComponent<UnityEngine.NavMeshAgent>();
    }

    public void Init(HObject owner)
    {
        _acOwner = owner as ActionController;
        // Uses the owner's cached transform, so the owner must be an ActionController.
        _transform = _acOwner.cachedTr;
    }

    /// <summary>
    /// 转向某方向
    /// </summary>
    /// <param name="direction"></param>
    /// <param name="now"></param>
    public void RotateTo(Vector3 direction, bool now)
    {
        _rotateDirection = direction;

        // A deferred turn restarts easing; Update then turns toward the stored direction.
        if (now)
        {
            _transform.forward = _rotateDirection;
        }
        else
        {
            //不立即转向目标，则重置转向时间
            _rotateTime = 0f;
        }
    }

    /// <summary>
    /// 转向目标点
    /// </summary>
    /// <param name="dst"></param>
    public void FaceTo(Vector3 dst)
    {
        Vector3 dir = dst - _transform.position;
        // Flattened to the horizontal plane; a target directly above or below gives zero and
        // leaves facing unchanged.
        dir.y = 0;
        if (dir != Vector3.zero)
        {
            _transform.forward = dir;
            _rotateDirection = dir;
        }
    }

    /// <summary>
    /// 转向目标物体
    /// </summary>
    /// <param name="tf"></param>
    public void FaceTo(Transform tf)
    {
        Vector3 destDir = tf.position - _transform.position;
        destDir.y = 0;

        if (destDir != Vector3.zero)
        {
            _transform.forward = destDir;
            _rotateDirection = destDir;
        }
    }

    /// <summary>
    /// 平滑转向某点
    /// </summary>
    /// <param name="dst"></param>
    public void FaceToLerp(Vector3 dst)
    {
        // Unlike FaceTo, keeps the vertical component; each frame slerps by deltaTime times
        // angularSpeed in radians, e.g. 120°/s at 60 fps is about 0.035.
        Vector3 faceDir = (dst - _transform.position).normalized;
        Quaternion newQuaternion = Quaternion.LookRotation(faceDir);

        _transform.rotation = Quaternion.Slerp(_transform.rotation,
            newQuaternion, Time.deltaTime * _navAgent.angularSpeed * Mathf.Deg2Rad);
    }

    /// <summary>
    /// 方向移动
    /// </summary>
    /// <param name="direction"></param>
    /// <param name="timeLast"></param>
    public void Move(Vector3 direction, float timeLast)
    {
        _moveDirection = direction;
        _rotateDirection = direction;
        _lastTime = timeLast;

        // E.g. timeLast 2 moves for about two seconds; -1 or less moves indefinitely; values
        // between -1 and 0 only set the facing.
        if (_lastTime <= -1)
            _autoMove = true;
    }

    /// <summary>
    /// 移动到某个指定位置上
    /// </summary>
    /// <param name="point"></param>
    public void MoveTo(Vector3 point)
    {
        _navMeshMode = true;
        _navAgent.ResetPath();

        // Acceleration is fixed at 8, while speed follows the owner's current speed value.
        _navAgent.acceleration = 8;
        _navAgent.speed = _acOwner._speed.Value;
        _navAgent.Resume();
        //发送一个setdestination的消息要占0.08ms
        _navAgent.SetDestination(point);
    }

    /// <summary>
    /// 停止移动
    /// </summary>
    public void StopMove()
    {
        // The NavMeshAgent calls run only when both components are enabled, but the movement flags
        // below are reset in every case.
        if (isActiveAndEnabled && _navAgent.isActiveAndEnabled)
        {
            _navAgent.speed = 0;
            _navAgent.acceleration = 0;
            _navAgent.velocity = Vector3.zero;
            _navAgent.Stop();
        }

        _lastTime = -1;
        _autoMove = false;
        _navMeshMode = false;//移动结束应强制取消
    }

    /// <summary>
    /// 检查是移动结束
    /// </summary>
    public bool IsNavAgentMoveEnd()
    {
	    // pathPending is checked so remainingDistance is not read before the path exists.
	    if (_navMeshMode && _navAgent.isActiveAndEnabled && !_navAgent.pathPending && _navAgent.remainingDistance <= _navAgent.stoppingDistance)
        {
            return true;
        }
        return false;
    }

    private void Update()
    {
        // Arrival is checked first, so a path in progress takes precedence over a pending straight
        // move.
        if (IsNavAgentMoveEnd())
        {
            StopMove();
            _acOwner._aiAgent.OnMoveToDestination();
        }
        else if (_lastTime > 0 || _autoMove)
        {
            _transform.forward = _rotateDirection;
            // Moves along local forward after facing the move direction, scaled by the owner's
            // speed.
            _transform.Translate(0, 0, _acOwner._speed.Value * Time.deltaTime, Space.Self);
            _lastTime -= Time.deltaTime;
        }
        else if (_transform != null && _transform.forward != _rotateDirection && !_navMeshMode)
        {
            // Set to deltaTime times _rotateSpeed whenever below 1, so each frame covers a fixed
            // share of the remaining angle, about 0.083 at 60 fps.
            if (_rotateTime < 1)
                _rotateTime = Time.deltaTime * _rotateSpeed;

            _transform.forward = Vector3.Lerp(_transform.forward, _rotateDirection, _rotateTime);
        }
    }
}
