/*
 * Shows the daily and main task lists as two scroll contents and switches between them. Init picks
 * the starting tab, then RefreshPage clears both lists, fetches fresh task data from
 * SystemTaskManager, builds a TaskCell for each task and shows the chosen list. During the build,
 * a tab's notice marker lights when any of its tasks has status 2; if only the main tab has such a
 * task, the page jumps to main. While the page is enabled, a BuyGoldSuccess event rebuilds just
 * the daily list. Task claims come back through ShowMissionComplete, which drives the shared
 * completePage.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Ixvovik;

public class MissionPage : PageBase
{
    //===ui===
    public ScrollRect scrollRect;

    public RectTransform dailyRect;
    public RectTransform mainRect;

	public MissionCompletePage completePage;

    public TapBarWidget _buttonGroup;

    public GameObject dailyTaskNotice;
    public GameObject mainTaskNotice;

    public GameObject backButton;

    /// <summary>
    /// The current tab, saved by GetSaveOptions and given back to Init as options[0] when the page
    /// is restored.
    /// </summary>
    private TaskMode _showMode;

    //===fields===
    private List<SysDailyTask> _dailyTasks;
    private List<SysMainTask> _mainTasks;


    private void OnEnable()
    {
        RegEvent();
    }

    private void OnDisable()
    {
        UnRegEvent(); 
    }

    private void OnDestroy()
    {
        UnRegEvent(); 
    }

    public override void Init(params object[] options)
    {
        // With no options the page opens on daily. Otherwise options[0] must be a TaskMode, such
        // as the one GetSaveOptions returns.
        if(options.Length ==0)
            _showMode = TaskMode.Daily;
        else
            _showMode = (TaskMode)options[0];
        // During the Task_Sys tutorial phase the main tab is forced, whatever option was passed.
        if(GlobalMiscData.TutorialPhase == TutorialPhase.Task_Sys)
        {
            _showMode = TaskMode.Main;
        }
        _buttonGroup.SetIndex((int)_showMode);
        RefreshPage();
		EventDispatcher.SendEvent(TutorialTask.EventType.Tutorial_MissionPage_Show.ToString());
    }

    public override object[] GetSaveOptions()
    {
        return new object[] { _showMode };
    }

    public void RefreshPage()
    {
        // Both notices are reset here because the list builders only ever switch them on.
        dailyTaskNotice.SetActive(false);
        mainTaskNotice.SetActive(false);

        ClearAllData();
        UpdateData();
        CreateTaskList();
        ShowList();

        // This switches only when main alone has a status-2 task. When both tabs have one, or
        // neither does, the mode from Init stays.
        if(!dailyTaskNotice.activeSelf && mainTaskNotice.activeSelf)
        {
            OnMainButtonClick();
            _buttonGroup.SetIndex(1);
        }
    }

    public void OnDailyButtonClick()
    {
        dailyRect.gameObject.SetActive(true);
        mainRect.gameObject.SetActive(false);
        // scrollRect.content must point at the visible list, or scrolling would move the hidden
        // one.
        scrollRect.content = dailyRect;
        _showMode = TaskMode.Daily;
    }

    public void OnMainButtonClick()
    {
        dailyRect.gameObject.SetActive(false);
        mainRect.gameObject.SetActive(true);
        scrollRect.content = mainRect;
        _showMode = TaskMode.Main;
    }

	public void ShowMissionComplete(string missionName, List<int[]> awards, bool isUserLvUp, int oldUserLv)
    {
        completePage.Show(missionName, awards);

		// The level-up flag is set after Show, and it only takes effect when the complete page is
		// hidden.
		if (isUserLvUp)
		{
			completePage.SetUserLvChanged(oldUserLv);
		}
    }
    //    ===events===
    private void RegEvent()
    {
		EventDispatcher.RegEvent("BuyGoldSuccess", OnBuyGoldSuccess);
    }

    private void UnRegEvent()
    {
		EventDispatcher.UnRegEvent("BuyGoldSuccess", OnBuyGoldSuccess);
    }

    //    ===event handler===

	private object[] OnBuyGoldSuccess(bool needCallBack, object[] options)
	{
		// The daily list is rebuilt only while it is visible. When it is hidden, the next
		// RefreshPage picks up the new data.
		if (dailyRect.gameObject.activeSelf)
		{
			ClearDailyData();
			UpdateDailyData();
			CreateDailyTaskList();
		}
		return null;
	}

    //    ===public func===
    public GameObject GetTutorialMission()
    {
        // GetComponentsInChildren skips inactive objects by default, so nothing is found while the
        // main list is hidden. The method returns the first main cell only when that cell shows as
        // completed; otherwise it returns null.
        var cells = mainRect.gameObject.GetComponentsInChildren<TaskCell>();
        if(cells.Length == 0 || !cells[0].IsCompleted)
        {
            return null;
        }
        return cells[0].gameObject;
    }
    //    ===private func===
    private void UpdateData()
    {
        UpdateDailyData();
        UpdateMainData();
    }

    private void UpdateDailyData()
    {
        if (_dailyTasks != null)
        {
            _dailyTasks.Clear();
            _dailyTasks = null;
        }
        _dailyTasks = SystemTaskManager.Instance.GetDailyTask();
    }

    private void UpdateMainData()
    {
        if (_mainTasks != null)
        {
            _mainTasks.Clear();
            _mainTasks = null;
        }
        _mainTasks = SystemTaskManager.Instance.GetMainTask();
    }


    private void CreateDailyTaskList()
    {
        RectTransform rect = dailyRect.GetComponent<RectTransform>();
        Vector2 vec = rect.sizeDelta;
        // The content height is 125 per task plus 65. For example, 4 tasks give 125*4+65 = 565.
        vec.y = 125 * _dailyTasks.Count + 65;
        rect.sizeDelta = vec;
        for (int i = 0; i < _dailyTasks.Count; ++i) {
            var obj = CreateTaskCell(_dailyTasks[i].serverData);
            // Each task gets this page as its ParentPage before its cell's Init runs.
            _dailyTasks[i].ParentPage = this;
            obj.GetComponent<TaskCell>().Init(_dailyTasks[i]);
            obj.transform.SetParent(dailyRect.gameObject.transform, false);
            // Cells are named after the server task id.
            obj.name = _dailyTasks[i].serverData.id.ToString();

            // The first task with status 2 lights the daily notice. The activeSelf check only
            // skips setting it again.
            if(!dailyTaskNotice.activeSelf && _dailyTasks[i].serverData.status == 2)
            {
                dailyTaskNotice.SetActive(true);
            }
        }
    }

    private void CreateMainTaskList()
    {
        RectTransform rect = mainRect.GetComponent<RectTransform>();
        Vector2 vec = rect.sizeDelta;
        vec.y = 125 * _mainTasks.Count + 65;
        rect.sizeDelta = vec;
        for (int i = 0; i < _mainTasks.Count; ++i)
        {
            var obj = CreateTaskCell(_mainTasks[i].serverData);
            _mainTasks[i].ParentPage = this;
            obj.GetComponent<TaskCell>().Init(_mainTasks[i]);
            obj.transform.SetParent(mainRect.gameObject.transform, false);
            obj.name = _mainTasks[i].serverData.id.ToString();

            if(!mainTaskNotice.activeSelf && _mainTasks[i].serverData.status == 2)
            {
                mainTaskNotice.SetActive(true);
            }
        }
    }

    private void CreateTaskList()
    {
        CreateDailyTaskList();
        CreateMainTaskList();
    }

    private void ShowList()
    {
        // Any other mode value leaves both lists and the scroll content unchanged.
        if (_showMode == TaskMode.Daily)
        {
            dailyRect.gameObject.SetActive(true);
            mainRect.gameObject.SetActive(false);
            scrollRect.content = dailyRect;
        }
        else if (_showMode == TaskMode.Main)
        {
            dailyRect.gameObject.SetActive(false);
            mainRect.gameObject.SetActive(true);
            scrollRect.content = mainRect;
        }
    }

    private GameObject CreateTaskCell(TaskServerData data)
    {
        // Every call loads the TaskCell prefab from Resources and instantiates it without a
        // parent; the caller then parents it under the list.
        var obj = Instantiate(Resources.Load("Prefabs/UI/Widgets/TaskCell")) as GameObject;
        return obj;
    }

    private void ClearAllData()
    {
        ClearDailyData();
        ClearMainData();
    }
	
    private void ClearDailyData()
    {
        if (_dailyTasks != null)
        {
            // The list is emptied but the reference kept; the next UpdateDailyData replaces it.
            _dailyTasks.Clear();
        }
        // Destroy is deferred to the end of the frame, so childCount and the indexes stay stable
        // during this loop.
        for (int i = 0; i < dailyRect.transform.childCount;i++ )
        {
            Destroy( dailyRect.transform.GetChild(i).gameObject );
        }
    }

    private void ClearMainData()
    {
        if (_mainTasks != null)
        {
            _mainTasks.Clear();
        }
        for (int i = 0; i < mainRect.transform.childCount; i++)
        {
            Destroy(mainRect.transform.GetChild(i).gameObject);
        }
    }
}
