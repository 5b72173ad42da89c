/*
 * Controls a shooting-range target pawn. Spawn adds it to the list of live pawns and, when
 * animation is wanted, flips it over in a coroutine. MoveToTarget starts a back-and-forth patrol
 * that LateUpdate advances each frame while the target lives. OnDead disables its colliders,
 * removes it from the live list, swaps the body for the death effect and reports to the level.
 * Just over a second later, LateUpdate deactivates the object.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// 靶标控制器
/// </summary>
public class TargetController : Pawn
{
    public Transform head;
    public GameObject dieEffect;
    public GameObject body;
    public int score;

    public bool isNeedAniamtion = true;
    private  Vector3 initForward;

    protected bool _isMoving = false;
    protected bool _isMoveWaiting;
    protected float _moveWaitingTime;
    protected float _currentWaitTime;

    protected float _currentMoveSpeed;
    //移动起点坐标
    protected Vector3 _moveStartPoint;
    //移动终点坐标
    protected Vector3 _moveTargetPoint;

    protected BotSndEffect _botSndEffect;

    protected bool _isMoveStartPoint;
    protected float _deadTime;

    public override void Spawn()
    {
        base.Spawn();
        _botSndEffect = GetComponent<BotSndEffect>();
        Pawn.AlivedPawns.Add(this);

        if (isNeedAniamtion)
        {
            initForward = transform.forward;
            StartCoroutine(PlaySpawn());
        }
    }

    IEnumerator PlaySpawn()
    {
        // Spins at 360 degrees per second about world X. Once forward has turned more than 90
        // degrees from its start, about a quarter second, the rotation is fixed and the spawn
        // sound plays.
        Vector3 dir = new Vector3(-360, 0, 0);
        while (true)
        {
            gameObject.transform.Rotate(dir * Time.deltaTime,Space.World);//靶子绕x轴旋转
            float rotateAngle = Vector3.Angle(initForward, transform.forward);
            if (rotateAngle > 90)
            {
                //重置旋转角度
                gameObject.transform.rotation = Quaternion.Euler(270,0,0);
                if (_botSndEffect != null)
                {
                    _botSndEffect.PlaySpawnSound();
                }
                break;
            }
            yield return null;
        }
    }

    public override void OnDead()
    {
        // GetComponentsInChildren also returns this object's own colliders, so the dead target
        // stops taking hits everywhere.
        Collider[] colliders = GetComponentsInChildren<Collider>();
        for (int i = 0; i < colliders.Length; ++i)
        {
            colliders[i].enabled = false;
        }
        Pawn.AlivedPawns.Remove(this);

        if (_botSndEffect != null)
        {
            _botSndEffect.PlayDeadSound();
        }

        if (dieEffect != null)
        {
            dieEffect.SetActive(true);
        }

        if (body != null)
        {
            body.SetActive(false);
        }

        // Stored so LateUpdate can hide the object once more than one second has passed since
        // death.
        _deadTime = Time.time;

        TaskLevel.Instance.OnAIDead(this.gameObject);
    }

    void LateUpdate()
    {
        // A moving target only updates while alive; a dead one waits for the hide delay instead.
        if(IsAlived && _isMoving)
        {
            UpdateMoving();
        }
        else if(!IsAlived && Time.time - _deadTime > 1.0f)
        {
            this.gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// 移动的具体细节
	/// </summary>
    private void UpdateMoving()
    {
        if(_isMoveWaiting)
        {
            // Waiting and moving use unscaled time, so a slowed time scale does not slow the
            // target. After each wait the direction flips and the timer is refilled.
            _currentWaitTime -= UnityEngine.Time.unscaledDeltaTime;
            if (_currentWaitTime <= 0f)
            {
                _isMoveWaiting = false;
                _isMoveStartPoint = !_isMoveStartPoint;
                _currentWaitTime = _moveWaitingTime;
            }
        }
        else if (_isMoveStartPoint)
        {
            // Translate works in local space, so right and left follow the target's own
            // orientation. A leg ends within 1 unit of its end point.
            transform.Translate(Vector3.right * _currentMoveSpeed * UnityEngine.Time.unscaledDeltaTime);
            if(Vector3.Distance(transform.position,_moveStartPoint) <= 1.0f)
            {
                _isMoveWaiting = true;
            }
        }
        else
        {
            transform.Translate(Vector3.left * _currentMoveSpeed * UnityEngine.Time.unscaledDeltaTime);
            if (Vector3.Distance(transform.position, _moveTargetPoint) <= 1.0f)
            {
                _isMoveWaiting = true;
            }
        }
    }

    public void MoveToTarget(Vector3 target, float speed, float duration)
    {
        // The current position becomes the start point, and the first leg moves along local left.
        // With speed 2 and local left pointing at a target 6 units away, the first wait begins
        // after about 2.5 seconds, at 1 unit away.
        _moveStartPoint = transform.position;
        _moveTargetPoint = target;
        _currentMoveSpeed = speed;
        _moveWaitingTime = duration;
        _currentWaitTime = _moveWaitingTime;
        _isMoving = true;
        _isMoveStartPoint = false;
        _isMoveWaiting = false;
    }

    public override Transform GetPosByBodyPart(BodyPart type)
    {
        // Every body part resolves to the head transform.
        return head;
    }


}
