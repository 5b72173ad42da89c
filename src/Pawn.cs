using System.Collections.Generic;
using UnityEngine;
using Ixvovik;

/// <summary>
/// Anything in the battle that can be shot: soldiers, bots, vehicles, barrels, targets. Holds hit
/// points and the strike (stagger) gauge, invincibility, the HP bar and the list of living enemies.
/// </summary>
public class Pawn : HObject
{
	/// <summary>
	/// Enemies alive in the level; bots join when born and leave when they die or are killed off.
	/// </summary>
	public static List<Pawn> AlivedPawns = new List<Pawn>();

	public AIAgent _aiAgent;
	public HAttribute _hitPoint = new HAttribute();
	public HAttribute _strickPoint = new HAttribute();
	public float _defaultHitPoint = 1;
	public Collider[] _colliders;
	protected UIAgent _uiAgent;

	private ActorData _configData;
	private Transform _cachedTr;
	private bool _invincible;
	private float _invincibleEndTime;

	public ActorData ConfigData
	{
		get { return _configData; }
		set { _configData = value; }
	}

	public Transform cachedTr
	{
		get
		{
			if (_cachedTr == null)
			{
				_cachedTr = transform;
			}
			return _cachedTr;
		}
	}

	public virtual AIAgent AIAgent
	{
		get { return _aiAgent; }
	}

	public virtual ActionSender ActionSender
	{
		get { return null; }
	}

	public UIAgent SelfUIAgent
	{
		get { return _uiAgent; }
	}

	public int ObjID
	{
		get { return GetInstanceID(); }
	}

	public virtual bool IsAlived
	{
		get { return _hitPoint.Value > 0; }
	}

	/// <summary>
	/// True from SetInvincible(true, duration) until the duration has run out or SetInvincible(false).
	/// </summary>
	public bool IsInvincible
	{
		get { return _invincible && Time.time < _invincibleEndTime; }
	}

	/// <summary>
	/// A pawn with a strike gauge is stricked (broken) once the gauge is emptied, until it is refilled.
	/// </summary>
	public bool IsStricked
	{
		get { return _strickPoint.Max > 0 && _strickPoint.Value <= 0; }
	}

	public float HpPercent
	{
		get { return _hitPoint.Max > 0 ? _hitPoint.Value / _hitPoint.Max : 0; }
	}

	public virtual BodyType DefaultBodyType
	{
		get { return BodyType.Chest; }
	}

	protected override void Awake()
	{
		base.Awake();
		_cachedTr = transform;
	}

	public virtual void InitWithData(ActorData data)
	{
		ConfigData = data;
		LoadData();
	}

	/// <summary>
	/// Fills the hit points and the strike gauge from ConfigData (hp, and st for the gauge).
	/// </summary>
	protected virtual void LoadData()
	{
		if (ConfigData == null)
		{
			return;
		}
		_defaultHitPoint = Mathf.Max(1, ConfigData.hp);
		_hitPoint.Init(0, ConfigData.hp, ConfigData.hp, ConfigData.hp);
		_strickPoint.Init(0, ConfigData.st, ConfigData.st, ConfigData.st);
	}

	public virtual void Spawn()
	{
		if (_uiAgent == null)
		{
			_uiAgent = GetComponent<UIAgent>();
		}
	}

	/// <summary>
	/// Removes the pawn from play at once: empties its hit points, leaves the alive list and runs
	/// the death of its AI (as a suicide) or OnDead when it has none.
	/// </summary>
	public virtual void killSelf()
	{
		AlivedPawns.Remove(this);
		if (!IsAlived)
		{
			return;
		}
		_invincible = false;
		_hitPoint.Value = 0;
		if (_aiAgent != null)
		{
			_aiAgent.OnDie(true);
		}
		else
		{
			OnDead();
		}
	}

	public virtual void OnDead()
	{
		AlivedPawns.Remove(this);
	}

	public void SetInvincible(bool invincible, float duration = 9999f)
	{
		_invincible = invincible;
		_invincibleEndTime = invincible ? Time.time + duration : 0;
	}

	public bool IsInLowHealth(float percent)
	{
		return HpPercent <= percent;
	}

	public void HideHPBar()
	{
		if (_uiAgent != null)
		{
			_uiAgent.HidePanel();
		}
	}

	public void ShowHPBar()
	{
		if (_uiAgent != null)
		{
			_uiAgent.ShowPanel();
		}
	}

	/// <summary>
	/// Changes the hit points by damage (negative hurts, positive heals); an invincible pawn takes
	/// no hurt. Returns the hit points left.
	/// </summary>
	public virtual float TakeDamage(Pawn targ, float damage)
	{
		if (damage < 0 && IsInvincible)
		{
			return _hitPoint.Value;
		}
		return HPChange(damage);
	}

	/// <summary>
	/// Changes the strike gauge by damage (negative drains it). Returns the gauge left.
	/// </summary>
	public virtual float TakeStrike(Pawn targ, float damage, StrikeType strick = 0)
	{
		if (damage < 0 && (IsInvincible || IsStricked || !IsAlived))
		{
			return _strickPoint.Value;
		}
		return StrickChange(damage);
	}

	/// <summary>
	/// A hit on a pawn without an AI of its own: the damage, scaled by GetImmunedDamage, comes off
	/// its hit points, and the pawn dies through OnDead when they run out.
	/// </summary>
	public virtual void OnHit(Pawn targ, float damage, Vector3 hitPoint, Vector3 hitDir, BodyType type = BodyType.None, GameObject hitPart = null, bool isCrit = false)
	{
		if (!IsAlived)
		{
			return;
		}
		int realDamage = GetImmunedDamage(damage);
		TakeDamage(targ, -realDamage);
		if (targ != null && targ.AIAgent != null && targ.AIAgent.IsLocalPlayer && PVEUIManager.Instance != null)
		{
			PVEUIManager.Instance.ShowDamageText(realDamage, hitPoint, type, isCrit);
		}
		if (!IsAlived)
		{
			OnDead();
		}
	}

	public virtual float HPChange(float offset)
	{
		return _hitPoint.AddOffset(offset);
	}

	/// <summary>
	/// Takes percent of the maximum hit points away (a negative percent heals).
	/// </summary>
	public virtual float HPChangePercent(float percent)
	{
		return HPChange(-_hitPoint.Max * percent);
	}

	public virtual float StrickChange(float offset)
	{
		return _strickPoint.AddOffset(offset);
	}

	/// <summary>
	/// The part of damage this pawn takes: all of it by default.
	/// </summary>
	public virtual int GetImmunedDamage(float damage)
	{
		return (int)damage;
	}

	public virtual Transform GetPosByBodyPart(BodyPart part)
	{
		return cachedTr;
	}

	public virtual Transform HoldPoints(WeaponHoldType type)
	{
		return cachedTr;
	}
}
