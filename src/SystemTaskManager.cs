/*
 * Reads the current player's daily and main task rows from the local DataStore by SQL and wraps
 * each one in a task object built with its DailyTask or MainTask config from DAO. It also routes
 * task events: handlers are kept per TaskMode and task type. A "refreshTask" event carrying a
 * SystemTaskEvent invokes the chain registered for that mode and type. Changes to either player
 * task table are re-sent as Data_Task_Change. Init must run before any handler is registered,
 * since it creates the per-mode tables.
 */
using UnityEngine;
using System.Collections.Generic;
using Ixvovik;
using Ixvovik.Protocol;

/// <summary>
/// Payload of a task event: mode and taskTypeID select the handler chain, and the three params pass
/// through untouched.
/// </summary>
public class SystemTaskEvent
{
    public TaskMode mode;
    public int taskTypeID;
    public object param1;
    public object param2;
    public object param3;

    public SystemTaskEvent(TaskMode mode, int type, object p1 = null, object p2 = null, object p3 = null)
    {
        this.mode = mode;
        taskTypeID = type;
        param1 = p1;
        param2 = p2;
        param3 = p3;
    }
}

public class SystemTaskManager : MonoBehaviour
{
    public delegate void SysTaskEventHandler(SystemTaskEvent e);
    /// <summary>
    /// Indexed by (int)TaskMode; Init adds Daily's table first and Main's second, so that order has
    /// to match the enum values.
    /// </summary>
    List<Dictionary<int, SysTaskEventHandler>> _eventHandlers = new List<Dictionary<int, SysTaskEventHandler>>();
    private static SystemTaskManager _instance;

    /// <summary>
    /// Resolved through GameRoot rather than the private static field.
    /// </summary>
    public static SystemTaskManager Instance { get { return GameRoot.Instance.systemTaskManager; } }

    private SysTaskBase currentChallengeTask;
    public SysTaskBase CurrentChallengeTask
    {
        // Cached after the first successful build until ClearTempInfo, with nothing cached when no
        // row exists. Only the first series 1, status 1 row is used. Config types 33, 34 and 38
        // pick a specialised task class, and any other type gets the generic one.
        get
        {
            if (currentChallengeTask != null) { return currentChallengeTask; }
            string _strSqlCommand = "select * from player_daily_task where player_id=? and series=1 and status=1";
            List<Dictionary<string, object>> _list = DataStore.Instance.Query(_strSqlCommand, UserRoleManager.Instance.userRoleInfo.srvData.id);
            if (_list.Count == 0) { return null; }
            // Each column is unboxed with (int), so DataStore must hand these fields back as boxed
            // ints or the cast throws.
            TaskServerData _serverData = new TaskServerData((int)_list[0]["task_id"], (int)_list[0]["param1"], (int)_list[0]["param2"], (int)_list[0]["param3"], (int)_list[0]["status"]);
            DailyTask _cfg = DAO<DailyTask>.GetById(_serverData.id);
            SysShowInGameTask _task;
            switch (_cfg.type)
            {
                case 33: _task = new TaskChallengeMultiKill(); break;
                case 34: _task = new TaskChallengeHeadshot(); break;
                case 38: _task = new TaskChallengeKill(); break;
                default: _task = new SysShowInGameTask(); break;
            }
            _task.OnCreate(_cfg, _serverData);
            currentChallengeTask = _task;
            return _task;
        }
    }
    /// <summary>
    /// Lets the cached challenge task run its OnDestroy and drops it, so the next get rebuilds it
    /// from the database.
    /// </summary>
    public void ClearTempInfo()
    {
        if (currentChallengeTask == null) { return; }
        currentChallengeTask.OnDestroy();
        currentChallengeTask = null;
    }

    /// <summary>
    /// Unlike CurrentChallengeTask this has no cache. Each get queries the series 2 row and builds
    /// a new task, with types 30, 31 and 39 mapped to special classes.
    /// </summary>
    public SysTaskBase CurrentPVPTask
    {
        get
        {
            string _strSqlCommand = "select * from player_daily_task where player_id=? and series=2 and status=1";
            List<Dictionary<string, object>> _list = DataStore.Instance.Query(_strSqlCommand, UserRoleManager.Instance.userRoleInfo.srvData.id);
            if (_list.Count == 0) { return null; }
            SysShowInGameTask _task = new SysShowInGameTask();
            TaskServerData _serverData = new TaskServerData((int)_list[0]["task_id"], (int)_list[0]["param1"], (int)_list[0]["param2"], (int)_list[0]["param3"], (int)_list[0]["status"]);
            DailyTask _cfg = DAO<DailyTask>.GetById(_serverData.id);
            switch (_cfg.type)
            {
                case 30: _task = new TaskChallengeHeadshot(); break;
                case 31: _task = new TaskUseItem(); break;
                case 39: _task = new TaskChallengeKill(); break;
                default: _task = new SysShowInGameTask(); break;
            }
            _task.OnCreate(_cfg, _serverData);
            return _task;
        }
    }

