/*
 * A spider boss skill that spawns _maxCount spider projectiles on a circle around the caster and
 * fires each one at a player's bunker, or at the local player when that player has no bunker. It
 * runs inside HSkillRoutine's state machine. PrepareCast drops back to NONE while the skill is in
 * cooldown; otherwise it plays a pooled summon effect and the attack animation. DoCast plays a hit
 * sound and schedules FireNeedling 0.3 seconds later. OnCancel cancels that scheduled call, starts
 * the cooldown and destroys the projectile held in _needling.
 */
using UnityEngine;
using Ixvovik;

public class FireSpiderEX : HSkillRoutine
{
	public GameObject _summonEffect;
	public int _maxCount = 5;
	public float _bornRaduis = 5;
	GameObject _needling;

	protected BossAgent_Spider _spider;
	Vector3 _targetPosition;
	bool _drawLine = false;
	public override SkillType SType
	{
		get { return SkillType.Needling; }
	}

	public override void InitWithData(AIAgent owner, SkillBase skillBase, float skillPower, int sType)
	{
		base.InitWithData(owner, skillBase, skillPower, sType);
		// This is null when the owner is not a BossAgent_Spider.
		_spider = owner as BossAgent_Spider;
	}

	protected override void OnPrepare()
	{
		base.OnPrepare();
	}
	protected override void OnCancel()
	{
		base.OnCancel();
		CancelInvoke("FireNeedling");
		// A cancel starts the same cooldown as a cast, so Update's NONE state clears _inCD only
		// after _cdTime has passed.
		_lastCastTime = Time.time;
		_inCD = true;
		if (_needling != null)
		{
			_needling.SetActive(false);
			Destroy(_needling);
			_needling = null;
		}
	}

	protected override void PrepareCast()
	{
		base.PrepareCast();
		// The base call may already have set PREPARE. This check overrides it to NONE for any
		// owner in cooldown, including client players, which the base lets through.
		if (_inCD)
		{
			SetNextState(State.NONE);
			return;
		}
		if(_summonEffect != null)
		{
			GameObject temp = PoolUtils.Spawn(_summonEffect, _owner.AcOwner.transform.position, Quaternion.identity, EPoolType.Effect);
			// The pooled summon effect returns to the pool after 2 seconds.
			PoolUtils.Despawn(temp,2.0f,EPoolType.Effect);
		}

		(_owner as  AIBehaviorAgent).AniAgent.CrossFade("Base.Attack.1", 0.1f);
	}

	protected override void OnFinish()
	{
		base.OnFinish();
	}

	protected override void DoCast()
	{
		base.DoCast();
		_drawLine = false;
		(_owner as AIBehaviorAgent).BSndEffect.PlayHit();
		// OnCancel cancels this call by method name, so the string must match FireNeedling.
		Invoke("FireNeedling", 0.3f);
	}

	private void FireNeedling()
	{
		for(int i = 0; i < _maxCount; i++)
		{
			_needling = Instantiate(Resources.Load("Item/SpiderEX")) as GameObject;
			Vector3 randomBornPos = Vector3.forward * _bornRaduis;
			// The integer Random.Range overload gives a whole-degree yaw from 0 to 359, which
			// turns a point _bornRaduis units ahead into a point on a horizontal circle.
			randomBornPos = Quaternion.Euler(0,Random.Range(0,360),0) * randomBornPos;
			_needling.transform.position = randomBornPos + _owner.AcOwner.transform.position;
			SpiderController controller = _needling.GetComponent<SpiderController>();
			controller.Init(_id);
			controller._damage = _damage;
			controller._damageRadius = _damageRange;
			controller._acOwner = _owner.AcOwner;
			// Projectiles cycle through the player ids. With 5 projectiles and 2 ids, projectiles
			// 0 to 4 take ids at positions 0, 1, 0, 1, 0.
			int index = GVEPlayerManager.Instance.PlayerIds[i % GVEPlayerManager.Instance.PlayerIds.Count];
			AIAgent agent = GVEPlayerManager.Instance.GetPlayerByIndex(index).AIAgent;
			Bunker bunker = null;
			// The two player agent types expose their bunker under different member names; any
			// other agent type leaves bunker null.
			if(agent is AIPlayerBase)
			{
				bunker = (agent as AIPlayerBase).CurrentBunker;
			}
			else if(agent is AIPlayerOffline)
			{
				bunker = (agent as AIPlayerOffline).CurBunker;
			}

			if(bunker == null)
			{
				_targetPosition = ActorManager.Instance.LocalPlayer.transform.position;
			}
			else
			{
				_targetPosition = bunker.gameObject.transform.position;
			}
			ExPawn pawn = _needling.GetComponent<ExPawn>();
			pawn.InitWithData(null);
			controller.Fire(_targetPosition);
		}
	}
}
