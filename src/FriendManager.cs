/*
 * Keeps the client's friend roster and related player lookups in memory, built from server
 * player-list responses and kept in step with the local player_friend table. SyncFrinedList clears
 * the caches, reads friend ids and types from the local database into _friendTypes, and queues one
 * player-list request. That request's response passes through OnGetListSucc and InitFriendListData
 * into AddFriend, which indexes each friend by id, by platform list, by stage and by challenge
 * index. Row inserts and deletes on player_friend arrive through OnPlayerFriendChange and add,
 * update or remove single friends. Recommended players, rank-zone players and incoming friend
 * requests live in separate dictionaries, each filled by its own request.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class FriendManager : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Created by SyncFrinedList; a previous queue has its tasks removed and is dropped before a
	/// new one is created.
	/// </summary>
	private Ixvovik.TaskQueneManager _taskManager;

	/// <summary>
	/// Owns the FriendInfo for every current friend, keyed by player id. The platform lists and the
	/// stage and challenge maps hold ids of, or references to, these same objects, and AddFriend
	/// and RemoveFriend update them together.
	/// </summary>
	private Dictionary<int, Ixvovik.FriendInfo> _friendsDic = new Dictionary<int, Ixvovik.FriendInfo>();

	/// <summary>
	/// Ids of friends whose type equals the facebook value; friends of any other type are not in
	/// this list.
	/// </summary>
	private List<int> _fbList = new List<int>();

	/// <summary>
	/// Ids of friends whose type equals the gamefriend value; together with _fbList this is what
	/// IsEmpty checks.
	/// </summary>
	private List<int> _gameList = new List<int>();

	/// <summary>
	/// Stage id to (friend id to FriendInfo); the inner values are the same objects held in
	/// _friendsDic.
	/// </summary>
	private Dictionary<int, Dictionary<int, Ixvovik.FriendInfo>> _friendStageDataArray = new Dictionary<int, Dictionary<int, Ixvovik.FriendInfo>>();

	/// <summary>
	/// Challenge index to (friend id to FriendInfo), holding only friends whose challenge score is
	/// nonzero.
	/// </summary>
	private Dictionary<int, Dictionary<int, Ixvovik.FriendInfo>> _friendChallengeDataArray = new Dictionary<int, Dictionary<int, Ixvovik.FriendInfo>>();

	/// <summary>
	/// Recommended players, not friends; replaced by SendGetListRecommend whenever it actually
	/// sends a request.
	/// </summary>
	private Dictionary<int, Ixvovik.FriendInfo> _recommendFriendDic = new Dictionary<int, Ixvovik.FriendInfo>();

	/// <summary>
	/// Rank-zone players; its count is compared with the ids collected in SendGetListRankZone to
	/// skip refetching.
	/// </summary>
	private Dictionary<int, Ixvovik.FriendInfo> _rankZoneDic = new Dictionary<int, Ixvovik.FriendInfo>();

	/// <summary>
	/// Requests keyed by request id. _requestDicWithFormID keys the same objects by sender id, so
	/// at most one request per sender is kept, and _requestList keeps request ids in insertion
	/// order.
	/// </summary>
	private Dictionary<int, FriendRequestSrvData> _requestDic = new Dictionary<int, FriendRequestSrvData>();

	private List<int> _requestList = new List<int>();

	private Dictionary<int, FriendRequestSrvData> _requestDicWithFormID = new Dictionary<int, FriendRequestSrvData>();

	/// <summary>
	/// Highest request id received. -1, set by Init and Clear, means no request list has been
	/// fetched yet.
	/// </summary>
	private int _lastRequestID;

	/// <summary>
	/// Friend id to platform type, read from the local player_friend table. AddFriend overwrites
	/// the server's type with this value. Clear does not reset it; only GetFriendIdsWithDB clears
	/// it.
	/// </summary>
	private Dictionary<int, int> _friendTypes = new Dictionary<int, int>();

	/// <summary>
	/// Resolves through GameRoot and yields null until GameRoot.Instance exists.
	/// </summary>
	public static FriendManager Instance
	{
		get
		{
			if (GameRoot.Instance != null)
			{
				return GameRoot.Instance.friendManager;
			}
			return null;
		}
	}

	/// <summary>
	/// Returns the live dictionary. Entries added or removed here directly would bypass the
	/// platform lists and the stage and challenge indexes.
	/// </summary>
	public Dictionary<int, Ixvovik.FriendInfo> FriendsDic
	{
		get
		{
			return _friendsDic;
		}
	}

	public Dictionary<int, Dictionary<int, Ixvovik.FriendInfo>> FriendChallengeDataArray
	{
		get { return _friendChallengeDataArray; }
	}

	public List<int> RequestList
	{
		get
		{
			return _requestList;
		}
	}

	public int LastRequestID
	{
		get { return _lastRequestID; }
	}

	void Awake()
	{
		// Listens for changes to the player_friend table; OnDestroy unregisters the same key so no
		// callback reaches a destroyed component.
		EventDispatcher.RegEvent(PlayerDBTableNames.GetTableName(PlayerDBTableNameIndex.player_friend), OnPlayerFriendChange);
	}

	void OnDestroy()
	{
		EventDispatcher.UnRegEvent(PlayerDBTableNames.GetTableName(PlayerDBTableNameIndex.player_friend), OnPlayerFriendChange);
	}

	/// <summary>
	/// options holds the table name, the event type as an int and the row's columns. On insert, a
	/// known friend gets its type and timing fields updated in place. An unknown friend has its
	/// type recorded, then its player data fetched in the background, and the UI is refreshed on
	/// success. On delete, the friend is removed and the UI refreshed. Other event types are
	/// ignored, and the method always returns null.
	/// </summary>
	object[] OnPlayerFriendChange(bool hasCallback, object[] options)
	{
		string tbName = (string)options[0];
		DataStoreEventType eventType = (DataStoreEventType)(int)options[1];
		Dictionary<string, object> param = (Dictionary<string, object>)options[2];
		if (eventType == DataStoreEventType.Insert)
		{
			int friend_id = (int)param["friend_id"];
			Ixvovik.FriendInfo info = GetFriendInfo(friend_id);
			if (info != null)
			{
				info.InfoData.type = (int)param["type"];
				info.InfoData.ep_time = (int)param["ep_time"];
				info.InfoData.invite_time = (int)param["invite_time"];
				info.InfoData.invite_count = (int)param["invite_count"];
			}
			else
			{
				// Must be stored before the fetch, because AddFriend, reached through
				// AddFriendListData, copies the type from _friendTypes onto the new friend's data.
				_friendTypes[friend_id] = (int)param["type"];
				SendGetListInBackgroud(Convert.ToString(friend_id), delegate(int ec)
				{
					if (ec == 0)
					{
						EventDispatcher.SendEvent(UIEventKeyDef.UI_FP_Refresh);
					}
				});
			}
		}
		else if (eventType == DataStoreEventType.Delete)
		{
			RemoveFriend((int)param["friend_id"]);
			EventDispatcher.SendEvent(UIEventKeyDef.UI_FP_Refresh);
		}
		return null;
	}

	#region Init

	public void Init()
	{
		_lastRequestID = -1;
	}

	/// <summary>
	/// Resets every cache and sets _lastRequestID back to -1, but leaves _friendTypes and
	/// _taskManager as they are.
	/// </summary>
	public void Clear()
	{
		_friendsDic.Clear();
		_fbList.Clear();
		_gameList.Clear();
		_friendStageDataArray.Clear();
		_friendChallengeDataArray.Clear();
		_recommendFriendDic.Clear();
		_rankZoneDic.Clear();
		_requestDic.Clear();
		_requestDicWithFormID.Clear();
		_requestList.Clear();
		_lastRequestID = -1;
	}

	/// <summary>
	/// Only the two platform lists count, so friends whose type matches neither list do not make
	/// this false.
	/// </summary>
	public bool IsEmpty()
	{
		if(_fbList.Count <= 0 && _gameList.Count <= 0)
		{
			return true;
		}
		return false;
	}

	#endregion

	/// <summary>
	/// Returns the live list, or null for any other platform type after logging.
	/// </summary>
	public List<int> GetListWithType(Ixvovik.FriendPlatformType type)
	{
		if(type == Ixvovik.FriendPlatformType.gamefriend)
		{
			return _gameList;
		}
		else if(type == Ixvovik.FriendPlatformType.facebook)
		{
			return _fbList;
		}
		else
		{
			Debug.Log(string.Format("FriendManger GetDicWithType {0} err", type));
			return null;
		}
	}
		
	/// <summary>
	/// Returns null and logs when the id is not a current friend; the recommend and rank-zone
	/// lookups below behave the same way.
	/// </summary>
	public Ixvovik.FriendInfo GetFriendInfo(int id)
	{
		if(_friendsDic.ContainsKey(id))
		{
			return _friendsDic[id];
		}
		Debug.Log(string.Format("FriendManager << GetFriendInfo id={0}", id));
		return null;
	}

	public Ixvovik.FriendInfo GetRecommendFriendInfo(int id)
	{
		if(_recommendFriendDic.ContainsKey(id))
		{
			return _recommendFriendDic[id];
		}
		Debug.Log(string.Format("FriendManager << GetRecommendFriendInfo id={0}", id));
		return null;
	}

	public Ixvovik.FriendInfo GetRankZoneFriendInfo(int id)
	{
		if(_rankZoneDic.ContainsKey(id))
		{
			return _rankZoneDic[id];
		}
		Debug.Log(string.Format("FriendManager << GetRankZoneFriendInfo id={0}", id));
		return null;
	}

	/// <summary>
	/// The sync request includes the local player's own id. That entry is not added as a friend; it
	/// only supplies the player's pName. Unlike AddFriendListData, no add event is raised.
	/// </summary>
	public void InitFriendListData(JsonData data)
	{
		Ixvovik.FriendInfoData[] srvDatas = Ixvovik.FriendInfoData.CreateWithSrvJsonData(data);
		for(int k = 0; k < srvDatas.Length; k++)
		{
			Ixvovik.FriendInfoData tInfoData = srvDatas[k];
			if(tInfoData.id != UserRoleManager.Instance.userRoleInfo.srvData.id)
			{
				AddFriend(tInfoData);
			}
			else
			{
				UserRoleManager.Instance.userRoleInfo.pName = tInfoData.p_name;
			}
		}
	}

	/// <summary>
	/// Adds every entry without the self-id check, then raises Data_Friend_Add with the whole
	/// parsed array, including entries that AddFriend skipped as duplicates.
	/// </summary>
	public void AddFriendListData(JsonData data)
	{
		Ixvovik.FriendInfoData[] srvDatas = Ixvovik.FriendInfoData.CreateWithSrvJsonData(data);
		for(int k = 0; k < srvDatas.Length; k++)
		{
			Ixvovik.FriendInfoData tInfoData = srvDatas[k];
			AddFriend(tInfoData);
		}
		EventDispatcher.SendEvent(DataEventDef.Data_Friend_Add, srvDatas);
	}

	/// <summary>
	/// The list, stage and challenge helpers read from the FriendInfo, so they run before the
	/// dictionary entry is dropped. Data_Friend_Del is raised even when the id was unknown.
	/// </summary>
	public void RemoveFriend(int id)
	{
		if(_friendsDic.ContainsKey(id))
		{
			Ixvovik.FriendInfo fInfo = _friendsDic[id];
			RemoveFriendWithList(fInfo);
			RemoveFriendStageData(fInfo);
            RemoveFriendChallengeData(fInfo);
			_friendsDic.Remove(id);
		}
		else
		{
			Debug.Log(string.Format("FriendManager RemoveFriend {0} err", id));
		}
		EventDispatcher.SendEvent(DataEventDef.Data_Friend_Del, id);
	}

	#region Recommend Friend
	/// <summary>
	/// The first entry for an id wins; later duplicates in the same response are logged and
	/// ignored.
	/// </summary>
	private void AddRecommendFriend(Ixvovik.FriendInfoData sData)
	{
		int friendId = sData.id;

		if(!_recommendFriendDic.ContainsKey(friendId))
		{
			Ixvovik.FriendInfo tFInfo = new Ixvovik.FriendInfo();
			tFInfo.Init(sData);
			_recommendFriendDic.Add(friendId, tFInfo);
		}
		else
		{
			Debug.Log(string.Format("FriendManager << AddRecommendFriend id={0} err", sData.id));
		}
	}
	#endregion

	#region RankZone Friend
	private void AddRankZoneFriend(Ixvovik.FriendInfoData sData)
	{
		int friendId = sData.id;

		if(!_rankZoneDic.ContainsKey(friendId))
		{
			Ixvovik.FriendInfo tFInfo = new Ixvovik.FriendInfo();
			tFInfo.Init(sData);
			_rankZoneDic.Add(friendId, tFInfo);
		}
		else
		{
			Debug.Log(string.Format("FriendManager << AddRankZoneFriend id={0} err", sData.id));
		}
	}
	#endregion

	#region Add Friend
	/// <summary>
	/// Example: if player_friend maps friend 42 to the facebook value and the server returns id 42,
	/// sData.type becomes that value and 42 goes into _fbList. If 42 is missing from _friendTypes,
	/// the type becomes 0 and lands in a list only if 0 equals one of the two platform values. A
	/// repeated id is logged and leaves the existing entry untouched.
	/// </summary>
	private void AddFriend(Ixvovik.FriendInfoData sData)
	{
		int friendId = sData.id;

		if(!_friendsDic.ContainsKey(friendId))
		{
			int type = 0;
			_friendTypes.TryGetValue(friendId, out type);
			sData.type = type;
			Ixvovik.FriendInfo tFInfo = new Ixvovik.FriendInfo();
			tFInfo.Init(sData);
			_friendsDic.Add(friendId, tFInfo);

			AddFriendToList(sData);
			AddFriendStageData(tFInfo);
			AddFriendChallengeData(tFInfo);
		}
		else
		{
			Debug.Log(string.Format("FriendManager << addFriend id={0} err", sData.id));
		}
	}
	#endregion

    #region Friend Challenge Data
	/// <summary>
	/// Returns the live inner dictionary, or null when no friend has a nonzero score at that index.
	/// </summary>
	public Dictionary<int, Ixvovik.FriendInfo> GetFriendChallengeData(int challengeIdx)
	{
		if(_friendChallengeDataArray.ContainsKey(challengeIdx))
		{
			return _friendChallengeDataArray[challengeIdx];
		}
		return null;
	}

    /// <summary>
    /// Example: friend 7 with challenge index 3 and score 1200 ends up in
    /// _friendChallengeDataArray[3][7]. Missing challenge data, a score of 0 or friend id 100 add
    /// nothing.
    /// </summary>
    private void AddFriendChallengeData(Ixvovik.FriendInfo fInfo)
    {
    	if(fInfo == null || fInfo.InfoData.challenge == null)
    	{
    		return;
    	}

        if(fInfo.InfoData.challenge.score == 0)
        {
            return;
        }

    	int friendId = fInfo.InfoData.id;

    	if(friendId == 100)
    	{
    		return;
    	}

    	int challengeIdx = fInfo.InfoData.challenge.index;

    	if(_friendChallengeDataArray.ContainsKey(challengeIdx))
    	{
    		Dictionary<int, Ixvovik.FriendInfo> challengeList = _friendChallengeDataArray[challengeIdx];

    		if(challengeList.ContainsKey(friendId))
    		{
    			challengeList[friendId] = fInfo;
    		}
    		else
    		{
    			challengeList.Add(friendId, fInfo);
    		}
    	}
    	else
    	{
			Dictionary<int, Ixvovik.FriendInfo> challengeList = new Dictionary<int, Ixvovik.FriendInfo>();
			challengeList.Add(friendId, fInfo);
    		_friendChallengeDataArray.Add(challengeIdx, challengeList);
    	}
    }

    /// <summary>
    /// Finds the bucket by the FriendInfo's current challenge index, so removal depends on that
    /// index matching the one used when the friend was added. Emptied buckets are left in the map.
    /// </summary>
    private void RemoveFriendChallengeData(Ixvovik.FriendInfo fInfo)
    {
    	if(fInfo.InfoData.challenge == null)
    	{
    		return;
    	}
    	int challengeIdx = fInfo.InfoData.challenge.index;
    	int friendId = fInfo.InfoData.id;

    	if(_friendChallengeDataArray.ContainsKey(challengeIdx))
    	{
    		Dictionary<int, Ixvovik.FriendInfo> challengeList = _friendChallengeDataArray[challengeIdx];
    		if(challengeList.ContainsKey(friendId))
    		{
    			challengeList.Remove(friendId);
    		}
    	}
    }
    #endregion

    #region Friend Stage Data
	public Dictionary<int, Ixvovik.FriendInfo> GetFriendStageData(int stageId)
	{
		if(_friendStageDataArray.ContainsKey(stageId))
		{
			return _friendStageDataArray[stageId];
		}
		return null;
	}

    /// <summary>
    /// Buckets by stage id the same way AddFriendChallengeData buckets by challenge index, with no
    /// score check.
    /// </summary>
    private void AddFriendStageData(Ixvovik.FriendInfo fInfo)
    {
    	if(fInfo == null || fInfo.InfoData.stage == null)
    	{
    		return;
    	}

    	int friendId = fInfo.InfoData.id;

    	if(friendId == 100)
    	{
    		return;
    	}

    	int stageId = fInfo.InfoData.stage.id;

    	if(_friendStageDataArray.ContainsKey(stageId))
    	{
    		Dictionary<int, Ixvovik.FriendInfo> stageList = _friendStageDataArray[stageId];

    		if(stageList.ContainsKey(friendId))
    		{
    			stageList[friendId] = fInfo;
    		}
    		else
    		{
    			stageList.Add(friendId, fInfo);
    		}
    	}
    	else
    	{
			Dictionary<int, Ixvovik.FriendInfo> stageList = new Dictionary<int, Ixvovik.FriendInfo>();
			stageList.Add(friendId, fInfo);
    		_friendStageDataArray.Add(stageId, stageList);
    	}
    }

    /// <summary>
    /// Like RemoveFriendChallengeData, this relies on the stored stage id being unchanged since the
    /// add.
    /// </summary>
    private void RemoveFriendStageData(Ixvovik.FriendInfo fInfo)
    {
    	if(fInfo.InfoData.stage == null)
    	{
    		return;
    	}
    	int stageId = fInfo.InfoData.stage.id;
    	int friendId = fInfo.InfoData.id;

    	if(_friendStageDataArray.ContainsKey(stageId))
    	{
    		Dictionary<int, Ixvovik.FriendInfo> stageList = _friendStageDataArray[stageId];
    		if(stageList.ContainsKey(friendId))
    		{
    			stageList.Remove(friendId);
    		}
    	}
    }
    #endregion

	/// <summary>
	/// Does not check for duplicates; AddFriend's key check keeps an id from being added twice.
	/// </summary>
	private void AddFriendToList(Ixvovik.FriendInfoData sData)
	{
		if(sData.type == (int)Ixvovik.FriendPlatformType.facebook)
		{
			_fbList.Add(sData.id);
		}
		else if(sData.type == (int)Ixvovik.FriendPlatformType.gamefriend)
		{
			_gameList.Add(sData.id);
		}
	}

	private void RemoveFriendWithList(Ixvovik.FriendInfo info)
	{
		if(info.InfoData.type == (int)Ixvovik.FriendPlatformType.facebook)
		{
			_fbList.Remove(info.InfoData.id);
		}
		else if(info.InfoData.type == (int)Ixvovik.FriendPlatformType.gamefriend)
		{
			_gameList.Remove(info.InfoData.id);
		}
	}
	#region Request Friend
	/// <summary>
	/// Example: with _lastRequestID at 4 and incoming ids 5, 9 and 7, it becomes 9. It only ever
	/// increases, so an older or empty response cannot move it back.
	/// </summary>
	public void InitRequestListData(JsonData data)
	{
		FriendRequestSrvData[] srvDatas = FriendRequestSrvData.CreateWithSrvJsonData(data);
		int lastId = 0;

		for(int i = 0; i < srvDatas.Length; ++i)
		{
			FriendRequestSrvData tInfoData = srvDatas[i];
			AddRequest(tInfoData);
			if(lastId < tInfoData.id)
			{
				lastId = tInfoData.id;
			}
		}

		if(_lastRequestID < lastId)
		{
			_lastRequestID = lastId;
		}
	}

	/// <summary>
	/// Clears all three request stores; the sender index is found through the stored from_id.
	/// </summary>
	public void RemoveRequestList(int id)
	{
		if(_requestDic.ContainsKey(id))
		{
			FriendRequestSrvData info = _requestDic[id];
			_requestDicWithFormID.Remove(info.from_id);
			RemoveRequestWithList(id);
			_requestDic.Remove(id);
		}
		else
		{
			Debug.Log(string.Format("FriendManager RemoveRequestList {0} err", id));
		}
	}

	public FriendRequestSrvData GetRequestInfo(int id)
	{
		if(_requestDic.ContainsKey(id))
		{
			return _requestDic[id];
		}	
		Debug.Log(string.Format("FriendManager << GetRequestInfo id={0}", id));	
		return null;
	}

	/// <summary>
	/// A request from a sender who already has a stored request is dropped without logging; only a
	/// repeated request id is logged.
	/// </summary>
	private void AddRequest(FriendRequestSrvData data)
	{
		int requestId = data.id;

		if(!_requestDic.ContainsKey(requestId))
		{
			if(!_requestDicWithFormID.ContainsKey(data.from_id))
			{
				_requestDic.Add(requestId, data);
				_requestDicWithFormID.Add(data.from_id, data);
				AddRequestToList(requestId);
			}
		}
		else
		{
			Debug.Log(string.Format("FriendManager << AddRequest id={0}", data.id));
		}
	}

	private void AddRequestToList(int id)
	{
		_requestList.Add(id);
	}

	private void RemoveRequestWithList(int id)
	{
		_requestList.Remove(id);
	}
	#endregion

	/// <summary>
	/// Starts from empty state so the roster is rebuilt entirely from the response. finishCallback
	/// belongs to the new queue. Example: table rows 12 and 30 with own id 5 give "12,30,5". An
	/// empty table gives ",5". The own id brings back the player's record for pName.
	/// </summary>
	public void SyncFrinedList(Action finishCallback)
	{
		Clear();

        if (_taskManager != null)
        {
        	_taskManager.RemoveAllTask();
        	_taskManager = null;
        }

		_taskManager = Ixvovik.TaskQueneManager.Create(finishCallback);
		string ids = GetFriendIdsWithDB();
		ids += ",";
		ids += UserRoleManager.Instance.userRoleInfo.srvData.id.ToString();
		Ixvovik.TaskHttp httpTask = SendGetList(ids);
		_taskManager.AddTask(httpTask);
		_taskManager.ExecuteAll();
	}

	/// <summary>
	/// Also rebuilds _friendTypes, which must be filled before the response reaches AddFriend.
	/// Example: rows (12, type a) and (30, type b) return "12,30".
	/// </summary>
	private string GetFriendIdsWithDB()
	{
		_friendTypes.Clear();
		string friendIds = string.Empty;

		List<Dictionary<string, object>> results = DataStore.Instance.Query("select * from player_friend");
		for(int i = 0; i < results.Count; ++i)
		{
		    int friend_id = (int)results[i]["friend_id"];
		    int type = (int)results[i]["type"];
		    _friendTypes[friend_id] = type;
			if(i > 0)
			{
				friendIds += ",";
				friendIds += friend_id;
			}
			else
			{
				friendIds += friend_id;
			}
		}
		return friendIds;
	}

	/// <summary>
	/// Reports 0 on success even when data is null, and -1 from both failure callbacks. Friends
	/// added here raise Data_Friend_Add.
	/// </summary>
	public void SendGetListInBackgroud(string ids, Action<int> cb)
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("ids", ids);
		param.Add("cols", string.Empty);

		Ixvovik.HttpManager.Instance.SendInBackground(UIURLDefs.PlayerList, "get", param, delegate(JsonData data) {
			Debug.Log("friend list: " + data);
			if(data != null)
			{
				AddFriendListData(data);
			}
			cb(0);
		}, delegate(int ec) {
			cb(-1);
		}, delegate(int ec) {
			cb(-1);
		});
	}

	public void SendGetListRecommend(Action<int> finish)
	{
		string ids = string.Empty;
		int idCount = 0;
		// Walks every mode up to RankListMode.cooperation and appends a comma after each mode, so the ids
		// string can contain empty entries such as "3,4,,7,". idCount decides whether a request is
		// needed at all.
		for(int i = 0; i <= (int)RankListMode.cooperation; ++i)
		{
			RankList rankInfo = RankManager.Instance.GetRankListData(RankType.friend, (RankListMode)i);
			if(rankInfo != null && rankInfo.recommendList.Count > 0)
			{
				idCount += rankInfo.recommendList.Count;
				for(int j = 0; j < rankInfo.recommendList.Count; ++j)
				{
					if(j != 0)
					{
						ids += ",";
						ids += rankInfo.recommendList[j].id.ToString();
					}
					else
					{
						ids += rankInfo.recommendList[j].id.ToString();
					}
				}
			}
			ids += ",";
		}

		// When no mode has recommendations, the previous _recommendFriendDic is kept and no
		// request is made.
		if(idCount == 0)
		{
			finish(0);
			return;
		}

		_recommendFriendDic.Clear();

		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("ids", ids);
		param.Add("cols", string.Empty);

		// The finish codes are 0 on success, -1 from the first failure callback and -2 from the
		// second.
		Ixvovik.HttpManager.Instance.SendPopError(UIURLDefs.PlayerList, "get", param, delegate(JsonData data) {
			Debug.Log(string.Format(" recommend list >>>>>>>>> ids={0}, {1}", ids, data.ToJson()));
			if(data != null)
			{
				Ixvovik.FriendInfoData[] srvDatas = Ixvovik.FriendInfoData.CreateWithSrvJsonData(data);
				for(int k = 0; k < srvDatas.Length; k++)
				{
					AddRecommendFriend(srvDatas[k]);
				}
			}
			finish(0);
		}, delegate(int ec) {
			finish(-1);
		}, delegate(int ec) {
			finish(-2);
		});
	}

	public void SendGetListRankZone(Action<int> finish)
	{
		string ids = string.Empty;
		int idCount = 0;
		for(int i = 0; i <= (int)RankListMode.cooperation; ++i)
		{
			RankList rankInfo = RankManager.Instance.GetRankListData(RankType.zone, (RankListMode)i);
			if(rankInfo != null && rankInfo.currWeekList.Count > 0)
			{
				for(int j = 0; j < rankInfo.currWeekList.Count; ++j)
				{
					if(j != 0)
					{
						ids += ",";
						ids += rankInfo.currWeekList[j].id.ToString();
					}
					else
					{
						ids += rankInfo.currWeekList[j].id.ToString();
					}
				}

				idCount += rankInfo.currWeekList.Count;
			}
			ids += ",";
		}

		if(ids == string.Empty)
		{
			finish(0);
			return;
		}

		// Skips the request when the collected count equals the cached count. The count includes
		// ids repeated across modes, whereas _rankZoneDic holds unique ids. Example: 10 collected
		// ids with 10 cached players gives finish(0) and no request.
		if(idCount == _rankZoneDic.Count)
		{
			finish(0);
			return;
		}

		_rankZoneDic.Clear();

		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("ids", ids);
		param.Add("cols", string.Empty);

		Ixvovik.HttpManager.Instance.SendPopError(UIURLDefs.PlayerList, "get", param, delegate(JsonData data) {
			Debug.Log(string.Format(" rankzone list >>>>>>>>> ids={0}, {1}", ids, data.ToJson()));
			if(data != null)
			{
				Ixvovik.FriendInfoData[] srvDatas = Ixvovik.FriendInfoData.CreateWithSrvJsonData(data);
				for(int k = 0; k < srvDatas.Length; k++)
				{
					AddRankZoneFriend(srvDatas[k]);
				}
			}
			finish(0);
		}, delegate(int ec) {
			finish(-1);
		}, delegate(int ec) {
			finish(-2);
		});
	}

	/// <summary>
	/// Public variant with a result callback. Unlike the private overload, it feeds
	/// AddFriendListData, so the add event fires and the self-id check is skipped.
	/// </summary>
	public void SendGetList(string ids, Action<int> cb)
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("ids", ids);
		param.Add("cols", string.Empty);

		Ixvovik.HttpManager.Instance.SendPopError(UIURLDefs.PlayerList, "get", param, delegate(JsonData data) {
			Debug.Log("friend list: " + data);
			if(data != null)
			{
				AddFriendListData(data);
			}
			cb(0);
		}, delegate(int ec) {
			cb(-1);
		}, delegate(int ec) {
			cb(-1);
		});
	}

	/// <summary>
	/// Skips the request once a fetch has happened and the FriendRequest module's int5 is at most
	/// 0. Otherwise it asks for requests from _lastRequestID, and the first call sends 0. finish
	/// runs on every outcome.
	/// </summary>
	public void SendRequestList(Action finish)
	{
		PlayerModuleStatus moduleData = UserRoleManager.Instance.GetPlayerModuleStatus((int)PlayerModule.FriendRequest);

		if(_lastRequestID != -1 && moduleData!= null && moduleData.int5 <= 0)
		{
			finish();
			return;
		}

		Dictionary<string, string> param = new Dictionary<string, string>();
		if(_lastRequestID == -1)
		{
			_lastRequestID = 0;
		}
		param.Add("id", _lastRequestID.ToString());
		
		Ixvovik.HttpManager.Instance.Send(UIURLDefs.FriendRequestList, "get", param, delegate(JsonData data) {
			Debug.Log("Request list friend: " + data.ToJson());

			OnRequestListSucc(data);
			finish();
		}, delegate(int ec) {
				finish();
		}, delegate(int ec) {
					finish();
		});
	}

	/// <summary>
	/// Builds a queued task instead of sending directly. Its success path, OnGetListSucc, leads to
	/// InitFriendListData, which handles the own-id entry.
	/// </summary>
	private Ixvovik.TaskHttp SendGetList(string ids)
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("ids", ids);
		param.Add("cols", string.Empty);

		return Ixvovik.TaskHttp.Create(UIURLDefs.PlayerList, "get", param, delegate(JsonData data) {
			Debug.Log("play list: " + data.ToJson());
			OnGetListSucc(data);
		}, null, null);
	}

	public void OnGetListSucc(JsonData data)
	{
		if(data != null)
		{
			InitFriendListData(data);
		}
	}

	private void OnRequestListSucc(JsonData data)
	{
		if(data != null)
		{
			// Goes through Instance, which resolves via GameRoot, rather than this object.
			Instance.InitRequestListData(data);
		}
	}

	/// <summary>
	/// On success, shows the float064 alert text; no local friend data changes here.
	/// </summary>
	private void SendAddFriend(int id)
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("id", id.ToString());

		Ixvovik.HttpManager.Instance.SendPopError(UIURLDefs.FriendRequest, "post", param, delegate(JsonData data) {
			Debug.Log("add friend: " + data.ToJson());
			HudManager.Instance.PopSimpleAlertView(Ixvovik.Localization.Instance.GetText("float064"), false);
		}, null, null);
	}

	/// <summary>
	/// Shows a two-button confirmation with the name wrapped in a color tag inside the warn072
	/// text. The right button sends the request, unless id is 0 or the player's own id, in which
	/// case it shows the same float064 alert without sending anything.
	/// </summary>
	public void PopAddFriendView(int id, string name)
	{
		SimplePopPage.Options options = new SimplePopPage.Options();
		options.style = SimplePopPage.Style.TwoBtn;
		options.title = Ixvovik.Localization.Instance.GetText("warn001");
		string tName = "<color=#FFD34EFF>" + name + "</color>";
		string tips = string.Format(Ixvovik.Localization.Instance.GetText("warn072"), tName);
		options.content = tips;
		options.actionRBtn = delegate() {
				if(id == 0 || id == UserRoleManager.Instance.userRoleInfo.srvData.id)
				{
					HudManager.Instance.PopSimpleAlertView(Ixvovik.Localization.Instance.GetText("float064"), false);
				}
				else
				{
					SendAddFriend(id);
				}
			};

		HudManager.Instance.PopSimplePopView(options);
	}
}
