/*
 * Runs the pickups and barrels of a PvP match through a single scene instance. Start splits the
 * item points into two sides, gives each one a net ID of its point index plus 150, and registers
 * it; barrels grouped under PvpBarrelPoints are registered the same way. On the host, Update
 * counts down a spawn timer for each side and fills free barrel positions. Spawn requests go out
 * through ItemsSender and come back as notifications, which OnMessage turns into shown items,
 * pickups and barrel deaths. Points move between the free _itemPoints list and _itemPointsUsed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Ixvovik 
{
	public class PvpItemsManager : MonoBehaviour
	{
		private int _itemsCountForHealth = 0;
		private int _itemsCountForGrenade = 0;
		private int _itemsCountForRocket = 0;

		public float _cdForCreateItem;
		public float _lifeOfItem;
		public GameObject _grenade;
		public GameObject _rocket;
		public GameObject _medkid;

		private bool _beActive;

		private static PvpItemsManager _instance;

		public static PvpItemsManager Instance
		{
			get{ return _instance; }
		}

		private bool _offlineMode = false;

		/// <summary>
		/// Maps an item net ID to the actor that claimed it. TryGetACTarget refuses a second claim
		/// on the same item, and HItem.Die releases the claim.
		/// </summary>
		private Dictionary<int, int> _aiTarget = new Dictionary<int, int>(); //itemId--targetId

		public bool TryGetACTarget(int itemID, int acID)
		{
			if(_aiTarget.ContainsKey(itemID))
			{
				return false;
			}
			_aiTarget.Add(itemID, acID);
			return true;
		}

		public bool RemoveACTarget(int itemID)
		{
			if(!_aiTarget.ContainsKey(itemID))
			{
				return false;
			}
			_aiTarget.Remove(itemID);
			return true;
		}

		/// <summary>
		/// Registered under the shared ID 150 and under each item's own net ID, so this one handler
		/// sees all item and barrel notifications; the data ID selects the branch.
		/// </summary>
		bool OnMessage(NTCommonData ntd)
		{
			if(ntd._dataID == (int)DataMapping.CMatchItemsSpawnNtf)
			{
				Protocol.MatchItemsSpawnNtf rsp = (Protocol.MatchItemsSpawnNtf)ntd._data;
				StartSpawnItems(rsp.netID, (PvpItemType)rsp.itemType);
			}

			if(ntd._dataID == (int)DataMapping.CMatchItemsPickupNtf)
			{
				var req = (Protocol.MatchItemsPickupNtf)ntd._data;
				OnPickupReally(req.netID, req.actorID, req.value, (PvpItemType)req.itemType);
			}

			if (ntd._dataID == (int)DataMapping.CMatchDieNtf)
			{
				var it = (Protocol.MatchDieNtf)ntd._data;
				HItem barrel = HObjectManager.GetObjByNetID (it.common.netId) as HItem;
				// Only barrels react to a die notification. A killer, when one is given, is
				// recorded so the blast in OnDie comes from that actor.
				if(barrel is PvpBarrel)
				{
					if (it.killer != -1)
					{
						(barrel as PvpBarrel).SetKiller(HObjectManager.GetObjByNetID(it.killer) as ActionController);
					}
					barrel.Die();
				}
			}
			return true;
		}

		private void StartSpawnItems(int netID, PvpItemType pit)
		{
			var item = HObjectManager.GetObjByNetID(netID) as HItem;
			if (item != null)
			{
				// A point named by a notification but still listed as free is moved to the used
				// list, which keeps the two lists consistent on machines that did not pick the
				// point.
				if (_itemPoints.Contains(item))
				{
					_itemPoints.Remove(item);
					_itemPointsUsed.Add(item);
				}
				if (pit == PvpItemType.grenade)
				{
					var go = GameObject.Instantiate(_grenade) as GameObject;
					item.OnSpawn(pit, go);
				}
				else if (pit == PvpItemType.rocket)
				{
					var goO = GameObject.Instantiate(_rocket) as GameObject;
					item.OnSpawn(pit, goO);
				}
				else if (pit == PvpItemType.medkit)
				{
					var goT = GameObject.Instantiate(_medkid) as GameObject;
					item.OnSpawn(pit, goT);
				}
				else if( pit == PvpItemType.none || pit == PvpItemType.smallBarrel)
				{
					item.OnSpawn(pit, null);
				}

			}
		}


		private float _cdTimeOneSide;
		private float _cdTimeOtherSide;
		private int _currentNetIdCnt;
		private int _itemsCountsOneSide;
		private bool _itemLeft;
		private bool _itemRight;
		public List<HItem> _itemPoints = new List<HItem>();
		private List<HItem> _barrelItems = new List<HItem>();
		public List<PvpBarrelPoints> _barrelPos = new List<PvpBarrelPoints>();

		public List<HItem> BarrelItems
		{
			get{ return _barrelItems; }
		}

		private List<HItem> _itemPointsUsed = new List<HItem>();
		public List<HItem> ItemPointsUsed
		{
			get { return _itemPointsUsed; }
		}
			
		private ItemsSender _itemSender = new ItemsSender();


		public void Run()
		{
			_beActive = true;
			_cdTimeOneSide = _cdForCreateItem;
			_cdTimeOtherSide = _cdForCreateItem;
		}

		private void InitBarrel()
		{
			int i = 0;
			for(; i < _barrelPos.Count; i++)
			{
				var point = _barrelPos [i];
				for (int idx = 0; idx < point._barrels.Count; idx++) 
				{
					var tep = point._barrels [idx];
					// Barrel points are numbered after all item points. Example: 6 item points and
					// two groups of 3 and 2 barrels give barrel points 7 to 9 and 10 to 11, and
					// net IDs 157 to 159 and 160 to 161.
					tep.Init (this, _currentNetIdCnt + idx + 1, point._side);
					tep._hitPoint = point._hp;
					tep._boomDamage = point._damage;
					tep._rebornTime = point._rebornTime;
					tep._bornTime = point._bornTime;
					tep.BarrelPosController = point;
					tep._boomRadius = point._radius;

					tep.RegisterNetID(tep._point + 150);
					Debug.Log(string.Format("barrel {0}",tep._point + 150));
					EventDispatcher.RegNetEvent(tep.NetID, OnMessage);
				}
				_currentNetIdCnt += point._barrels.Count;
			}


		}

		public void Start()
		{
			_currentNetIdCnt = 0; 
			// The first half of the list is side 0 and the rest is side 1. With an odd count such
			// as 5, two points go to side 0 and three to side 1.
			_itemsCountsOneSide = _itemPoints.Count / 2;
			int i = 0;
			for (; i < _itemPoints.Count; i++)
			{
				if ( i < _itemsCountsOneSide)
				{
					_itemPoints[i].Init(this, i + 1, 0);
				} 
				else
				{
					_itemPoints[i].Init(this, i + 1, 1);
				}
				_itemPoints[i].RegisterNetID(_itemPoints[i]._point + 150);
				EventDispatcher.RegNetEvent(_itemPoints[i].NetID, OnMessage);
			}

			_currentNetIdCnt += _itemPoints.Count;
			InitBarrel();
				

		}



		public void Awake()
		{
			_instance = this;
			EventDispatcher.RegNetEvent(150 , OnMessage);
		}

		public void OnDestroy()
		{
			EventDispatcher.UnRegNetEvent(150, OnMessage);

			for(int i = 0; i < _itemPoints.Count; i++)
			{
				EventDispatcher.UnRegNetEvent(_itemPoints[i].NetID, OnMessage);
			}

			for(int i = 0; i < _itemPointsUsed.Count; i++)
			{
				EventDispatcher.UnRegNetEvent(_itemPointsUsed[i].NetID, OnMessage);
			}

			for(int i = 0; i < _barrelItems.Count; i++)
			{
				EventDispatcher.UnRegNetEvent(_barrelItems[i].NetID, OnMessage);
			}

			for (int i = 0; i < _barrelPos.Count; i++)
			{
				var point = _barrelPos [i];
				for (int idx = 0; idx < point._barrels.Count; idx++) 
				{
					var tep = point._barrels [idx];
					EventDispatcher.UnRegNetEvent(tep.NetID, OnMessage);
				}
				_currentNetIdCnt += point._barrels.Count;
			}
			_itemPoints = null;
			_itemPointsUsed = null;
			_barrelItems = null;
			_instance = null;
		}

		private void Update()
		{
			if (_beActive && !PvpManager.IsPvPEnd)
			{
				bool leftSide = false;
				bool rightSide = false;
				for (int i = 0; i < _itemPointsUsed.Count; i++)
				{
					if(_itemPointsUsed[i].Side == 0)
					{
						leftSide = true;
					}
					else
					{
						rightSide = true;
					}
					// Any used point, shown or still waiting, marks its side as busy and blocks
					// new spawns there. An item whose OnUpdate returns false is killed and
					// returned to the free list, and i is stepped back for the shifted entry.
					if(!_itemPointsUsed[i].OnUpdate(Time.deltaTime))
					{
						_itemPointsUsed[i].Die();
						_itemPoints.Add(_itemPointsUsed[i]);
						_itemPointsUsed.RemoveAt(i);
						--i;
					}
				}
				if (PvpManager.IsHost)
				{
					if (!leftSide && _cdTimeOneSide >= 0)
					{
						_cdTimeOneSide -= Time.deltaTime;
						if (_cdTimeOneSide < 0)
						{
							// Integer Random.Range excludes its upper bound, so the type is an
							// enum value from 1 to 4.
							SpawnItem((PvpItemType)UnityEngine.Random.Range(1, 5), 0);
							_cdTimeOneSide = _cdForCreateItem;
						}
					}
					if (!rightSide && _cdTimeOtherSide >= 0)
					{
						_cdTimeOtherSide -= Time.deltaTime;
						if (_cdTimeOtherSide < 0)
						{
							SpawnItem((PvpItemType)UnityEngine.Random.Range(1, 5), 1);
							_cdTimeOtherSide = _cdForCreateItem;
						}
					}

					for (int i = 0; i < _barrelPos.Count; i++)
					{
						var point = _barrelPos [i];
						// A group below its target count fills every missing slot at once, and
						// RandomPos weights each pick.
						if (!point.OnUpdate (Time.deltaTime)) 
						{
							var pos = point.GetNextPos ();
							while (pos != null) 
							{
								point.DoUsePos (pos);
								pos = point.GetNextPos ();
							}
						}
					}

					for (int i = 0; i < _barrelItems.Count; ++i)
					{
						// A barrel whose hidden countdown has ended is set to waiting and a spawn
						// request is sent. It appears when the notification returns.
						if(!_barrelItems[i].OnUpdate(Time.deltaTime))
						{
							SpawnBarrel (_barrelItems [i]);
						}
					}

				}
			}
		}

		void LateUpdate()
		{
			if (PvpManager.IsPvPEnd == true)
			{
				return;
			}
			bool leftItem = false;
			bool rightItem = false;
			Camera main = PVECameraController.Instance.Core;
			Vector3 pos = Vector3.zero;
			for (int i = 0; i < _itemPointsUsed.Count; i++)
			{
				if (!_itemPointsUsed[i].BeActive)
				{
					continue;
				}
				if(PvpManager._selfSide != _itemPointsUsed[i].Side)
				{
					continue;
				}
				pos = main.WorldToScreenPoint(_itemPointsUsed[i].CacheTransform.position);
				// Only active items on the player's own side that lie outside the screen width
				// raise a warning.
				if(pos.x < 0 || pos.x > Screen.width)
				{
					Vector3 motherDic = Vector3.forward;
					if(PvpManager.SelfPos >= 1000)
					{
						motherDic = -Vector3.forward;
					}
					Vector3 childDic = _itemPointsUsed[i].CacheTransform.position - ActorManager.Instance.LocalPlayer.transform.position;
					childDic.y = 3.0f;
					// The 2D cross product of the facing direction and the direction to the item
					// gives the side; a positive value means left. Facing flips when SelfPos is
					// 1000 or more. Example: facing (0,0,1) with the item 5 units to the left in x
					// gives s = 0*dz - (-5)*1 = 5, so left.
					float s = motherDic.x * childDic.z - childDic.x * motherDic.z;
					if (s > 0)
					{
						leftItem = true;
					}
					else
					{
						rightItem = true;
					} 
				}
				if(leftItem && rightItem)
				{
					break;
				}
			}
			// The UI is notified only when either flag changes.
			if(leftItem != _itemLeft || rightItem != _itemRight)
			{
				_itemLeft = leftItem;
				_itemRight = rightItem;
				PVEUIManager.Instance.ShowItemWarning(_itemLeft,_itemRight);
			}
		}

		public void OnPickupReally(int netID, int actorID, int value, PvpItemType pit)
		{
			// Only non-host machines remove the item here, and only while it is still in the used
			// list. Every receiver then credits the actor with the value.
			if (!PvpManager.IsHost)
			{
				HItem pvpItem = (HItem)HObjectManager.GetObjByNetID(netID);
				if (_itemPointsUsed.Contains(pvpItem))
				{
					OnPickup(pvpItem, null);
				}
			}
			ActionController ac = (ActionController)HObjectManager.GetObjByNetID(actorID);
			if (ac != null)
			{
				ac.AddPvpItems(pit, value);
			}
		}

		public void OnPickup(HItem pi, ActionController ac)
		{
			pi.Die();
			_itemPointsUsed.Remove(pi);
			_itemPoints.Add(pi);
			if (ac != null)
			{
				// Only a pickup by the local or offline player is reported to the server.
				if(ac._aiAgent.IsLocalPlayer || ac._aiAgent.IsOfflinePlayer)
				{
					_itemSender.SendPickupItem((int)pi._itemType, pi.NetID, ac.NetID);
				}
			}
		}

		public void SpawnItem(PvpItemType pit, int side)
		{
			int rindex = UnityEngine.Random.Range(0, _itemPoints.Count);
			// Draws random indices until one falls on the requested side.
			while(_itemPoints[rindex].Side != side)
			{
				rindex = UnityEngine.Random.Range(0, _itemPoints.Count);
			}
			var pi = _itemPoints[rindex];
			_itemPoints.Remove(pi);
			_itemPointsUsed.Add(pi);
			_itemSender.SendCreateItem((int)pit, pi.NetID);
			// The point is reserved and set to waiting at once. It becomes visible when the spawn
			// notification arrives, or immediately in offline mode.
			pi.SetToWaiting();
			if(_offlineMode == true)
			{
				StartSpawnItems (pi.NetID, pit);
			}
				
		}

		public void SpawnBarrel(HItem pi)
		{
			pi.SetToWaiting();
			var bar = pi as PvpBarrel;
			_itemSender.SendCreateItem((int)bar._itemType, pi.NetID);
		}
	}

}
