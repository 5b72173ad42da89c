/*
 * Throws a physics grenade from the owner's left hand at a point. PrepareCast builds a grenade for
 * grenadeType, parents it to the hand, captures the target's position and warns the local player
 * when they are at risk. DoCast starts the cooldown and, throwAniSecs later, ThrowGrenade
 * configures the grenade's controller, detaches it, gives it a ballistic velocity from
 * CalcVelocity, drops a range ring for non-poison types and fires it.
 */
using UnityEngine;
using Ixvovik;

public class SkillBotThrowGrenade : HSkillRoutine
{
    public GrenadeType grenadeType;

    private GameObject _rangeDrawer;

    /// <summary>
    /// Grenade held in the hand between preparing and throwing; null once thrown, so the next
    /// prepare builds a new one.
    /// </summary>
    private GameObject _grenade;

    public float throwAniSecs = 0.3f;

    /// <summary>
    /// Flight time in seconds used by CalcVelocity; a longer flight over the same distance gives a
    /// higher arc.
    /// </summary>
    public float lob = 1.4f;

	/// <summary>
	/// Captured when preparing, so the throw lands where the target stood then, not where it is at
	/// release.
	/// </summary>
	private Vector3 _targetPosition = Vector3.zero;

    public override SkillType SType
    {
        get
        {
            return SkillType.Grenade;
        }
    }

    public override void InitWithData(AIAgent owner, SkillBase skillBase, float skillPower, int sType)
    {
        base.InitWithData(owner, skillBase, skillPower, sType);
    }

    protected override void PrepareCast()
    {
        _owner._onSkill = true;
        _startPrepareTime = Time.time;
        SetNextState(State.PREPARE);


        if (_grenade == null)
        {
            _grenade = GetGrenadePrefabByType(grenadeType);
            _grenade.transform.SetParent(_owner.AcOwner._leftHand);
            _grenade.transform.localPosition = Vector3.zero;
        }

		if (_skillTarget != null)
		{
			_targetPosition = _skillTarget.transform.position;
			// Warns when the local player is the target itself or stands within _damageRange of
			// the aimed point.
			if (ActorManager.Instance.LocalPlayer.gameObject == _skillTarget || (_targetPosition - ActorManager.Instance.LocalPlayer.transform.position).magnitude < _damageRange)
			{
				PVEUIManager.Instance.indicator.warningIndicator.ShowGrenadeWarning();
			}
		}
		
    }

    protected override void DoCast()
    {
        _lastCastTime = Time.time;
        _inCD = true;
        SetNextState(State.POST);
        // Invoke looks the method up by name, so renaming ThrowGrenade needs this string changed
        // too.
        Invoke("ThrowGrenade", throwAniSecs);
    }

    private void ThrowGrenade()
    {
        if (_grenade == null)
        {
            PrepareCast();
        }
		GrenadeController gcontroller = _grenade.GetComponent<GrenadeController>();
		gcontroller.Init(_id);
		gcontroller._damage = _damage;
		// Poison grenades also carry the linger time and damage tick interval from the skill data.
		if (grenadeType == GrenadeType.Poison)
		{
			(gcontroller as PoisonController).poisonStayTime = _skillBaseData.fStayTime;
			(gcontroller as PoisonController).poisonTick = _skillBaseData.fTick;
		}
		gcontroller._damageRadius = _damageRange;


        // Detaching keeps the world position but stops the grenade following the hand's animation
        // once physics moves it.
        _grenade.transform.SetParent(null);
		
        Vector3 initialVelocity = CalcVelocity(_grenade.transform.position, _targetPosition);

        Rigidbody rb = _grenade.GetComponent<Rigidbody>();
        rb.isKinematic = false;
        rb.useGravity = true;
        rb.velocity = initialVelocity;

        if (IsDrawLine())
        {
            DrawLine(_grenade.transform.position, _targetPosition, rb.velocity);
        }

        if (IsDrawRange())
        {
            DrawRanger();
        }

		gcontroller._rangDrawer = _rangeDrawer;
		gcontroller._acOwner = _owner.AcOwner;
		gcontroller.Fire(_targetPosition);
        _grenade = null;
    }

    /// <summary>
    /// Solves posTo = posFrom + n·v·dt + g·dt²·n(n+1)/2 for v, with n = lob × physics steps per
    /// second, so the grenade reaches posTo after n fixed steps. Example: fixedDeltaTime 0.02 gives
    /// 50 steps per second, and lob 1.4 gives n = 70, so the flight lasts about 1.4 seconds.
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

    private bool IsDrawLine()
    {
        return false;
    }

    private void DrawLine(Vector3 from, Vector3 to, Vector3 velocity)
    {
        ParabolaDrawer.DrawLine(from, to, velocity);
    }

    /// <summary>
    /// Poison grenades get no range ring; every other type does.
    /// </summary>
    private bool IsDrawRange()
    {
        if(grenadeType == GrenadeType.Poison)
        {
            return false;
        }

        return true;
    }

    private void DrawRanger()
    {
        _rangeDrawer = Instantiate(Resources.Load("Prefabs/ranger_enemy")) as GameObject;
        _rangeDrawer.GetComponent<Projector>().orthographicSize = _damageRange;
        // Adds the target to the prefab's own position, keeping any offset the prefab carries.
        _rangeDrawer.transform.position += _targetPosition;
    }

    private GameObject GetGrenadePrefabByType(GrenadeType type)
    {
        GameObject prefab = null;
        switch (type)
        {
            case GrenadeType.Grenade:
                prefab = Instantiate(Resources.Load("Item/shoulei")) as GameObject;
                break;
            case GrenadeType.Poison:
                prefab = Instantiate(Resources.Load("Item/Poison")) as GameObject;
                break;
			case GrenadeType.GveGrenade:
				prefab = Instantiate(Resources.Load("Item/GvEGrenade")) as GameObject;
				break;
            default:
                break;
        }

        return prefab;
    }
}
