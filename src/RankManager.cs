/*
 * Keeps the friend and zone ranking lists by type and list mode, fetches them from the server in
 * batches of three HTTP tasks, and queues the rank award notices the server pushes. SyncRankFriend
 * and SyncRankZone each drop any queue still held, queue one request per mode from 0 to 2, and
 * hand the caller's callback to the new queue. Each reply replaces the list stored for its type
 * and mode. Adding or removing a friend clears the friend lists and starts a new friend sync.
 * ChangeUserScore and GetChallengeSurpassIndex work on the stored friend lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RankManager : MonoBehaviour
{
    /// <summary>
    /// The outer key is the ranking type and the inner key the list mode. Each pair holds at most
    /// one list, and a newer reply replaces the older one.
    /// </summary>
    private Dictionary<RankType, Dictionary<RankListMode, RankList>> _rankListDic = new Dictionary<RankType, Dictionary<RankListMode, RankList>>();
    /// <summary>
    /// Friend and zone syncs use separate queues, so starting one never drops the other's tasks.
    /// </summary>
    private Ixvovik.TaskQueneManager _taskManager;
    private Ixvovik.TaskQueneManager _zoneTaskManager;

	private bool zoneIsGet = false;
	/// <summary>
	/// Rank award notices in arrival order, taken one at a time by PopRankAward; null until the
	/// first notice arrives.
	/// </summary>
	public List<RankAwardData> _rankAwardArray;
	private static Action BattlefieldRankListLBe;
	private static Action<int> ZoneRankListLBe;
	
	
    public static RankManager Instance
    {
        get
        {
            if (GameRoot.Instance != null)
                return GameRoot.Instance.rankManager;
            return null;
        }
    }

	public void Init()
	{
	}
	
	void Awake()
	{
		EventDispatcher.RegEvent(DataEventDef.Data_Friend_Add, OnFriendChange);
		EventDispatcher.RegEvent(DataEventDef.Data_Friend_Del, OnFriendChange);
		EventDispatcher.RegEvent(ServerEventManager.KeyPrefix + "rank.award", OnRankAwardEvent);
	}

	void OnDestroy()
	{
		EventDispatcher.UnRegEvent(DataEventDef.Data_Friend_Add, OnFriendChange);
		EventDispatcher.UnRegEvent(DataEventDef.Data_Friend_Del, OnFriendChange);
		EventDispatcher.UnRegEvent(ServerEventManager.KeyPrefix + "rank.award", OnRankAwardEvent);
	}
	
	/// <summary>
	/// Removing the friend entry first means GetRankListData returns null for friend lists until
	/// the new replies arrive. After the sync, the recommended friends are requested and the UI is
	/// told that friends changed.
	/// </summary>
	object[] OnFriendChange(bool hasCallback, object[] options)
	{
		if (_rankListDic.ContainsKey(RankType.friend)) {
			_rankListDic.Remove (RankType.friend);
		}
		//重新请求rank
		SyncRankFriend(delegate(){
			FriendManager.Instance.SendGetListRecommend( delegate(int ec) {
				EventDispatcher.SendEvent(UIEventKeyDef.UI_RW_Friend_Change);
			});
		}, true);
		return null;
	}
	
	object[] OnRankAwardEvent(bool hasCallback, object[] options)
	{
		// The first option is the JSON array of awards. It replaces any awards still queued rather
		// than adding to them.
		LitJson.JsonData data = options[0] as LitJson.JsonData;
		_rankAwardArray = null;
		_rankAwardArray = LitJson.JsonMapper.ToObject<List<RankAwardData>>(data.ToJson());
		return null;
	}
	
	/// <summary>
	/// Returns the oldest queued award and removes it, or returns null when none are queued.
	/// </summary>
	public RankAwardData PopRankAward()
	{
		if (_rankAwardArray == null)
			return null;
		if (_rankAwardArray.Count <= 0)
			return null;
		
		RankAwardData pAward = _rankAwardArray[0];
		_rankAwardArray.RemoveAt(0);
		return pAward;
	}
	
	/// <summary>
	/// Empties the lists and the queued awards; the task queues are left as they are.
	/// </summary>
	public void Clear() {
		_rankListDic.Clear();
		if (_rankAwardArray != null) {
			_rankAwardArray.Clear();
			_rankAwardArray = null;
		}
	}

    /// <summary>
    /// Logs and returns null when the type or mode has no list yet, as before the first sync reply.
    /// </summary>
    public RankList GetRankListData(RankType type, RankListMode mode)
    {
        if (_rankListDic.ContainsKey(type))
        {
            Dictionary<RankListMode, RankList> dic = _rankListDic[type];
            if (dic.ContainsKey(mode))
            {
                return dic[mode];
            }
        }
		Debug.Log("RankManger << GetRankList type=" + type + " mode=" + mode + " err");
        return null;
    }

	//Sync的时候查询出来的结果不包含这个用户，客户端进行内部修改
	public void ChangeUserScore(RankListMode mode, int score)
	{
		// Acts only on the friend list of the given mode, and only when that list and its current
		// week exist.
		RankList rankList = GetRankListData(RankType.friend, mode);
		bool find =  false;
		if (rankList != null && rankList.currWeekList != null)
		{
			for (int i = 0; i < rankList.currWeekList.Count; i++)
			{
				RankItem item = rankList.currWeekList[i];
				if (item.id == UserRoleManager.Instance.userRoleInfo.srvData.id)
				{
					// The score only rises; a lower score leaves the entry unchanged.
					if (item.score < score)
					{
						item.score = score;
					}
					//排名数据不需要修改，因为只修改了自己的排名,只要rank数据不修改，pvp界面就不会有改动
					find = true;
					break;
				}
			}
			// When the player is absent from the current week, any entry for them in the
			// previous-week and old lists is removed. A new current-week entry then carries the
			// score, so the player appears in one list only.
			if (!find)
			{
				for (int i = 0; i < rankList.prevWeekList.Count; i++)
				{
					RankItem item = rankList.prevWeekList[i];
					if (item.id == UserRoleManager.Instance.userRoleInfo.srvData.id)
					{
						rankList.prevWeekList.Remove(item);
						break;
					}
				}
				for (int i = 0; i < rankList.oldList.Count; i++)
				{
					RankItem item = rankList.oldList[i];
					if (item.id == UserRoleManager.Instance.userRoleInfo.srvData.id)
					{
						rankList.oldList.Remove(item);
						break;
					}
				}
				RankItem current = new RankItem();
				current._rankScoreType = RankScoreType.currWeek;
				current.score = score;
				current.id = UserRoleManager.Instance.userRoleInfo.srvData.id;
				rankList.currWeekList.Add(current);
			}
			// Re-sorts after either change, a raised score or an added entry.
			rankList.SortFriendList();
		}
	}
	
	/// <summary>
	/// 获得挑战时超越的对手列表数据，超越的index,currScore分数可能已经比index少
	/// </summary>
	/// <returns><c>true</c>, if challenge surpass index was gotten, <c>false</c> otherwise.</returns>
	/// <param name="currScore">Current score.</param>
	/// <param name="outBeginIdx">Out begin index.</param>
	/// <param name="outEndIdx">Out end index.</param>
	public bool GetChallengeSurpassIndex(int currScore, out int outBeginIdx, out int outEndIdx)
	{
		outBeginIdx = 0;
		outEndIdx = 0;
		// The friend challenge list must already be loaded; it is read without a null check.
		RankList rankList = Instance.GetRankListData(RankType.friend, RankListMode.challenge);
		
		int beginIdx = -1;
		int endIdx = -1;
		// Walking from the end, beginIdx settles on the lowest index holding the player. endIdx
		// settles on the highest index whose score is still above currScore, or stays -1 if there
		// is none.
		for (int i = rankList.currWeekList.Count - 1; i >= 0; i--)
		{
			RankItem item = rankList.currWeekList[i];
			if (item.id == UserRoleManager.Instance.userRoleInfo.srvData.id)
			{
				beginIdx = i;
			}
			if (endIdx == -1 && item.score > currScore)
			{
				endIdx = i;
			}
		}
		//不存在，
		if (endIdx == rankList.currWeekList.Count - 1)
		{
			return false;
		}
		//在最低层，不存在超越
		if (beginIdx == 0)
		{
			return false;
		}
		
		// The passed entries run from tEnd, just after the last higher score, up to tBegin. tBegin
		// is just before the player's index, or the list's end when the player is absent. Example:
		// scores [500, 400, 300, 200, 100], player at index 4, currScore 350. endIdx is 1, so tEnd
		// is 2 and tBegin is 3, covering 300 and 200.
		int tEnd = endIdx + 1;
		int tBegin = rankList.currWeekList.Count - 1;
		//beginIdx = -1的时候自己在列表最底层，否则自己的排名是超越对手的开始
		if (beginIdx != -1)
		{
			// The player sits at or before the first passable index, so no entry lies between.
			// Example: the player at index 2 with endIdx 1 gives tEnd 2.
			if (beginIdx <= tEnd)
			{
				return false;
			}
			tBegin = beginIdx - 1;
		}
		
		outBeginIdx = tBegin;
		outEndIdx = tEnd;
		
		// Both indices must lie inside the list, with begin not below end.
		Assert.Be(tBegin >= tEnd, "RankManager get surpass error");
		Assert.Be(tBegin >= 0 && tBegin < rankList.currWeekList.Count, "RankManager get surpass beginidx error");
		Assert.Be(tEnd >= 0 && tEnd < rankList.currWeekList.Count, "RankManager get surpass endIdx error");
		
		return true;
	}
	
	
	/// <summary>
	/// Builds the list for the mode named in the reply and stores it under the friend type,
	/// replacing any list of that mode, then sorts it.
	/// </summary>
	public void InitRankFriend(LitJson.JsonData data)
	{
		RankSrvData pRankData = RankSrvData.CreateWithSrvJsonData(data);
		RankList rankList = RankList.CreateList(RankType.friend, pRankData.time, (RankListMode)pRankData.type, pRankData.list);
		AddRankListData(RankType.friend, rankList);
		rankList.SortFriendList();
	}
	
	/// <summary>
	/// Same as the friend case, under the zone type and with the zone ordering.
	/// </summary>
	public void InitRankZone(LitJson.JsonData data)
	{
		RankSrvData pRankData = RankSrvData.CreateWithSrvJsonData(data);
		RankList rankList = RankList.CreateList(RankType.zone, pRankData.time, (RankListMode)pRankData.type, pRankData.list);
		AddRankListData(RankType.zone, rankList);
		rankList.SortZoneList();
	}
	
	private void AddRankListData(RankType type, RankList data)
	{
		Dictionary<RankListMode, RankList> dic = null;
		if (_rankListDic.ContainsKey(type))
		{
			dic = _rankListDic[type];
		}
		else
		{
			dic = new Dictionary<RankListMode, RankList>();
			_rankListDic.Add(type, dic);
		}
		
		// The mode is read from the list itself, so each reply decides which slot it fills.
		RankListMode mode = data.type;
		if (dic.ContainsKey(mode))
		{
			dic[mode] = data;
		}
		else
		{
			dic.Add(mode, data);
		}
	}
	
	private void ClearRankListData()
	{
		foreach(KeyValuePair<RankType, Dictionary<RankListMode, RankList>> kv in _rankListDic)
		{
			kv.Value.Clear();
		}
		_rankListDic.Clear();
	}
	
	// 排行榜
	public void SyncRankFriend(Action finishCallback, bool isBg=false)
	{
		// if exists force kill last task
		if (_taskManager != null)
		{
			// An earlier sync's queue is emptied and dropped; only the new queue receives this
			// call's callback.
			_taskManager.RemoveAllTask();
			_taskManager = null;
		}
		_taskManager = Ixvovik.TaskQueneManager.Create(finishCallback);
		// Tasks are queued before ExecuteAll starts them.
		SyncRankFriend(isBg);
		_taskManager.ExecuteAll();
	}
	
	private void SyncRankFriend(bool isBg)
	{
		// One request per list mode: types 0, 1 and 2.
		for (int i = 0; i <= 2; i++)
		{
			Ixvovik.TaskHttp task = SendRankFriend(i);
			task.IsBackground = isBg;
			if (_taskManager != null)
			{
				_taskManager.AddTask(task);
			}
		}
	}
	
	// 世界排行榜
	public void SyncRankZone(Action finishCallback, bool isBg=false)
	{
		// Counts current-week entries for modes 0 and 1 only. If any exist, the callback runs at
		// once and nothing is fetched. Zone lists are therefore fetched once, until Clear empties
		// them.
		int listCount = 0;
		for (int i = 0; i < 2; i++)
		{
			RankList rankList = GetRankListData(RankType.zone, (RankListMode)i);
			if (rankList != null)
			{
				listCount += rankList.currWeekList.Count;
			}
		}
		if (listCount > 0)
		{
			finishCallback();
			return;
		}
		// if exists force kill last task
		if (_zoneTaskManager != null)
		{
			_zoneTaskManager.RemoveAllTask();
			_zoneTaskManager = null;
		}
		_zoneTaskManager = Ixvovik.TaskQueneManager.Create(finishCallback);
		SyncRankZone(isBg);
		_zoneTaskManager.ExecuteAll();
	}
	
	private void SyncRankZone(bool isBg)
	{
		for (int i = 0; i <= 2; i++)
		{
			Ixvovik.TaskHttp task = SendRankZone(i);
			task.IsBackground = isBg;
			if (_zoneTaskManager != null)
			{
				_zoneTaskManager.AddTask(task);
			}
		}
	}
	
	private Ixvovik.TaskHttp SendRankFriend(int type)
	{
		Dictionary<string, string> p = new Dictionary<string, string>();
		p.Add("type", type.ToString());
		
		// Only a success handler is given. Each reply is logged in full and, when not null, stored
		// through InitRankFriend.
		Ixvovik.TaskHttp task = Ixvovik.TaskHttp.Create(UIURLDefs.RankFriend, "get", p, delegate(LitJson.JsonData data) {
			Debug.Log("Rank friend: " + data.ToJson());
			OnRandFriendSucc(data);
		});
		return task;
	}
	
	private void OnRandFriendSucc(LitJson.JsonData data)
	{
        if (data != null)
        {
            InitRankFriend(data);
        }
	}
	
	private Ixvovik.TaskHttp SendRankZone(int type)
	{
		Dictionary<string, string> p = new Dictionary<string, string>();
		p.Add("type", type.ToString());
		
		Ixvovik.TaskHttp task = Ixvovik.TaskHttp.Create(UIURLDefs.RankZone, "get", p, delegate(LitJson.JsonData data) {
			Debug.Log("Rank zone: " + data.ToJson());
			OnRandZoneSucc(data);
		});
		return task;
	}
	
	
	private void OnRandZoneSucc(LitJson.JsonData data)
	{
        if (data != null)
        {
            InitRankZone(data);
        }
	}
}
