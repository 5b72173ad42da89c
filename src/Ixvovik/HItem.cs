/*
 * Base class for pickups and barrels placed at item points. It holds the type, point index, side
 * and a countdown that subclasses use. A manager calls Init first. OnSpawn then attaches an
 * optional display object and calls the virtual OnSpawn hook. Die releases the item's entry in the
 * manager's target map before the virtual OnDie hook runs.
 */
using UnityEngine;

namespace Ixvovik
{
	public class HItem : Pawn
	{
		public PvpItemType _itemType;
		public int _point;
		public float _lifeTime;

		private int _side;
		protected float _timeCounter;
		protected bool _beActive;

		protected GameObject _displayObj;
		protected Transform _cacheTransform;

		protected PvpItemsManager _owner;


		public int Side
		{
			get{ return _side; }
		}

		public virtual bool BeActive
		{
			get{ return _beActive; }
		}

		public virtual bool CanUse
		{
			get { return false; }
		}

		public Transform CacheTransform
		{
			get{ return _cacheTransform; }
		}
			
		protected override void Awake()
		{
			base.Awake();
			_cacheTransform = transform;
		}

		public void Init(PvpItemsManager pm, int idx, int side)
		{
			_owner = pm;
			_point = idx;
			_side = side;
		}

		public void OnSpawn(PvpItemType itemType, GameObject disp)
		{
			_itemType = itemType;
			_beActive = true;
			// The countdown restarts from _lifeTime on every spawn.
			_timeCounter = _lifeTime;
			if (disp != null)
			{
				_displayObj = disp;
				Transform goTrans = _displayObj.transform;
				goTrans.parent = _cacheTransform;
				goTrans.localPosition = Vector3.zero;
				goTrans.localRotation = Quaternion.identity;
			}
			OnSpawn();
		}

		public void Die()
		{
			PvpItemsManager.Instance.RemoveACTarget(NetID);
			OnDie();
		}

		public virtual void SetToWaiting(){}
			
		protected virtual void OnDie(){}

		protected virtual void OnSpawn(){}

		public virtual bool OnUpdate(float deltaTime)
		{
			return true;
		}


	}

}