    public void Init()
    {
        EventDispatcher.RegEvent("refreshTask", OnRefreshTask);
        // Either task table changing re-broadcasts one generic task-change event.
        EventDispatcher.RegEvent(PlayerDBTableNames.GetTableName(PlayerDBTableNameIndex.player_daily_task), OnTaskChange);
        EventDispatcher.RegEvent(PlayerDBTableNames.GetTableName(PlayerDBTableNameIndex.player_main_task), OnTaskChange);
        _eventHandlers.Add(new Dictionary<int, SysTaskEventHandler>());//=(int)TaskMode.Daily
        _eventHandlers.Add(new Dictionary<int, SysTaskEventHandler>());//=(int)TaskMode.Main
    }

    /// <summary>
    /// Only the event registrations are undone; the handler tables stay as they are.
    /// </summary>
    void OnDestroy()
    {
        EventDispatcher.UnRegEvent(PlayerDBTableNames.GetTableName(PlayerDBTableNameIndex.player_daily_task), OnTaskChange);
        EventDispatcher.UnRegEvent(PlayerDBTableNames.GetTableName(PlayerDBTableNameIndex.player_main_task), OnTaskChange);
        EventDispatcher.UnRegEvent("refreshTask", OnRefreshTask);
    }

    private object[] OnTaskChange(bool hasCallback, object[] options)
    {
        EventDispatcher.SendEvent(DataEventDef.Data_Task_Change);
        return null;
    }

    /// <summary>
    /// Type 0 or a null handler is ignored. The first handler for a type is stored and later ones
    /// are appended to its delegate chain, so registering the same handler twice makes it run
    /// twice.
    /// </summary>
    public void RegisterEventHandler(TaskMode mode, int type, SysTaskEventHandler handler)
    {
        if (type == 0 || handler == null) { return; }
        Dictionary<int, SysTaskEventHandler> _handlers = _eventHandlers[(int)mode];
        if (_handlers != null && !_handlers.ContainsKey(type))
        {
            _handlers.Add(type, handler);
        }
        else { _handlers[type] += handler; }
    }

    /// <summary>
    /// Removing the last handler of a chain leaves the key mapped to null, which GetEventHandler
    /// returns and NotifyTaskEvent skips. A later register then starts the chain afresh.
    /// </summary>
    public void UnRegisterEventHandler(TaskMode mode, int type, SysTaskEventHandler handler)
    {
        if (type == 0 || handler == null) { return; }
        Dictionary<int, SysTaskEventHandler> _handlers = _eventHandlers[(int)mode];
        if (_handlers != null && _handlers.ContainsKey(type))
        {
            _handlers[type] -= handler;
        }
    }

    /// <summary>
    /// Counts status 2 rows in the table for the mode; modes other than Daily and Main return false
    /// without a query.
    /// </summary>
    public bool CheckHasCompleteTask(TaskMode mode)
    {
        string table = string.Empty;
        if (mode == TaskMode.Daily) { table = "player_daily_task"; }
        else if (mode == TaskMode.Main) { table = "player_main_task"; }
        else { return false; }

        string _strSqlCommand = string.Format("select count(1) as c from {0} where player_id=? and status=2", table);
        List<Dictionary<string, object>> _list = DataStore.Instance.Query(_strSqlCommand, UserRoleManager.Instance.userRoleInfo.srvData.id);
        return (int)_list[0]["c"] > 0 ? true : false;
    }

    /// <summary>
    /// Builds one placeholder per config task of the series, binding the player id first and then
    /// each task id. Three tasks give "task_id in (?,?,?)" with four arguments. With no config
    /// tasks it returns false before querying.
    /// </summary>
    public bool CheckHasCompleteDailyTask(TaskSeriesType type)
    {
        List<DailyTask> monthTask = DAO<DailyTask>.GetInfosWithSqlPrepare("select * from DailyTask where series=? order by id", (int)type);
        if (monthTask == null || monthTask.Count <= 0)
        {
            return false;
        }
        string where = string.Empty;
        List<object> args = new List<object>();
        args.Add(UserRoleManager.Instance.userRoleInfo.srvData.id);
        for (int i = 0; i < monthTask.Count; ++i)
        {
            if (i != 0)
            {
                where += ",";
                where += "?";
            }
            else
            {
                where += "?";
            }
            args.Add(monthTask[i].id);
        }
        string _strSqlCommand = string.Format("select count(1) as c from player_daily_task where player_id=? and status=2 and task_id in ({0})", where);
        List<Dictionary<string, object>> _list = DataStore.Instance.Query(_strSqlCommand, args.ToArray());
        return (int)_list[0]["c"] > 0 ? true : false;
    }

