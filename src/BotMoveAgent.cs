/*
 * Moves a bot through its NavMeshAgent and also animates two movements by hand: a straight-line
 * descent toward a target point and a sine-arc jump across off-mesh links. TranslateToSpawnPos or
 * DropToSurface sets the target and a fixed direction; Update then steps the transform each frame
 * until it is close, snaps onto the point and reports to the AI agent through OnTakeOffFinish.
 * LateUpdate runs the jump when canJump is set, stopping navigation for the link, then completing
 * it, switching the AI state and resuming navigation after dropGroundTime. Once the owner is dead,
 * Update disables the agent every frame.
 */
using UnityEngine;

/// <summary>
/// 喵喵怪机器人移动相关
/// </summary>
public class BotMoveAgent : MonoBehaviour
{
    [Header("跳跃弧线")]
    public bool canJump = false;
    [ConditionalHide("canJump", true)]
    public float jumpRadian = 1f;
    [ConditionalHide("canJump", true)]
    public float jumpDuration = 0.6f;
    [ConditionalHide("canJump", true)]
    public float dropGroundTime = 0.3f;
    public float defaultSpeed;
    
    /// <summary>
    /// Descent speed in units per second; TranslateToSpawnPos overwrites it, while DropToSurface
    /// reuses whatever value it holds.
    /// </summary>
    private float _dropSpeed = 6f;
    private NavMeshAgent _navAgent;
    private ActionController _acOwner;
    private Transform _transform;

    private Vector3 _projectPosition = Vector3.zero;
    private bool _onTakeOff = false;
    private Vector3 dirVector;

    void Awake()
    {
        _navAgent = GetComponent<NavMeshAgent>();
        _acOwner = GetComponent<ActionController>();
        _transform = transform;
    }

    public NavMeshAgent NavAgent
    {
        get
        {
            return _navAgent;
        }
    }

    public float CurrentMoveSpeed
    {
        get
        {
            return _navAgent.speed;
        }
    }

    public float CurrentAngularSpeed
    {
        get
        {
            return _navAgent.angularSpeed;
        }
    }

    public float RemainingDistance
    {
        get
        {
            return _navAgent.remainingDistance;
        }
    }

    public void MoveTo(Vector3 dest)
    {
        // The agent is enabled first and its old path cleared, so the new destination replaces any
        // previous route.
        _navAgent.enabled = true;
        _navAgent.ResetPath();
        _navAgent.SetDestination(dest);
    }

    public void StopMove()
    {
        if (_navAgent != null && _navAgent.isActiveAndEnabled)
        {
            _navAgent.Stop();            
        }
        // The agent ends up disabled even when it was already inactive, so MoveTo or EnableNavMesh
        // is needed before it can path again.
        _navAgent.enabled = false;
    }

    public bool IsNavAgentMoveEnd()
    {
        // Movement counts as finished within 0.3 units once no path is still being computed; an
        // inactive or disabled agent always reports false.
        if (_navAgent.isActiveAndEnabled && !_navAgent.pathPending && Mathf.Abs(_navAgent.remainingDistance) <= 0.3f)
        {
            return true;
        }
        return false;
    }

    public void SetDestination(Vector3 position)
    {
        _navAgent.SetDestination(position);
    }

    public void EnableNavMesh()
    {
        _navAgent.enabled = true;
    }

    public void DisableNavMesh()
    {
        _navAgent.enabled = false;
    }

    public void SetMoveSpeed(float speed)
    {
        _navAgent.speed = speed;
        // The same value is kept in defaultSpeed alongside the agent's own speed.
        defaultSpeed = speed;
    }

    public void SetAngleSpeed(float speed)
    {
        _navAgent.angularSpeed = speed;
    }

    public float NavmeshStoppingDistance
    {
        get
        {
            return _navAgent.stoppingDistance;
        }
        set
        {
            _navAgent.stoppingDistance = value;
        }
    }

    public void TranslateToSpawnPos(Transform desPosition)
    {
        _onTakeOff = true;
        _projectPosition = desPosition.position;
        // Every call sets the drop speed to 6 * 0.3 = 1.8 units/s.
        _dropSpeed = 6f * 0.3f;
        dirVector = (_projectPosition - _transform.position).normalized;
    }

