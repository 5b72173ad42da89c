/*
 * A boss grenade attack. Preparing, outside cooldown, plays the charge sound and wind-up
 * animation, builds a ball on the head or, for skill type 3, on the back, configures its
 * controller, picks the target point and raises a warning. Casting plays the throw animation and,
 * 0.3 seconds later, ThrowJet detaches the ball, launches it on a ballistic arc, shows a
 * short-lived range ring and fires it. OnCancel destroys a held ball, and the owner's death while
 * _canHurt is set kills the ball and cancels the skill.
 */
using UnityEngine;
using Ixvovik;

public class ThrowSuperBomb : HSkillRoutine
{
    private GameObject _ball;
    private GameObject _rangeDrawer;
	protected BossAgent_Ball _ballball;
    protected bool _canHurt;
    private Vector3 _targetPosition;

    /// <summary>
    /// Values are compared against _skillType; 3 is the super grenade, which uses the back mount
    /// and the SuperGrenade animations.
    /// </summary>
    public enum bombType
    {
        NONE = 0,
        ZombieEyeGrenade = 1,
        WormGrenade = 2,
        WormSuperGrenade = 3,
    }

    private bool _drawLine;

    public float lob = 1.4f;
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

        // Paired with UnRegEvent in OnDestroy so the dispatcher drops this handler when the
        // component goes away.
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
        // Stops a throw still waiting on its 0.3 second delay, then starts the cooldown.
        CancelInvoke("ThrowJet");
        (_owner as AIBehaviorAgent).BSndEffect.StopPlayCharge();
        _lastCastTime = Time.time;
        _inCD = true;

        if (_ball != null)
        {
            // Hidden at once, since Destroy only takes effect at the end of the frame.
            _ball.SetActive(false);
            Destroy(_ball);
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
        if (_skillType != 3)
        {
            (_owner as AIBehaviorAgent).AniAgent.animator.Play("Base.Grenade.Pre");
        }
        else
        {
            (_owner as AIBehaviorAgent).AniAgent.animator.Play("Base.SuperGrenade.Pre");
        }
        if (null == _ball)
        {
            _ball = GetGrenadePrefabByType();
            if (_skillType != 3)
            {
                _ball.transform.parent = _owner.AcOwner._head;
            }
            else
            {
                _ball.transform.parent = _owner.AcOwner._back;
            }
            _ball.transform.localPosition = Vector3.zero;
            BallController bcontroller = _ball.GetComponent<BallController>();
            bcontroller.Init(_id);
            bcontroller._damage = _damage;
            bcontroller._damageRadius = _damageRange;
            bcontroller._acOwner = _owner.AcOwner;
        }
        // Aims at the local player's current bunker if they are in one, otherwise at the player;
        // the point is fixed now, not at release.
        Bunker tempBunker = (ActorManager.Instance.LocalPlayer._aiAgent as AIPlayer).CurrentBunker;
        if ((null == tempBunker))
            _targetPosition = ActorManager.Instance.LocalPlayer.transform.position;
        else
            _targetPosition = tempBunker.gameObject.transform.position;


		// A _damageRange of exactly 500 shows neither warning.
		if (_damageRange < 500)
			PVEUIManager.Instance.indicator.warningIndicator.ShowJetWarning();
		else if (_damageRange > 500)
			PVEUIManager.Instance.indicator.warningIndicator.ShowOtherWarning();

    }



    public object[] OnOwnerDie(bool callBack, params object[] options)
    {
        AIAgent target = options[0] as AIAgent;

        if (target != null && target == _owner)
        {
            // Only a ball still held during the hurt window is killed, and only then is the skill
            // cancelled.
            if (_ball != null && _canHurt)
            {
                _ball.GetComponent<BallController>().KillSelf();
                Cancel();
            }
        }
        // Runs for every enemy death, not just the owner's, and removes any ring at once.
        DestoryRang(0f);
        return null;
    }

    protected override void OnFinish()
    {
        (_owner as AIBehaviorAgent).BSndEffect.StopPlayCharge();
        base.OnFinish();
    }

    protected override void OnPost()
    {
        base.OnPost();
        if (_rangeDrawer != null)
            Destroy(_rangeDrawer, 3);
    }

    #region method

