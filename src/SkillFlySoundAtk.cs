/*
 * A flying bot's sound attack that explodes at a point chosen while preparing. Preparing, outside
 * cooldown, fixes the target point, shows a prepare effect at the skill point, raises the jet
 * warning and draws a range ring that lives at most four seconds. Casting plays the cast animation
 * and hit sound, and after castAniSecs RealSkillCast creates the projectile, which explodes on
 * Fire at the stored point. Entering the post state removes the ring early.
 */
using UnityEngine;
using Ixvovik;

public class SkillFlySoundAtk : HSkillRoutine
{
    public GameObject skillPrepareEffect, skillPrefab;

    private GameObject _rangeDrawer;

	private Vector3 _targetPosition;

    public float castAniSecs = 0.8f;

    public override void InitWithData(AIAgent owner, SkillBase skillBase, float skillPower, int sType)
    {
        base.InitWithData(owner, skillBase, skillPower, sType);
    }

    protected override void PrepareCast()
    {
        base.PrepareCast();

        // Skipped during cooldown, so no effect, warning or ring is shown.
        if (_inCD)
        {
            SetNextState(State.NONE);
            return;
        }
        // The effect sets _targetPosition, so it must run before DrawRang. With no skill target,
        // the ring is drawn at the local player.
        PlayPrepareEffect();
		PVEUIManager.Instance.indicator.warningIndicator.ShowJetWarning();
        DrawRang();
		DestoryRang(4f);
    }

    protected override void DoCast()
    {
        base.DoCast();

        if (_skillTarget == null)
        {
            return;
        }

        _owner.AniAgent.CrossFade("Base.UseSkill.Cast", 0.1f);
		(_owner as BotAgent_Fly).BSndEffect.PlayHit();
        Invoke("RealSkillCast", castAniSecs);
    }

    private Transform GetSkillStartPoint()
    {
        Transform startPoint = _owner.AcOwner.skillPoint;
        if (startPoint == null)
        {
            startPoint = _owner.transform;
        }
        return startPoint;
    }

    private void PlayPrepareEffect()
    {
		if (_skillTarget != null)
			_targetPosition = _skillTarget.transform.position;
		else
			_targetPosition = ActorManager.Instance.LocalPlayer.transform.position;
        if (skillPrepareEffect != null)
        {
			GameObject go = PoolUtils.Spawn(skillPrepareEffect, GetSkillStartPoint().position, Quaternion.identity, EPoolType.Effect);
            PoolUtils.Despawn(go, _prepareDuration, EPoolType.Effect);
        }
    }

    protected override void OnPost()
    {
        base.OnPost();
		if (_rangeDrawer != null)
			Destroy(_rangeDrawer);
    }

    private void RealSkillCast()
    {
        // Created with Instantiate at the skill point; its Fire explodes at once at
        // _targetPosition, the point captured when preparing.
        GameObject ThrowJet = Instantiate(skillPrefab, GetSkillStartPoint().position, Quaternion.identity) as GameObject;
        SkillItemLineToTarget script = ThrowJet.GetComponent<SkillItemLineToTarget>();
        if (script == null)
        {
            PoolUtils.Despawn(ThrowJet, EPoolType.Effect);
            return;
        }
        script.Init(_id);
        script._acOwner = _owner.AcOwner;
        script._damage = _damage;
        // The blast radius is fixed at 2, independent of the _damageRange that sizes the ring.
        script._damageRadius = 2;
        script.Fire(_targetPosition);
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
		// Adds the target to the prefab's default position so the prefab's own offset is kept.
		_rangeDrawer.transform.position += _targetPosition;

	}

	/// <summary>
	/// Schedules the ring's destruction after delaytime seconds; OnPost may remove it sooner.
	/// </summary>
	void DestoryRang(float delaytime)
	{
		if (_rangeDrawer != null)
			Destroy(_rangeDrawer, delaytime);
	}
}
