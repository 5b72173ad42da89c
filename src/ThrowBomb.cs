/*
 * Runs a ball boss's lob attack. PrepareCast returns at once while on cooldown. Otherwise it plays
 * the charge sound and animation, spawns a ball at the owner's head if none is held and fixes the
 * aim at the local player's bunker or position. DoCast schedules ThrowJet 0.3 s later, which
 * releases the ball on a ballistic arc timed to the physics step. Until the throw, the owner's
 * death destroys the ball and cancels the skill, and the ball's own death cancels the skill and
 * sends the boss into its hurt state.
 */
using UnityEngine;
using Ixvovik;

public class ThrowBomb : HSkillRoutine {

    /// <summary>
    /// Chooses the small or the normal ball prefab.
    /// </summary>
    public bool _beSmallBall;

    /// <summary>
    /// Flight time of the throw, in seconds of physics steps.
    /// </summary>
    public float lob = 1.4f;

    public override SkillType SType
    {
        get { return SkillType.Jet; }
    }

    GameObject _ball;

    /// <summary>
    /// _ballball is null when the owner is not a ball boss. OnBallDied calls EnterHurtState on it.
    /// </summary>
    protected BossAgent_Ball _ballball;
    /// <summary>
    /// True from OnPrepare until the throw. OnOwnerDie acts on the held ball only while this is
    /// set.
    /// </summary>
    protected bool _canHurt;

    private Vector3 _targetPosition;

    private bool _drawLine = false;
    public override void InitWithData(AIAgent owner, SkillBase skillBase, float skillPower, int sType)
    {
        base.InitWithData(owner, skillBase, skillPower, sType);
        _ballball = owner as BossAgent_Ball;
    }

    protected override void OnPrepare()
    {
        _canHurt = true;
        base.OnPrepare();
    }

    public override void Awake()
    {
        base.Awake();
        // The handler is registered for this object's lifetime and removed in OnDestroy.
        EventDispatcher.RegEvent("SomeEnemyDead", OnOwnerDie);
    }

    public override void OnDestroy()
    {
        EventDispatcher.UnRegEvent("SomeEnemyDead", OnOwnerDie);
        base.OnDestroy();

    }

    protected override void OnCancel()
    {
        base.OnCancel();
        _lastCastTime = Time.time;
        _inCD = true;
        (_owner as AIBehaviorAgent).BSndEffect.StopPlayCharge();
        if (_ball != null)
        {
            _ball.SetActive(false);
            GameObject.Destroy(_ball);
            _ball = null;
        }
    }

    protected override void PrepareCast()
    {
        base.PrepareCast();
        if (_inCD)
        {
            SetNextState(State.NONE);
            return;
        }
        (_owner as AIBehaviorAgent).BSndEffect.PlayCharge();
        (_owner as AIBehaviorAgent).AniAgent.animator.Play("Base.Grenade_Pre");
        // A held ball is reused; a new one is made only when none exists. It follows the owner's
        // head until thrown.
        if (null == _ball)
        {
            if (_beSmallBall)
            {
                _ball = Object.Instantiate(Resources.Load("Item/smallBall")) as GameObject; 
            }
            else
            {
                _ball = Object.Instantiate(Resources.Load("Item/ball")) as GameObject;
            }
            _ball.transform.parent = _owner.AcOwner._head;
            _ball.transform.localPosition = Vector3.zero;
            BallPawn weapon = _ball.GetComponent<BallPawn>();
            weapon.InitWithData(null);
            // When the ball pawn dies, OnBallDied is called.
            weapon._onDie = new BallPawn.DieEvent(OnBallDied);
            BallController bc = _ball.GetComponent<BallController>();
            bc.Init(_id);
            bc._damage = _damage;
            bc._damageRadius = _damageRange;
            bc._acOwner = _owner.AcOwner;
        }
        // This reads the local player's agent as an AIPlayer, so the aim is the player's bunker
        // or, when not in cover, the player.
        Bunker bk = (Ixvovik.ActorManager.Instance.LocalPlayer._aiAgent as AIPlayer).CurrentBunker;
        if (bk == null)
        {
            _targetPosition = Ixvovik.ActorManager.Instance.LocalPlayer.transform.position;
        }
        else
        {
            _targetPosition = bk.gameObject.transform.position;
        }
    }

