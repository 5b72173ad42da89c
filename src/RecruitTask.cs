/*
 * Builds the newbie task page. On entry, RefreashData loads every NewbieTask together with its two
 * NewbieTaskItem records and the player's progress on them. OnEnter then instantiates one
 * RecruitTaskItem per task under _taskRoot and scrolls the row according to the current day. Each
 * TaskInfos pairs a task with the status and param2 step of its two items, read from
 * player_newbie_task_item.
 */
using System.Collections.Generic;
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;

public class RecruitTask : PageBase {

	public GameObject _taskPrefab;
	public RectTransform _taskRoot;

	List<NewbieTask> _newbieTasks;
	List<Dictionary<string,object>> _propList;

	TaskInfos[] _taskInfos;

	public override void Init (params object[] options)
	{
		
	}

	protected override void OnEnter ()
	{
		RefreashData ();
		for (int i = 0; i < _taskInfos.Length; i++) {
			GameObject go = Instantiate (_taskPrefab);
			// Every item receives the number of days since account creation and 24 minus
			// GetCreateDaysHours.
			go.GetComponent<RecruitTaskItem>().Init(_taskInfos[i],TimeUtil.GetCreateDays(),24-TimeUtil.GetCreateDaysHours());
			go.transform.SetParent (_taskRoot, false);
		}
		int day = TimeUtil.GetCreateDays ();
		// Day 5 gives clamp(3, 0, 6) = 3, so x = -1230. Days up to 2 stay at 0, and day 8 onward
		// stops at -2460.
		day = Mathf.Clamp (day - 2, 0, 6);
		_taskRoot.anchoredPosition3D = new Vector3 (-day * 410, 0, 0);
	}

	void RefreashData()
	{
		_newbieTasks = DAO<NewbieTask>.GetAllInfos ("NewbieTask");
		List<Dictionary<string,object>> taskInfoList = DataStore.Instance.Query ("select * from player_newbie_task_item");
		_taskInfos = new TaskInfos[_newbieTasks.Count];
		for (int i = 0; i < _newbieTasks.Count; i++) {
			_taskInfos [i] = new TaskInfos (_newbieTasks [i],DAO<NewbieTaskItem>.GetById(_newbieTasks[i].task1),DAO<NewbieTaskItem>.GetById(_newbieTasks[i].task2));
		}
	}

	// Update is called once per frame
	void Update () {
		
	}
	public class TaskInfos
	{
		public NewbieTask _taskMain;
		public NewbieTaskItem _taskItem0;
		public NewbieTaskItem _taskItem1;
		public int _item1Sta;
		public int _item2Sta;
		public int _item1Step;
		public int _item2Step;
		public TaskInfos(NewbieTask mt,NewbieTaskItem ti0,NewbieTaskItem ti1)
		{
			_taskMain = mt;
			_taskItem0 = ti0;
			_taskItem1 = ti1;
			// Needs two progress rows per task. Whichever row has ti0's id fills the item1 fields,
			// regardless of the order the query returns them in.
			List<Dictionary<string,object>> listData = DataStore.Instance.Query ("select * from player_newbie_task_item where task_id=?", _taskMain.id);
			if ((int)listData [0] ["item_id"] == _taskItem0.id) {
				_item1Sta = (int)listData [0] ["status"];
				_item2Sta = (int)listData [1] ["status"];
				_item1Step = (int)listData [0] ["param2"];
				_item2Step = (int)listData [1] ["param2"];
			}
			else {
				_item1Sta = (int)listData [1] ["status"];
				_item2Sta = (int)listData [0] ["status"];
				_item1Step = (int)listData [1] ["param2"];
				_item2Step = (int)listData [0] ["param2"];
			}
		}
	}

}
