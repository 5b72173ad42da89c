/*
 * Drives a boss charge in timed steps. PrepareCast, after the cooldown check, puts an AirEnergy
 * ball in the hand, draws a line from the boss to the local player or their bunker, and after
 * runUpDuration tweens the boss toward that point with DOTween. DoCast plays the cast animation,
 * bursts the ball at the target 0.45 s later in DashHit, and jumps the boss back to its start
 * point at 1.5 s. _originPosition and _targetPosition are captured once in PrepareCast and read by
 * each later step.
 */
using DG.Tweening;
using UnityEngine;
using Ixvovik;

/// <summary>
/// Boss的冲撞技能
/// </summary>
public class BossSkill_Dash : HSkillRoutine
{
    private Vector3 _originPosition;
    private Vector3 _targetPosition;
    private GameObject _rangeDrawer;
    private GameObject _hitball;

    /// <summary>
    /// The wind-up before moving; RunningToTarget gets the rest of _prepareDuration, and the return
    /// jump lasts jumpBackDuration.
    /// </summary>
    private float runUpDuration = 1.1f;
    private float jumpBackDuration = 0.5f;


    protected override void OnCancel()
    {
        base.OnCancel();
        _lastCastTime = Time.time;
        _inCD = true;
    }

    protected override void PrepareCast()
    {
        base.PrepareCast();

        //播放吼叫声
		if ((((AIBehaviorAgent)_owner).BSndEffect != null))
        {
            ((AIBehaviorAgent)_owner).BSndEffect.PlayAttack(0);
        }
        if (_inCD && !_owner.IsClientPlayer)
        {
            //如果在CD期间直接跳出
            SetNextState(State.NONE);
            return;
        }
        //根据播放动画，再动态生成
        if (null == _hitball)
        {
            _hitball = Instantiate(Resources.Load("Item/AirEnergy")) as GameObject;
            _hitball.transform.parent = _owner.AcOwner._hand;
            _hitball.transform.localPosition = new Vector3(0, 0, 0);
        }
        _owner.AniAgent.CrossFade("Base.Dash.Prepare", 0.1f);
        Bunker bk = (ActorManager.Instance.LocalPlayer._aiAgent as AIPlayer).CurrentBunker;
        if (bk == null)
        {
            _targetPosition = ActorManager.Instance.LocalPlayer.transform.position;
        }
        else
        {
            _targetPosition = bk.gameObject.transform.position;
        }
        _originPosition = _owner.transform.position;

        //显示冲刺路线
        DrawLine(_originPosition, _targetPosition);

        // Movement starts only after the wind-up, so the boss stands still while the line is
        // shown.
        Invoke("RunningToTarget", runUpDuration);
    }

    protected override void DoCast()
    {
        base.DoCast();
        _owner.AniAgent.CrossFade("Base.Dash.Cast", 0.1f);
        Invoke("DashHit", 0.45f);
        Invoke("BackToOriginPoint", 1.5f);
    }

    protected override void OnFinish()
    {
        base.OnFinish();
        if (null != _rangeDrawer)
            Destroy(_rangeDrawer);
    }

    //冲向目标
    private void RunningToTarget()
    {
        // The boss stops 6 units short of the target, on its own side. Example: origin (0,0,0) and
        // target (20,0,0) give dir (-1,0,0) and a stop point of (14,0,0).
        Vector3 dir = Vector3.Normalize(_originPosition - _targetPosition);
        Vector3 point = _targetPosition + dir * 6;

        // The tween lasts the rest of the preparation time, so with a _prepareDuration of 2 s it
        // runs for 0.9 s.
        _owner.transform.DOMove(point, _prepareDuration - runUpDuration);
    }

    //跳回原地
    private void BackToOriginPoint()
    {
        _owner.AniAgent.CrossFade("Base.Dash.Jumping", 0.1f);
        // The end animation is started from OnComplete, so it plays only once the boss is back at
        // its origin.
        _owner.transform.DOMove(_originPosition, jumpBackDuration).OnComplete(() =>
           {
               _owner.AniAgent.CrossFade("Base.Dash.End", 0.1f);
           });

    }

    //技能的范围攻击
    private void DashHit()
    {
        // Relies on the line object created in PrepareCast through DrawLine.
        _rangeDrawer.SetActive(false);
        //报错则重新生成
        if (_hitball == null)
        {
            PrepareCast();
        }
        if ((((AIBehaviorAgent)_owner).BSndEffect != null))
        {
            ((AIBehaviorAgent)_owner).BSndEffect.PlayAttack(-1);
        }

        _hitball.transform.SetParent(null);

        Rigidbody rigidbody = _hitball.GetComponent<Rigidbody>();
        AirEnergy airEnergy = _hitball.GetComponent<AirEnergy>();
        airEnergy.Init(_id);
        airEnergy._damage = _damage;
        airEnergy._damageRadius = _damageRange;
        airEnergy._acOwner = _owner.AcOwner;
        // The ball is detached and bursts at the stored target, not where the boss stands;
        // clearing the field makes the next PrepareCast spawn a fresh one.
        airEnergy.ExplodeSelf(_targetPosition);
        _hitball = null;
    }

    private bool IsDrawLine()
    {
        return false;
    }


    private void DrawLine(Vector3 _from, Vector3 _to)
    {
        // Both ends are raised 0.3 units so the line is drawn slightly above the ground.
        _from += new Vector3(0, 0.3f, 0);
        _to += new Vector3(0, 0.3f, 0);

        Vector3[] points = { _from, _to };
        _rangeDrawer = Instantiate(Resources.Load("Prefabs/rang_liner")) as GameObject;
        _rangeDrawer.GetComponent<LineRenderer>().SetPositions(points);
    }
}