    public List<SysDailyTask> GetDailyTask()
    {
        // Status 2 rows sort before status 1, then by series; each row is paired with its
        // DailyTask config.
        string _strSqlCommand = "select * from player_daily_task where player_id=? and (status=1 or status=2) order by status desc, series";
        List<Dictionary<string, object>> _list = DataStore.Instance.Query(_strSqlCommand, UserRoleManager.Instance.userRoleInfo.srvData.id);
        List<SysDailyTask> _taskList = new List<SysDailyTask>();
        for (int i = 0; i < _list.Count; i++)
        {
            SysDailyTask _task = new SysDailyTask();
            TaskServerData _serverData = new TaskServerData((int)_list[i]["task_id"], (int)_list[i]["param1"], (int)_list[i]["param2"], (int)_list[i]["param3"], (int)_list[i]["status"]);
            DailyTask _cfg = DAO<DailyTask>.GetById(_serverData.id);
            _task.OnCreate(_cfg, _serverData);
            _taskList.Add(_task);

        }
        return _taskList;
    }

    public List<SysMainTask> GetMainTask()
    {
        // Same shape as GetDailyTask, but over main tasks ordered by task_id and paired with
        // MainTask config.
        string _strSqlCommand = "select * from player_main_task where player_id=? and (status=1 or status=2) order by status desc, task_id";
        List<Dictionary<string, object>> _list = DataStore.Instance.Query(_strSqlCommand, UserRoleManager.Instance.userRoleInfo.srvData.id);
        List<SysMainTask> _taskList = new List<SysMainTask>();
        for (int i = 0; i < _list.Count; i++)
        {
            SysMainTask _task = new SysMainTask();
            TaskServerData _serverData = new TaskServerData((int)_list[i]["task_id"], (int)_list[i]["param1"], (int)_list[i]["param2"], (int)_list[i]["param3"], (int)_list[i]["status"]);
            MainTask _cfg = DAO<MainTask>.GetById(_serverData.id);
            _task.OnCreate(_cfg, _serverData);
            _taskList.Add(_task);

        }
        return _taskList;
    }

    public bool CheckHasCompleteMainTask()
    {
        string _strSqlCommand = "select * from player_main_task where player_id=? and status=2 order by status desc, task_id";
        List<Dictionary<string, object>> _list = DataStore.Instance.Query(_strSqlCommand, UserRoleManager.Instance.userRoleInfo.srvData.id);
        return _list.Count > 0;
    }

    //左边树上的标记
    public bool CheckHasCompleteSomeMainTask()
    {
        // True when the player has no row for task 1001 with a status other than 3, which includes
        // having no row for 1001 at all.
        string _strSqlCommand = "select * from player_main_task where player_id=? and task_id=1001 and status <> 3";
        List<Dictionary<string, object>> _list = DataStore.Instance.Query(_strSqlCommand, UserRoleManager.Instance.userRoleInfo.srvData.id);
        return _list.Count <= 0;
    }

    private object[] OnRefreshTask(bool needCallBack, object[] options)
    {
        // Empty options do nothing; otherwise the first option must be a SystemTaskEvent, or the
        // cast throws.
        if (options.Length > 0) { NotifyTaskEvent((SystemTaskEvent)options[0]); }
        return null;
    }

    private SysTaskEventHandler GetEventHandler(TaskMode mode, int type)
    {
        Dictionary<int, SysTaskEventHandler> _handlers = _eventHandlers[(int)mode];
        // Returns null for a type never registered.
        if (_handlers.ContainsKey(type)) { return _handlers[type]; }
        return null;
    }

    private void NotifyTaskEvent(SystemTaskEvent e)
    {
        if (e == null) { return; }
        SysTaskEventHandler _handler = GetEventHandler(e.mode, e.taskTypeID);
        if (_handler != null) { _handler(e); }
    }
}

/// <summary>
/// Binds signature_hmac from the native library named rasign via P/Invoke; if that library cannot
/// be loaded, calling it throws DllNotFoundException.
/// </summary>
public class NativeDllImport
{
    [System.Runtime.InteropServices.DllImport("rasign")]
    public static extern string signature_hmac(int method_id, int key_id, string url, uint timestamp, string data);
}
