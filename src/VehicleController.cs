using UnityEngine;
using Ixvovik;

/// <summary>
/// The pawn of a vehicle (truck, helicopter, elevator): its stats come from the VehicleInfo row,
/// its agent is the Vehicle that carries the passengers, and it is wrecked when shot down.
/// </summary>
public class VehicleController : Pawn
{
	public GameObject crashEffect;
	public GameObject crashMesh;
	public GameObject normalMesh;
	public AudioClip moveAudio;
	public AudioClip crashAudio;

	[HideInInspector]
	public Vehicle vehicle;

	protected VehicleMoveAgent _moveAgent;
	protected AudioSource _audioSource;

	protected override void Awake()
	{
		base.Awake();
		vehicle = GetComponent<Vehicle>();
		_aiAgent = vehicle;
		_moveAgent = GetComponent<VehicleMoveAgent>();
		_uiAgent = GetComponent<UIAgent>();
		_audioSource = GetComponent<AudioSource>();
	}

	/// <summary>
	/// Stats grow with the level as a bot's do: hit points (base + growth * level) * health factor,
	/// likewise the gun damage.
	/// </summary>
	public void InitWithData(ActorData data, VehicleInfo info, int incLevel)
	{
		int level = Mathf.Max(1, info.iLevel + incLevel);
		data.dbid = info.id;
		data.name = info.szDisplayName;
		data.level = level;
		data.iUnitype = info.iUnitType;
		data.speed = info.fMoveSpeed;
		data.tag = info.iTag;
		data.rewardScoreFactor = info.fRewardScoreFactor;
		data.botWeaponIds = new int[] { info.iMainWeaponResId };
		BotProp prop = DAO<BotProp>.GetById(info.iAttrType);
		if (prop != null)
		{
			data.hp = Mathf.Max(1, (int)((prop.fBaseHP + prop.fGrowHP * level) * info.fHealthFactor));
			data.armor = prop.fBaseArmor + prop.fGrowArmor * level;
			data.weaponDamage = (int)((prop.fBaseDamage + prop.fGrowDamage * level) * info.fDamageFactor);
			data.aiHitPercent = prop.fHitPercent * info.fHitRateFactor;
			data.damagePercent = prop.fDamagePercent;
		}
		InitWithData(data);
	}

	public override void Spawn()
	{
		base.Spawn();
		vehicle.ActiveAI(true);
	}

	protected virtual void LateUpdate()
	{
		if (IsAlived)
		{
			vehicle.UpdateVehicle();
		}
	}

	public override int GetImmunedDamage(float damage)
	{
		return (int)(damage * ConfigData.damagePercent);
	}

	/// <summary>
	/// A vehicle shot down counts as a kill for the level's objectives.
	/// </summary>
	public override void OnHit(Pawn targ, float damage, Vector3 hitPoint, Vector3 hitDir, BodyType type = BodyType.None, GameObject hitPart = null, bool isCrit = false)
	{
		bool wasAlive = IsAlived;
		base.OnHit(targ, damage, hitPoint, hitDir, type, hitPart, isCrit);
		if (wasAlive && !IsAlived)
		{
			TaskEventData eventData = new TaskEventData();
			eventData.victim = this;
			TaskManager.Instance.OnKill(eventData);
			HideHPBar();
		}
	}

	/// <summary>
	/// Stops where it is, kills its riders and turns into its wreck, gone after a few seconds.
	/// </summary>
	public override void OnDead()
	{
		base.OnDead();
		vehicle.StopFire();
		if (_moveAgent != null)
		{
			_moveAgent.Disable();
		}
		vehicle.LeaveAllPassengers();
		if (normalMesh != null && crashMesh != null)
		{
			normalMesh.SetActive(false);
			crashMesh.SetActive(true);
		}
		if (crashEffect != null)
		{
			crashEffect.SetActive(true);
		}
		PlayCrashAudio();
		Invoke("Disapear", 4f);
	}

	public void PlayMoveAudio()
	{
		if (_audioSource != null && moveAudio != null)
		{
			_audioSource.clip = moveAudio;
			_audioSource.loop = true;
			_audioSource.Play();
		}
	}

	public void PlayCrashAudio()
	{
		if (_audioSource != null && crashAudio != null)
		{
			_audioSource.Stop();
			_audioSource.PlayOneShot(crashAudio);
		}
	}

	protected void Disapear()
	{
		gameObject.SetActive(false);
	}
}