    public void DropToSurface()
    {
        _onTakeOff = true;
        Ray ray = new Ray();
        ray.origin = _transform.position;
        ray.direction = Vector3.down;

        // Builds a mask containing only the building layer by shifting 1 to that layer's index.
        LayerMask layer_mask = 1 << LayerMask.NameToLayer("building");
        RaycastHit hit;
        // Searches at most 100 units straight down; with no hit the descent is cancelled and the
        // bot stays where it is.
        if (Physics.Raycast(ray, out hit, 100, layer_mask.value))
        {            
            _projectPosition = hit.point;
            dirVector = (_projectPosition - _transform.position).normalized;
        }
        else
        {
            _onTakeOff = false;            
        }
    }

    private void DropFinish()
    {
        _onTakeOff = false;
        _acOwner._aiAgent.OnTakeOffFinish();
    }

    // Update is called once per frame
    void Update()
    {
        if (!_acOwner.IsAlived)
        {
            StopMove();
            return;
        }
        if (_onTakeOff)
        {            
            // Squared distance below 0.1 means about 0.32 units; the bot then snaps exactly onto
            // the target and finishes.
            if ((_transform.position - _projectPosition).sqrMagnitude < 0.1f)
            {
                _transform.position = _projectPosition;
                DropFinish();
            }
            else
            {
                // At 1.8 units per second and 60 frames per second each step covers 0.03 units
                // along the fixed direction.
                _transform.position += Time.deltaTime * dirVector * _dropSpeed;
            }
        }        
    }

    private void LateUpdate()
    {
        if(canJump)
            JumpParabola();
    }
	
	/// <summary>
	/// State of the jump in progress: link endpoints, seconds since take-off, and whether a jump is
	/// running.
	/// </summary>
	private Vector3 linkStart;
	private Vector3 linkEnd;
    private float elapse ;
	private bool jumpMeshLink;
	
    /// <summary>
    /// bot跳跃
    /// </summary>
    private bool JumpParabola()
    {
        // The first call after the agent reaches an off-mesh link captures its endpoints and stops
        // pathing; later calls place the bot on a lerp between the endpoints raised by a sine arc,
        // e.g. with jumpDuration 0.6 and jumpRadian 1, at 0.3 seconds it is halfway along and 1
        // unit above the line.
        if (!jumpMeshLink)
        {
            //如果是独立线条
            if (_navAgent.isOnOffMeshLink)
            {
                jumpMeshLink = true;
                var data = _navAgent.currentOffMeshLinkData;
                linkStart = data.startPos;
                linkEnd = data.endPos;
                //初始化胸部朝向
                _acOwner._aniAgent.ResetChestRotation();
                //跳跃过程需要停止寻路
                _navAgent.Stop();
            }
        }
        else
        {
            //计时器
            elapse += Time.deltaTime;
            //计算差值
            Vector3 groundPosition = Vector3.Lerp(linkStart, linkEnd, elapse / jumpDuration);
            //通过正弦函数求出高度差
            groundPosition.y += jumpRadian * Mathf.Sin(Mathf.PI * elapse / jumpDuration);
            //直接变化自身的坐标
            _transform.position = groundPosition;
            //跳跃结束
            if (elapse > jumpDuration)
            {
                // Clearing the timer and flag lets the next link start a fresh jump; for a dead
                // owner the link is not completed.
                elapse = 0f;
                jumpMeshLink = false;
                //如果当前角色存活的情况，需要主动让navagent完成Link线的移动导航
                if (_acOwner.IsAlived)
                {
                    // Navigation stays stopped after the link is completed until ResumeNav runs
                    // dropGroundTime seconds later.
                    _navAgent.CompleteOffMeshLink();
                    _acOwner.AIAgent.StateMech.SetNextState(AI_STATE.Jump, false);
                    Invoke("ResumeNav", dropGroundTime);
                }
            }
        }
        return jumpMeshLink;
    }

    void ResumeNav()
    {
        //跳跃落地的时候需要强制切换到Run和Walk状态否则会出现免费的情况
        _acOwner.AIAgent.StateMech.SetNextState(AI_STATE.Move, false);
        // The agent may have been disabled during the landing delay, so it is resumed only if
        // still active.
        if (_navAgent.isActiveAndEnabled)
        {
            _navAgent.Resume();
        }
    }
}