    protected override void DoCast()
    {
        base.DoCast();

        if (_skillType != 3)
        {
            (_owner as AIBehaviorAgent).AniAgent.animator.Play("Base.Grenade.Throw");
        }
        else
        {
            (_owner as AIBehaviorAgent).AniAgent.animator.Play("Base.SuperGrenade.Throw");
        }
        _drawLine = false;
        if (_owner is AIBoss_Worm)
        {
            AIBoss_Worm worm = _owner as AIBoss_Worm;
            // A broken worm boss cancels this skill id instead of throwing.
            if (worm.HasBroken && _id == 6037)
            {
                OnCancel();
                return;
            }
        }

        Invoke("ThrowJet", 0.3f);
    }


    /// <summary>
    /// Returns the launch velocity that lands the ball on posTo after n = lob × physics steps per
    /// second fixed steps. Example: fixedDeltaTime 0.02, lob 1.4 and gravity -9.81 give n = 70 and
    /// a gravity term of 2485 × 0.02² × -9.81 ≈ -9.75, so a level throw starts at about 6.97
    /// upward.
    /// </summary>
    private Vector3 CalcVelocity(Vector3 posFrom, Vector3 posTo)
    {
        float frameTime = Time.fixedDeltaTime;
        float maxPhysicFramePerSecond = Mathf.Ceil(1 / frameTime);

        float drawSteps = lob * maxPhysicFramePerSecond;	//空中共绘出多少个点
        Vector3 deltaPerFrame = frameTime * frameTime * Physics.gravity;
        Vector3 posEnd = posTo;
        
        Vector3 initialVelocity = ((posFrom + (drawSteps * drawSteps + drawSteps) * deltaPerFrame / 2) - posEnd) * (-1) / drawSteps / frameTime;
        return initialVelocity;
    }

    private void ThrowJet()
    {
        if (_ball == null)
        {
            // Rebuilds the ball if none is held; PrepareCast returns early during cooldown and
            // leaves it null.
            PrepareCast();
            if (_ball == null)
                return;
        }
        if((_owner as AIBehaviorAgent).BSndEffect != null)
        {
            (_owner as AIBehaviorAgent).BSndEffect.PlayAttack();
        }
        _ball.transform.SetParent(null);
		Vector3 posTE = _targetPosition - _ball.transform.position;


        // Aims one unit above the target and 2.5 short along the ball-to-target line: a ball at
        // (0,5,0) and a target at (10,0,0) give about (7.76,2.12,0).
        Vector3 initialVelocity = CalcVelocity(_ball.transform.position, _targetPosition - Vector3.down - posTE.normalized * 2.5f);

        Rigidbody rb = _ball.GetComponent<Rigidbody>();
        rb.isKinematic = false;
        rb.useGravity = true;
        rb.velocity = initialVelocity;

        DrawRang();
		DestoryRang(2);
        BallController bcontroller = _ball.GetComponent<BallController>();
        // Re-inits the controller with the id and radius before firing at the true target point.
        bcontroller.Init(_id);
        bcontroller._damageRadius = _damageRange;
        bcontroller.Fire(_targetPosition);
        _ball = null;
        // Closes the hurt window so the owner's later death leaves the thrown ball alone.
        _canHurt = false;
    }

    /// <summary>
    /// WormGrenade and WormSuperGrenade have their own prefabs; every other type uses the SuperBall
    /// prefab.
    /// </summary>
    private GameObject GetGrenadePrefabByType()
    {
        GameObject prefab = null;

        if (_skillType == (int)bombType.WormGrenade)
        {
            prefab = Instantiate(Resources.Load("Item/Boss_Worm_attack02")) as GameObject;
        }
        else if (_skillType == (int)bombType.WormSuperGrenade)
        {
            prefab = Instantiate(Resources.Load("Item/Boss_Worm_zadi")) as GameObject;
        }
        else
        {
            prefab = Instantiate(Resources.Load("Item/SuperBall")) as GameObject;
        }
        return prefab;
    }

    void DrawRang()
    {
        if (_owner.IsLocalPlayer || _owner.IsOfflinePlayer || _owner.IsClientPlayer)
        {
            _rangeDrawer = Instantiate(Resources.Load("Prefabs/ranger")) as GameObject;
        }
        else
        {
            _rangeDrawer = Instantiate(Resources.Load("Prefabs/ranger_enemy")) as GameObject;
        }
        _rangeDrawer.GetComponent<Projector>().orthographicSize = _damageRange;
        _rangeDrawer.transform.position += _targetPosition;

    }

    void DestoryRang(float delaytime)
    {
        if (_rangeDrawer != null)
            Destroy(_rangeDrawer, delaytime);
    }

    #endregion
}
