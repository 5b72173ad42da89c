/*
 * Keeps a registry of actors, grouped by group ID and indexed by collider, behind a singleton that
 * is created on first access. RegisterActor adds an actor to its group's list, records it as the
 * local player when its group is LocalPlayer, and maps each of its colliders to it.
 * UnRegisterActor only removes the actor from its group's list. The constructor subscribes to the
 * "ActorCount" event, which reports a group's size, and to "OnLeaveGame", which ends PvP state and
 * empties every collection.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ixvovik
{
	public class ActorManager
	{
		ActionController _localPlayer = null;
		Dictionary<GROUP_ID,List<ActionController>> _actorDict = new Dictionary<GROUP_ID,List<ActionController>> ();
		/// <summary>
		/// Collider-to-actor map, filled by RegisterActor and emptied only by Clear, so an
		/// unregistered actor stays reachable through its colliders until then.
		/// </summary>
		Dictionary<Collider,ActionController> _actorDictByCol = new Dictionary<Collider,ActionController>();
		static ActorManager _instance;
		ActorManager()
		{
			EventDispatcher.RegEvent ("ActorCount",GetActorCount);
			EventDispatcher.RegEvent ("OnLeaveGame",OnLeaveGame);
		}
		public ActionController LocalPlayer
		{
			get
			{
				return _localPlayer;
			}
		}
		public Dictionary<GROUP_ID,List<ActionController>> AllActorsDict
		{
			get
			{
				return _actorDict;
			}
		}
		public static ActorManager Instance
		{
			get
			{
				if (null == _instance)
				{
					// The first access builds the instance, and the constructor subscribes the
					// event handlers at that point.
					_instance = new ActorManager ();
				}
				return _instance;
			}
		}
		~ActorManager()
		{
			_instance = null;
			EventDispatcher.UnRegEvent ("ActorCount",GetActorCount);
			EventDispatcher.UnRegEvent ("OnLeaveGame",OnLeaveGame);
		}

		private object[] OnLeaveGame(bool needCallBack, object[] options)
		{
			PvpManager.IsPvPEnd = true;
			PvpManager.IsPvPMode = false;
			Clear();
			return null;
		}

		public void Clear()
		{
			_localPlayer = null;
			_actorDictByCol.Clear ();
			_actorDict.Clear ();
		}
		public List<ActionController> GetEnemyBysID(GROUP_ID groupID)
		{

			if (_actorDict != null) {

				// AllPlayers builds a new list from the Player and LocalPlayer groups, e.g. 2
				// Player actors plus 1 local player give a 3-element copy, or null if both are
				// empty. Any other group returns the stored list itself, so changes made by the
				// caller change the registry.
				if (groupID == GROUP_ID.AllPlayers) {
					List<ActionController> tmp = new List<ActionController>();
					if (_actorDict.ContainsKey (GROUP_ID.Player) && _actorDict [GROUP_ID.Player] != null) {
						for (int i = 0; i < _actorDict [GROUP_ID.Player].Count; i++) {
							tmp.Add (_actorDict [GROUP_ID.Player] [i]);  
						}
					}
					if (_actorDict.ContainsKey (GROUP_ID.LocalPlayer) && _actorDict [GROUP_ID.LocalPlayer] != null) {
						for (int i = 0; i < _actorDict [GROUP_ID.LocalPlayer].Count; i++) {
							tmp.Add (_actorDict [GROUP_ID.LocalPlayer] [i]);
						}
					}
					if (tmp.Count == 0) {
						return null;
					}
					return tmp;
				}
				if (!_actorDict.ContainsKey (groupID)) {
					return null;
				}
				return _actorDict [groupID];
			}
			return null;
		}
		public void RegisterActor(ActionController actor,GROUP_ID groupID)
		{
			if (!_actorDict.ContainsKey (groupID)) {
				_actorDict [groupID] = new List<ActionController> ();
			}
			_actorDict [groupID].Add(actor);
			if (groupID == GROUP_ID.LocalPlayer) {
				_localPlayer = actor;
			}
			// A collider that is already mapped keeps its first owner, so a later actor sharing it
			// is not added.
			for (int i = 0; i < actor._colliders.Length; i++) {
				if (!_actorDictByCol.ContainsKey (actor._colliders [i])) {
					_actorDictByCol.Add (actor._colliders [i], actor);
				}
			}

		}
		public void UnRegisterActor(ActionController actor,GROUP_ID groupID)
		{
			List<ActionController> actorList;
			if(_actorDict.TryGetValue(groupID,out actorList))
			{
				// Collider mappings and _localPlayer are left unchanged here.
				actorList.Remove (actor);
			}
		}
		public void Broadcast(string msgName, object[] attach)
		{
			foreach (var pair in _actorDict) {
				for (int i = 0; i < pair.Value.Count; i++) {
					// Every actor in every group receives the same message name and attachment.
					pair.Value [i].Send (msgName, attach);
				}
			}
		}
		//reut value is count
		object[] GetActorCount(bool needCallBack, object[] options)
		{
			// options[0] is unboxed as an int before the enum cast, so it must hold a boxed int. A
			// group that was never registered gives a count of 0.
			GROUP_ID gID = (GROUP_ID)(int)options [0];
			int count = 0;
			List<ActionController> tmpList;
			if (null != _actorDict && _actorDict.TryGetValue (gID, out tmpList)) {
				count = tmpList.Count;
			}
			return new object[]{count};
		}

		public ActionController GetActorByCollider(Collider col)
		{
			if (null != _actorDictByCol && _actorDictByCol.ContainsKey (col)) {
				return _actorDictByCol [col];
			} else
				return null;
		}
		public bool IsTeamMate(ActionController ac1,ActionController ac2)
		{
			// Enemy matches only Enemy, and LocalPlayer and Lansquenet match each other. Every
			// other group, Player included, never counts as a teammate, not even of its own group.
			bool isTeamPlayer = false;
			GROUP_ID gIDByAC1 = ac1.AIAgent._groupId;
			GROUP_ID gIDByAC2 = ac2.AIAgent._groupId;
			switch (gIDByAC1) {
			case GROUP_ID.Enemy:
				if (gIDByAC2 == GROUP_ID.Enemy) {
					isTeamPlayer = true;
				}
				break;
			case GROUP_ID.LocalPlayer:
				if (gIDByAC2 == GROUP_ID.LocalPlayer || gIDByAC2 == GROUP_ID.Lansquenet) {
					isTeamPlayer = true;
				}
				break;
			case GROUP_ID.Lansquenet:
				if (gIDByAC2 == GROUP_ID.LocalPlayer || gIDByAC2 == GROUP_ID.Lansquenet) {
					isTeamPlayer = true;
				}
				break;
			case GROUP_ID.OfflinePlayer:
				break;
			case GROUP_ID.AllPlayers:
				break;
			case GROUP_ID.Hostage:
				break;
			default:
				break;
			}
			return isTeamPlayer;
		}
	}
}
