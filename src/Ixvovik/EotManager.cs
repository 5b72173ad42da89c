/*
 * Keeps a static list of effect-over-time entries for each target ID and applies server
 * notifications that change actor hit points. Static OnEffect and OffEffect add and remove
 * entries. LateUpdate advances the entries every frame. Each time the accumulated time reaches
 * cdTime, it sums each target's SnapShot values and drops disabled entries. In PvP mode it also
 * queues those sums in an EotSender and sends them together.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ixvovik
{
	public class EotManager : MonoBehaviour
	{
		/// <summary>
		/// Static and shared by all instances. It collects frame time toward the next tick and
		/// keeps the remainder after each tick.
		/// </summary>
		private static float _timeCounter;

		private EotSender _eotSender=new EotSender();

		public static float cdTime = 3f;

		private static Dictionary<int, List<EotDetails>> _eotDetails = new Dictionary<int, List<EotDetails>>();

		private void Awake()
		{
			EventDispatcher.RegNetEvent(1, new EventDispatcher.OnNetEvent(OnNetCall));
		}

		private void OnDestroy()
		{
			EventDispatcher.UnRegNetEvent(1, new EventDispatcher.OnNetEvent(OnNetCall));
		}
			
		private bool OnNetCall(NTCommonData ntd)
		{
			switch ((DataMapping)ntd._dataID)
			{

			case DataMapping.CMatchEotAttributeNtf:
				var req1 = ntd._data as Protocol.MatchEotAttributeNtf;
				// The notification holds parallel lists: value[i] is the hit point change for
				// netID[i]. Entries of -1, and IDs that resolve to no ActionController, are
				// skipped.
				for (int i = 0; i < req1.netID.Count; i++)
				{
					if (req1.netID[i] != -1)
					{
						Debug.Log(string.Format("Eotmanager netid={0}",req1.netID[i]));
						ActionController actor = HObjectManager.GetObjByNetID(req1.netID[i]) as ActionController;
						if (actor == null)
						{
							continue;
						}
						actor.HPChange(req1.value[i]);
						if(actor._aiAgent.IsLocalPlayer)
						{
							PVEUIManager.Instance.OnPlayerHpChange(actor._hitPoint.Value,actor.ConfigData.hp,req1.value[i]);
						}
					}
				}
				break;
			default:
				break;
			}
			return true;
		}

		public static void ClearData()
		{
			_eotDetails.Clear();
		}

		public static bool HasEffectOn(int targetID)
		{
			if(_eotDetails.ContainsKey(targetID) && _eotDetails[targetID] != null && _eotDetails[targetID].Count > 0)
			{
				return true;
			}
			return false;
		}

		public static void OffEffect(int targetID)
		{
			if (_eotDetails.ContainsKey(targetID))
			{
				for (int i = 0; i < _eotDetails[targetID].Count; i++)
				{
					_eotDetails[targetID].RemoveAt(i);
				}
				_eotDetails[targetID].Clear();
				_eotDetails.Remove(targetID);
			}
		}

		public static int OnEffect(int hitID,int targetID, float changeSpeed, float totalTime = 0f)
		{
			EotDetails ed = new EotDetails(hitID,targetID, changeSpeed, totalTime);
			if(!_eotDetails.ContainsKey(targetID))
			{
				_eotDetails.Add(targetID, new List<EotDetails>());
			}
			_eotDetails[targetID].Add(ed);
			return ed.EotID;
		}

		public static void OffEffect(int targetID, int effectID)
		{
			if (_eotDetails.ContainsKey(targetID))
			{
				for (int i = 0; i < _eotDetails[targetID].Count; i++)
				{
					if(_eotDetails[targetID][i].EotID == effectID)
					{
						_eotDetails[targetID].RemoveAt(i);
						break;
					}
				}
			}
		}

		private void LateUpdate()
		{
			if (_timeCounter < cdTime)
			{
				bool flag = false;
				_timeCounter += Time.deltaTime;
				// Example: with cdTime 3 and the counter at 2.9, a 0.2 s frame brings it to 3.1.
				// That fires a tick and leaves 0.1, so leftover time carries into the next period.
				if (_timeCounter >= cdTime)
				{
					flag = true;
					_timeCounter -= cdTime;
				}
				if (flag)
				{
					foreach (KeyValuePair<int, List<EotDetails>> pair in _eotDetails)
					{
						if(pair.Value != null && pair.Value.Count != 0)
						{
							int num = 0;
							for (int i = 0; i < pair.Value.Count; i++)
							{
								pair.Value[i].Update(Time.deltaTime);
								num += pair.Value[i].SnapShot();
								// A disabled entry is removed after its snapshot is counted. i is
								// stepped back so that the entry shifted into slot i is not
								// skipped.
								if (!pair.Value[i].Enabled)
								{
									pair.Value.RemoveAt(i);
									i--;
								}
							}
							if (PvpManager.IsPvPMode)
							{
								if (pair.Key == -1)
								{
									Debug.Log("sdasdasdasd" + pair.Key);
								}
								// The target key is mapped to a net ID before queueing.
								// SendEotData below sends the totals of all targets for this tick.
								_eotSender.AddEotData(HObjectManager.GetNetID(pair.Key), num);
							}
						}
					}
					if (PvpManager.IsPvPMode)
					{
						_eotSender.SendEotData();
					}
				}
				else
				{
					foreach (KeyValuePair<int, List<EotDetails>> pair2 in _eotDetails)
					{
						for (int j = 0; j < pair2.Value.Count; j++)
						{
							pair2.Value[j].Update(Time.deltaTime);
						}
					}
				}
			}
		}
	}
}
