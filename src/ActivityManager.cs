/*
 * Builds the in-game activity list: LoadConfigData reads the EventGroup and EventItem config
 * tables, keeps the groups whose time window holds the current time, and caches every item by id,
 * with item ids listed under their group id. Each item's click status is read from the player's
 * player_event_item row when it is created. After that, a DataStore change handler registered in
 * Awake keeps the status current. GetEventGroup drops groups that have since left their window,
 * along with their items. IsDisplayRed turns these groups and statuses into a red-dot flag, and
 * GoType sends an item's go_type to a page once its unlock checks pass.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Ixvovik;

/// <summary>
/// Event group data.
/// </summary>
public class EventGroupData
{
	public EventGroup _config;//配置数据

	/// <summary>
	/// 组工厂 
	/// </summary>
	/// <param name="eg"></param>
	/// <returns></returns>
	public static EventGroupData Create(EventGroup eg)
	{
		EventGroupData egData = new EventGroupData();
		egData._config = eg;
		return egData;
	}
}

/// <summary>
/// Event item data.
/// </summary>
public class EventItemData
{
	public EventItem _config;//配置数据
	public int _status;//0不可点击 1可点击 2已点击

	/// <summary>
	/// 获得数据
	/// </summary>
	/// <returns></returns>
	public static EventItemData Create(EventItem ei)
	{
		EventItemData itemData = new EventItemData();
		itemData._config = ei;
		itemData._status = 0;

		// The row is keyed by the current player's id and the item's id, so the role info must
		// already be loaded. When no row exists, the status stays 0.
		List<Dictionary<string,object>>list = DataStore.Instance.Query("select * from player_event_item where player_id=? and item_id=?", UserRoleManager.Instance.userRoleInfo.srvData.id, itemData._config.id);
		if(list != null && list.Count > 0)
		{
			// Only the first row is read. The cast is an unboxing cast, so the stored value must
			// be a boxed int or it throws InvalidCastException.
			itemData._status = (int)list[0]["status"];
		}
		return itemData;
	}
}

/// <summary>
/// Activity manager.
/// </summary>
public class ActivityManager : MonoBehaviour 
{
	/// <summary>
	/// Holds groups in the config's sort order, limited to those inside their window at load time
	/// or at the last UpdateGroup.
	/// </summary>
	List<EventGroupData> _eventGroupArray = new List<EventGroupData>();//组数组
	/// <summary>
	/// Every loaded item lands here, even when its group was filtered out by the time window.
	/// </summary>
	Dictionary<int, EventItemData> _eventItemsArray = new Dictionary<int, EventItemData>();//item缓存Map itemID => itemData
	/// <summary>
	/// Lists are the live objects handed out by GetEventItem, so DelItem's removals show up in
	/// callers' references.
	/// </summary>
	Dictionary<int, List<int>> _eventItemsIndex = new Dictionary<int, List<int>>();//组ID => item组

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>The instance.</value>
	public static ActivityManager Instance
	{
		// Yields null when GameRoot is absent, and callers elsewhere dereference the result
		// directly.
		get
		{
			if(GameRoot.Instance != null)
			{
				return GameRoot.Instance.activityManager;
			}
			return null;
		}
	}
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		// Subscribes to changes of the player_event_item table. OnDestroy undoes this with the
		// same key and handler.
		EventDispatcher.RegEvent(PlayerDBTableNames.GetTableName(PlayerDBTableNameIndex.player_event_item), OnPlayerEventItemChange);
	}
	
	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	void OnDestroy()
	{
		EventDispatcher.UnRegEvent(PlayerDBTableNames.GetTableName(PlayerDBTableNameIndex.player_event_item), OnPlayerEventItemChange);
	}

	/// <summary>
	/// Raises the player event item change event.
	/// </summary>
	/// <returns>The player event item change.</returns>
	/// <param name="hasCallback">If set to <c>true</c> has callback.</param>
	/// <param name="options">Options.</param>
	object[] OnPlayerEventItemChange(bool hasCallback, object[] options)
	{
		// The options layout is [0] table name, [1] change type, [2] the changed row as a column
		// dictionary. hasCallback is not read.
		string table = (string)options[0];
		DataStoreEventType type = (DataStoreEventType)options[1];
		Dictionary<string,object> data = (Dictionary<string,object>)options[2];
		// A Replace only updates items already in the cache. Rows for uncached item ids are
		// ignored.
		if(type == DataStoreEventType.Replace)
		{
			int itemId = (int)data["item_id"];
			int status = (int)data["status"];
			
			EventItemData eid = GetItem(itemId);
			if(eid != null)
			{
				eid._status = status;
			}
		}
		else if(type == DataStoreEventType.Delete)
		{
			// A Delete removes the item from both the cache and its group's id list.
			int itemId = (int)data["item_id"];
			DelItem(itemId);
		}
		return null;
	}

	/// <summary>
	/// Init this instance.
	/// </summary>
	public void Init()
	{
	}
	
	/// <summary>
	/// Clear this instance.清空数组
	/// </summary>
	public void Clear()
	{
		_eventGroupArray.Clear();
		_eventItemsArray.Clear();
		_eventItemsIndex.Clear();
	}

	/// <summary>
	/// Loads the config data.
	/// </summary>
	/// 加载配置数据
	public void LoadConfigData()
	{
		// Clearing first matters because AddItem would otherwise log every id as existing and
		// append it to the group index a second time.
		Clear();
		List<EventGroup> eventGroupInfos = DAO<EventGroup>.GetInfosWithSqlPrepare("select * from EventGroup order by sort");
		for(int i=0; i<eventGroupInfos.Count; i++)
		{
			EventGroup egd = eventGroupInfos[i];
			// Keeps a group under the same time test that UpdateGroup negates. Special groups use
			// bounds derived from the role's creation time (see GetStartTs and GetEndTs).
			if(TimeUtil.CompareLocalTimeTs(GetStartTs(egd)) >= 0 && TimeUtil.CompareLocalTimeTs(GetEndTs(egd)) <= 0)
			{
				EventGroupData egData = new EventGroupData();
				egData._config = egd;
				AddGroup(egData);
			}
		}
		// Items are loaded without any filter, and each one issues its own player-row query in
		// EventItemData.Create.
		List<EventItem> eventItemInfos = DAO<EventItem>.GetInfosWithSqlPrepare("select * from EventItem");
		for(int i=0; i<eventItemInfos.Count; i++)
		{
			EventItem eid = eventItemInfos[i];
			EventItemData eiData = EventItemData.Create(eid);
			AddItem((int)eiData._config.gid, eiData);
		}
	}

	/// <summary>
	/// Gets the event group.
	/// </summary>
	/// <returns>The event group.</returns>
	public List<EventGroupData> GetEventGroup()
	{
		// 只过滤时间
		UpdateGroup();
		// Prunes expired groups first, then returns the list itself rather than a copy.
		return _eventGroupArray;
	}

	/// <summary>
	/// Gets the event item.
	/// </summary>
	/// <returns>The event item.</returns>
	public List<int> GetEventItem(int groupId)
	{
		// Returns null for a group id with no items.
		if(_eventItemsIndex.ContainsKey(groupId))
		{
			return _eventItemsIndex[groupId];
		}
		return null;
	}
	
	/// <summary>
	/// Gets the start ts.
	/// </summary>
	/// <returns>The start ts.</returns>
	/// <param name="egd">Egd.</param>
	public int GetStartTs(EventGroup egd)
	{
		// Other special types keep the configured stime. For sign_7 and recruit_training, the
		// start becomes UTC midnight of the server day on which the role was created, in whole
		// seconds since the Unix epoch. For example, a role created at 15:30 gets 00:00 of that
		// same day.
		int v = egd.stime;
		switch((EventGroupSpecialType)egd.special)
		{
		case EventGroupSpecialType.sign_7:
		case EventGroupSpecialType.recruit_training:
			DateTime date = TimeUtil.GetServerTS(UserRoleManager.Instance.userRoleInfo.srvData.create_time);
			date = new DateTime(date.Year, date.Month, date.Day, 0, 0, 0, DateTimeKind.Utc);
			DateTime startTime = new DateTime(1970, 1, 1, 0, 0, 0);
			TimeSpan ts = date - startTime;
			v = (int)ts.TotalSeconds;
			break;
		}
		return v;
	}
	
	/// <summary>
	/// Gets the end ts.
	/// </summary>
	/// <returns>The end ts.</returns>
	/// <param name="egd">Egd.</param>
	public int GetEndTs(EventGroup egd)
	{
		int v = egd.etime;
		switch((EventGroupSpecialType)egd.special)
		{
		case EventGroupSpecialType.sign_7:
		case EventGroupSpecialType.recruit_training:
			DateTime date = TimeUtil.GetServerTS(UserRoleManager.Instance.userRoleInfo.srvData.create_time);
			// Adding seven days before truncating gives midnight seven days after the creation
			// day. A role created at 15:30 on day D gets a window from D 00:00 to D+7 00:00, which
			// covers the creation day and the six days after it.
			date = date.AddDays(7);
			date = new DateTime(date.Year, date.Month, date.Day, 0, 0, 0, DateTimeKind.Utc);
			DateTime startTime = new DateTime(1970, 1, 1, 0, 0, 0);
			TimeSpan ts = date - startTime;
			v = (int)ts.TotalSeconds;
			break;
		}
		return v;
	}

	/// <summary>
	/// 是不是需要显示红点
	/// </summary>
	/// <returns><c>true</c> if this instance is display red; otherwise, <c>false</c>.</returns>
	public bool IsDisplayRed()
	{
		// Only the day of the month is compared. A stored value of 0 or less skips this check, so
		// the groups are always examined.
		int activityClickedDay = LocalDataManager.Instance.GetActivityClickedDay();
		DateTime timeNow = TimeUtil.GetUtcTimeNow();
		if (activityClickedDay > 0 && timeNow.Day == activityClickedDay) 
		{
			return false;
		}

		// This uses the cached groups without calling UpdateGroup, so groups that have expired
		// since the last GetEventGroup still count here.
		for(int i=0; i<_eventGroupArray.Count; i++)
		{
			EventGroupData egd = _eventGroupArray[i];
			// Groups are scanned in list order, and the first match decides the result. A type 1
			// group lights the dot only while its tag window is open and one of its items has
			// status 1. A type 2 group lights it unconditionally.
			if(egd._config.disp_type == 1)
			{
				if(TagIsValid(egd))
				{
					if(_eventItemsIndex.ContainsKey(egd._config.id))
					{
						List<int> itemArray = _eventItemsIndex[egd._config.id];
						for(int j=0; j<itemArray.Count; j++)
						{
							EventItemData eid = GetItem(itemArray[j]);
							if(eid != null && eid._status == 1)
							{
								return true;
							}
						}
					}	
				}
			}
			else if(egd._config.disp_type == 2)
			{
				return true;
			}
		}
		return false;
	}

	public bool TagIsValid(EventGroupData egd)
	{
		// The tag window runs from the group's start for tag_time hours. With a start at 00:00 and
		// tag_time 24, it stays valid up to and including 00:00 the next day.
		DateTime tagTime = TimeUtil.GetServerTS(GetStartTs(egd._config));
		tagTime = tagTime.AddHours(egd._config.tag_time);
		if(TimeUtil.GetUtcTimeNow() > tagTime)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Updates the group.
	/// </summary>
	void UpdateGroup()
	{
		// The index advances only when nothing is removed, because DelGroup shifts the later
		// groups down into slot i.
		int i=0;
		while(i < _eventGroupArray.Count)
		{
			EventGroupData egData = _eventGroupArray[i];
			if(TimeUtil.CompareLocalTimeTs(GetStartTs(egData._config)) < 0 || TimeUtil.CompareLocalTimeTs(GetEndTs(egData._config)) > 0)
			{
				// This also removes the group's items from the cache and drops its index entry.
				DelGroup(egData);
			}
			else
			{
				++i;
			}	
		}
	}

	/// <summary>
	/// Adds the group.
	/// </summary>
	/// <param name="egd">Egd.</param>
	void AddGroup(EventGroupData egd)
	{
		_eventGroupArray.Add(egd);
	}

	/// <summary>
	/// Dels the group.
	/// </summary>
	/// <param name="egd">Egd.</param>
	void DelGroup(EventGroupData egd)
	{
		// The group's items are removed from the item cache, then its index entry is dropped.
		_eventGroupArray.Remove(egd);
		if(_eventItemsIndex.ContainsKey(egd._config.id))
		{
			foreach(int itemId in _eventItemsIndex[egd._config.id])
			{
				_eventItemsArray.Remove(itemId);
			}
			_eventItemsIndex.Remove(egd._config.id);
		}
	}

	/// <summary>
	/// Gets the item.
	/// </summary>
	/// <returns>The item.</returns>
	/// <param name="itemId">Item identifier.</param>
	public EventItemData GetItem(int itemId)
	{
		// Returns null for ids that are not cached or were removed via DelItem or DelGroup.
		if(_eventItemsArray.ContainsKey(itemId))
		{
			return _eventItemsArray[itemId];
		}
		return null;
	}

	/// <summary>
	/// Dels the item.
	/// </summary>
	/// <param name="itemId">Item identifier.</param>
	void DelItem(int itemId)
	{
		// Removes only the first occurrence of the id from its group's list. The group's index
		// entry stays, even when its list becomes empty.
		EventItemData eid = GetItem(itemId);
		if(eid != null)
		{
			if(_eventItemsIndex.ContainsKey((int)eid._config.gid))
			{
				List<int> itemsArray = _eventItemsIndex[(int)eid._config.gid];
				if(itemsArray != null)
				{
					for(int i=0; i<itemsArray.Count; i++)
					{
						if(itemsArray[i] == itemId)
						{
							itemsArray.RemoveAt(i);
							break;
						}
					}
				}
			}
			_eventItemsArray.Remove(eid._config.id);
		}
	}

	/// <summary>
	/// Adds the item.
	/// </summary>
	/// <param name="groupId">Group identifier.</param>
	/// <param name="eid">Eid.</param>
	void AddItem(int groupId, EventItemData eid)
	{
		// On a duplicate id, the cache keeps the first data object, but the id is still appended
		// to the group list. That list can then hold repeats.
		int itemId = eid._config.id;
		if(!_eventItemsArray.ContainsKey(itemId))
		{
			_eventItemsArray.Add(itemId, eid);  
		}
		else
		{
			Log.D("ActivityManage AddItem id exist");
		}
		if(_eventItemsIndex.ContainsKey(groupId))
		{
			List<int> itemsArray = _eventItemsIndex[groupId];
			itemsArray.Add(itemId);
		}
		else
		{
			List<int> itemsArray = new List<int>();
			itemsArray.Add(itemId);
			_eventItemsIndex.Add(groupId, itemsArray);  
		}
	}

	public void PopLockView(string value)
	{
		// Fills the localized mp013 text with the given label and shows it as a simple alert.
		HudManager.Instance.PopSimpleAlertView(string.Format(Localization.Instance.GetText("mp013"),value), false);
	}

	/// <summary>
	/// Gos the type.
	/// </summary>
	/// <param name="type">Type.</param>
	public void GoType(int type)
	{
		// go_type comes straight from the item config. Values outside the cases fall to default
		// and do nothing.
		switch((EventGoType)type)
		{
		case EventGoType.challenge:
			// Each locked mode shows the lock alert with a fixed label instead of navigating.
			if(Booter.IsSurvivalUnlocked)
			{
				LocalDataManager.Instance.SaveSurvivalFirstClicked(true);
				GlobalMiscData.Instance._gameMode = GlobalMiscData.GameMode.Challenge;
				PageManager.Instance.GoPage("ChallengeOverviewPage");
				// The tutorial step event is sent only when the tutorial phase matches this mode.
				// The campaign case at 458 sends its event unconditionally.
				if(GlobalMiscData.TutorialPhase == TutorialPhase.Challenge)
				{
					EventDispatcher.SendEvent(TutorialChallenge.EventType.Tutorial_ClickChallenge.ToString());
				}
			}
			else
			{
				PopLockView("1-8");
			}
			break;
		case EventGoType.pk:
			if(Booter.IsPVPUnlocked)
			{
				LocalDataManager.Instance.SavePvPFirstClicked(true);
				GlobalMiscData.Instance._gameMode = GlobalMiscData.GameMode.PVP;
				PageManager.Instance.GoPage("PKSelectPage");
				if(GlobalMiscData.TutorialPhase == TutorialPhase.PK)
				{
					EventDispatcher.SendEvent(TutorialPK.EventType.Tutorial_ClickPvP.ToString());
				}
			}
			else
			{
				PopLockView("2-3");
			}
			break;
		case EventGoType.campaign:
			GlobalMiscData.Instance._gameMode = GlobalMiscData.GameMode.SinglePVE;
			SelectLevelPage.enterMode = SelectLevelPage.EnterMode.UIEnter;
			PageManager.Instance.GoPage("SelectLevelPage");
			EventDispatcher.SendEvent(TutorialTask.EventType.Tutorial_PVE_Clicked.ToString());
			break;
		case EventGoType.gve:
			if(Booter.IsCoopUnlocked)
			{
				GlobalMiscData.Instance._gameMode = GlobalMiscData.GameMode.TeamPVE;
				PageManager.Instance.GoPage("CoopPage");
				if(GlobalMiscData.TutorialPhase == TutorialPhase.GVE)
				{
					EventDispatcher.SendEvent(TutorialGVE.EventType.Tutorial_ClickGVE.ToString());
				}
			}
			else
			{
				PopLockView("3-5");
			}
			break;
		case EventGoType.charge:
			PageManager.Instance.AddPage("ChargePage");
			break;
		case EventGoType.recruit_training:
			PageManager.Instance.GoPage("RecruitTrain");
			TalkingDataUtils.NewbieTrainClick();
			break;
		case EventGoType.sign_7:
			PageManager.Instance.PopPage("Sign7PopPage");
			break;
		case EventGoType.sign:
			PageManager.Instance.PopPage("SignPage");
			break;
		case EventGoType.store_sweepstakes:
			if(Booter.IsStoreUnlocked)
			{
				EventDispatcher.SendEvent(TutorialWeaponSelect.EventType.Tutorial_Click_Shop.ToString());
				PageManager.Instance.GoPage("StorePage");
				TalkingDataUtils.OnClickStore();
			}
			else
			{
				PopLockView("1-4");
			}
			break;
		case EventGoType.store_item_weapon:
			if(Booter.IsStoreUnlocked)
			{
				EventDispatcher.SendEvent(TutorialWeaponSelect.EventType.Tutorial_Click_Shop.ToString());
				// The weapon and soldier store cases differ only in the last argument passed to
				// GoPage.
				PageManager.Instance.GoPage("StorePage", 1, 0);
				TalkingDataUtils.OnClickStore();
			}
			else
			{
				PopLockView("1-4");
			}
			break;
		case EventGoType.store_item_soldier:
			if(Booter.IsStoreUnlocked)
			{
				EventDispatcher.SendEvent(TutorialWeaponSelect.EventType.Tutorial_Click_Shop.ToString());
				PageManager.Instance.GoPage("StorePage", 1, 1);
				TalkingDataUtils.OnClickStore();
			}
			else
			{
				PopLockView("1-4");
			}
			break;
			
		default:
			break;
		}
	}
}
