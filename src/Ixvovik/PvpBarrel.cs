/*
 * An explosive barrel that cycles between hidden, shown and waiting states. OnSpawn shows it with
 * full hp and marks its position used. Death plays the explosion and frees the position. If the
 * last hitter is the local or offline player, death also fires the barrel controller's blast.
 * OnUpdate runs the timers that PvpItemsManager polls to decide when to request a respawn.
 */
using UnityEngine;
using Ixvovik;

namespace Ixvovik
{
	public class PvpBarrel : HItem
	{
		public GameObject _explodeEffect;

		public int _hitPoint;

		protected int _currHp;

		protected Collider _collider;

		private bool _inWait = false;

		private Renderer _renderer;

		private PvpBarrelController _barrelController;

		public int _weighted;//要通过权重选择出生位置

		public float _bornTime = 10;
		public float _rebornTime = 25;
		public float _boomRadius = 10;
		public int _boomDamage = 300;

		private float _waitTime = 10; 

		public PvpBarrelPoints BarrelPosController
		{
			get;
			set;
		}

		public override bool IsAlived
		{
			// In PvP mode a barrel always counts as alive, so local hp never triggers Die. There
			// it dies through the die notification handled by PvpItemsManager.
			get
			{
				if(PvpManager.IsPvPMode)
				{
					return true;
				}
				return _currHp > 0;
			}
		}

		public override bool BeActive
		{
			get{ return _beActive && IsAlived && !_inWait == true; }
		}

		protected override void Awake()
		{
			base.Awake();
			_barrelController = GetComponent<PvpBarrelController> ();
			_collider = GetComponent<Collider>();
			_renderer = GetComponent<Renderer>();
			_renderer.enabled = false;
			// Replaces the prefab reference with its own inactive instance placed at the barrel,
			// which OnDie shows.
			_explodeEffect = GameObject.Instantiate(_explodeEffect) as GameObject;
			_explodeEffect.transform.position = _cacheTransform.position;
			_explodeEffect.SetActive(false);
			_collider.enabled = false;
			_timeCounter = _bornTime;
		}

		public override bool OnUpdate(float deltaTime)
		{
			// While hidden and not waiting, the countdown runs, and false tells the caller to
			// request a respawn. While waiting after SetToWaiting, an expired wait time returns
			// the barrel to the hidden state with a fresh reborn countdown.
			if (!_beActive && !_inWait)
			{
				_timeCounter -= Time.deltaTime;
				if (_timeCounter <= 0)
				{
					return false;
				}
			} 
			else if (_inWait)
			{
				_waitTime -= Time.deltaTime;
				if (_waitTime <= 0)
				{
					_beActive = false;
					_timeCounter = _rebornTime;
					_inWait = false;
				}
			}
			return true;
		}

		protected override void OnSpawn()
		{
			_inWait = false;
			_beActive = true;
			_timeCounter = _rebornTime;
			_renderer.enabled = true;
			_currHp = _hitPoint;
			_collider.enabled = true;
			if(BarrelPosController != null)
			{
				BarrelPosController.DoUsePos(this);
			}
		}

		public override float TakeDamage(Pawn targ, float damage)
		{
			// Shots pass the damage as sent (positive), skills as an hp change (negative).
			_currHp -= (int)Mathf.Abs(damage);
			if (!IsAlived)
			{
				Die();
			}
			return _currHp;
		}

		public override void OnHit(Pawn targ, float damage, Vector3 hitPoint, Vector3 hitDir, BodyType type, GameObject hitPart, bool isCrit = false)
		{
			if(_beActive && IsAlived && !_inWait)
			{
				// Records the last attacker while the barrel is shown, so that the blast in OnDie
				// comes from that actor.
				_barrelController._acOwner = targ as ActionController;
			}
		}

		protected override void OnDie()
		{
			base.OnDie();
			_beActive = false;
			_timeCounter = _rebornTime;
			_inWait = false;
			_renderer.enabled = false;
			_explodeEffect.SetActive(true);

			//爆炸伤害
			_explodeEffect.GetComponent<ParticleSystem>().Play();
			_collider.enabled = false;

			if(_barrelController._acOwner != null &&(_barrelController._acOwner._aiAgent.IsLocalPlayer || _barrelController._acOwner._aiAgent.IsOfflinePlayer))
			{
				_barrelController._damageRadius = _boomRadius;
				_barrelController._damage = _boomDamage;
				_barrelController.Fire();
			}

			if(BarrelPosController != null)
			{
				BarrelPosController.DoNotUsePos(this);
			}
		}

		public void SetKiller(ActionController ac)
		{
			_barrelController._acOwner = ac;
		}

		public override void SetToWaiting()
		{
			_inWait = true;
			_waitTime = _rebornTime + 2f;
		}
	}

}