    public object[] OnOwnerDie(bool callBack, object[] options)
    {
        AIAgent a = options[0] as AIAgent;
        // Runs on every enemy death, but acts only when the dead agent is this skill's owner and a
        // ball is still held before the throw.
        if (a != null && a == _owner && _ball != null && _canHurt)
        {
            _ball.GetComponent<BallController>().KillSelf();
            this.Cancel();
        }
        return null;
    }

    public void OnBallDied()
    {
        // A ball destroyed mid-cast interrupts the attack and staggers the boss.
        if (this.IsRunning())
        {
            Cancel();
            _ballball.EnterHurtState();
        }
    }

    protected override void OnFinish()
    {
        (_owner as AIBehaviorAgent).BSndEffect.StopPlayCharge();
        base.OnFinish();
    }

    /// <summary>
    /// 施放
    /// </summary>
    protected override void DoCast()
    {
        base.DoCast();
        (_owner as AIBehaviorAgent).AniAgent.animator.Play("Base.Attack.1");
        _drawLine = false;
        // The 0.3 s delay lets the attack animation lead the throw.
        Invoke("ThrowJet", 0.3f);
    }

    private Vector3 CalcVelocity(Vector3 posFrom, Vector3 posTo)
    {
        // The launch velocity is solved for the discrete physics step, so the ball lands on posTo
        // after `duration` steps. With fixedDeltaTime 0.02 and lob 1.4 that is 50 × 1.4 = 70
        // steps, or 1.4 s. Position after n steps is posFrom + n·v·t + a·(n²+n)/2 with a = t²·g,
        // and c solves this for v.
        float t = Time.fixedDeltaTime;
        float unit = Mathf.Ceil(1 / t);
        float duration = lob * unit;
        var a = t * t * Physics.gravity;
        var b = posTo;
        var c = (posFrom + (duration * duration + duration) * a / 2 - b) * -1 / duration / t;
        return c;
    }

    Vector3 _tempTargetPosition;
    /// <summary>
    /// 施放
    /// </summary>
    private void ThrowJet()
    {
        if (_ball == null)
        {
            // If ThrowJet runs with no ball, PrepareCast is run again to make one. On cooldown it
            // makes none, and the throw is skipped.
            PrepareCast();
            if (_ball == null)
            {
                return;
            }
        }
        if ((_owner as AIBehaviorAgent).BSndEffect != null)
        {
            (_owner as AIBehaviorAgent).BSndEffect.PlayAttack(-1);
        }
        _ball.transform.SetParent(null);
        // A live skill target overrides the position stored in PrepareCast.
        _targetPosition = (_skillTarget == null) ? _targetPosition : _skillTarget.transform.position;
        float t = Time.fixedDeltaTime;
        float unit = Mathf.Ceil(1 / t);
        float duration = lob * unit;
        Vector3 a = t * t * Physics.gravity;
        Vector3 b = _targetPosition;
        // The aim point is raised 1 unit and pulled 2.5 units back toward the ball along the line
        // between them.
        Vector3 c = CalcVelocity(_ball.transform.position, _targetPosition - Vector3.down - (_targetPosition - _ball.transform.position).normalized * 2.5f);
        Rigidbody rb = _ball.GetComponent<Rigidbody>();
        rb.isKinematic = false;
        rb.useGravity = true;
        rb.velocity = c;
        BallController bc = _ball.GetComponent<BallController>();
        bc.Fire(_targetPosition);
        // After release the ball belongs to its controller. Clearing _ball and _canHurt keeps a
        // later owner death or cancel from destroying the ball in flight.
        _ball = null;
        _canHurt = false;
    }
}
