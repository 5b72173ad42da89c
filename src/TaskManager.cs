/*
 * Holds the stage's tasks, relays gameplay events to them and decides when the stage ends.
 * InitTaskWithStageId loads the LevelResult rows for a stage and creates one registered task per
 * recognized type. The On* methods raise the matching events. Once OnGameStart has run, Update
 * raises onUpdate each frame and checks for an end. The first complete success or failure task
 * found sets _notifyGameEnd, which reports the result through PVEGameEvents: a win at once, a loss
 * after _taskFailCallbackDelay.
 */
using UnityEngine;
using System.Collections.Generic;
using Ixvovik;

public class TaskManager : MonoBehaviour, PVEGameEvents.GameEventSender {

  /// <summary>
  /// Order matters here, because CheckGameEnd stops at the first finished task in this list.
  /// </summary>
  private List<Task> _taskList = new List<Task>();
  private int _stageId;
  /// <summary>
  /// Latches once a result is chosen, so CheckGameEnd stops rescanning; Clear and OnRevival reset
  /// it.
  /// </summary>
  private bool _gameOverChecked;
  private bool _gameStart;
  /// <summary>
  /// The delay in seconds before a loss is reported. Any end result resets it to 0.
  /// </summary>
  public float _taskFailCallbackDelay;
  /// <summary>
  /// This static switch is shared by all instances. When it is false, CheckGameEnd returns true
  /// without checking any tasks.
  /// </summary>
  public static bool enableCheckLevelEnd = true;

  private delegate void GameEventNofifier();
  /// <summary>
  /// The pending end notification, built by DoTaskWin or DoTaskLose. NotifyGameEnd clears it, so a
  /// loss still waiting on Invoke then does nothing.
  /// </summary>
  private GameEventNofifier _notifyGameEnd;

  public event Task.EventHandler onGameStart;
  public event Task.EventHandler onKill;
  public event Task.EventHandler onGameEnd;
  public event Task.EventHandler onBossEscape;
  public event Task.EventHandler onUpdate;
  public event Task.EventHandler onHeadshoot;
  public event Task.EventHandler onGemkill;
  public event Task.EventHandler onBombBoom;
  public event Task.EventHandler onUseSkill;
  public event Task.EventHandler onComboKill;
  public event Task.EventHandler onFire;

  public static TaskManager Instance {
    get {
      return GameRoot.Instance.taskManager;
    }
  }

  public static List<Task> CurrentStageTaskList {
    // Builds a new list on each access, holding the valid tasks that are not failure conditions,
    // in task order.
    get {
      List<Task> list = new List<Task>();
      TaskManager tm = TaskManager.Instance;
      for (int i = 0; i < tm._taskList.Count; i++) {
        if (tm._taskList[i].IsValid && !tm._taskList[i].FailedWhenComplete) {
          list.Add(tm._taskList[i]);
        }
      }
      return list;
    }
  }

  public void Clear() {
    // All event handlers are dropped as well, so anything subscribed must subscribe again after
    // the next init.
    _taskList.Clear();
    _stageId = 0;
    onGameStart = null;
    onKill = null;
    onGameEnd = null;
    onBossEscape = null;
    onUpdate = null;
    onHeadshoot = null;
    onGemkill = null;
    onBombBoom = null;
    onUseSkill = null;
    onComboKill = null;
    onFire = null;
    _gameStart = false;
    _gameOverChecked = false;
    _notifyGameEnd = null;
  }

  public void Init() {

  }

  public void OnRevival() {
    // Lets the end check run again after revival and passes the revival to every TaskPlayerDead
    // task.
    _gameOverChecked = false;
    _gameStart = true;
    for (int i = 0; i < _taskList.Count; i++) {
      if (_taskList[i] is TaskPlayerDead) {
        TaskPlayerDead t = (TaskPlayerDead)_taskList[i];
        if (t != null)
          t.OnRevival();
      }
    }
  }

  private void Update() {
    // Nothing is raised or checked until OnGameStart or OnRevival sets _gameStart.
    if (!_gameStart)
      return;
    if (onUpdate != null)
      onUpdate(null);
    CheckGameEnd(true);
  }

  public void OnGameStart(TaskEventData eventData) {
    // The flag is set before handlers run, so the end check starts on the next Update.
    _gameStart = true;
    if (onGameStart != null)
      onGameStart(eventData);
  }

  public void OnKill(TaskEventData eventData) {
    if (onKill != null)
      onKill(eventData);
  }

  public void OnComboKill(TaskEventData eventData) {
    if (onComboKill != null)
      onComboKill(eventData);
  }

  public void OnBossEscape(TaskEventData eventData) {
    if (onBossEscape != null)
      onBossEscape(eventData);
  }

  public void OnHeadShoot(TaskEventData eventData) {
    if (onHeadshoot != null)
      onHeadshoot(eventData);
  }

  public void OnGemSkill(TaskEventData eventData) {
    if (onGemkill != null)
      onGemkill(eventData);
  }

  public void OnBombBoom(TaskEventData eventData) {
    if (onBombBoom != null)
      onBombBoom(eventData);
  }

  public void OnUseSkill(TaskEventData eventData) {
    if (onUseSkill != null)
      onUseSkill(eventData);
  }

  public void OnFire(TaskEventData eventData) {
    if (onFire != null) {
      onFire(eventData);
    }
  }

  private void AddTask<T>(LevelResult data) where T : Task, new() {
    // Each task is initialized from its row and registered before it joins the list.
    Task task = new T();
    task.InitWithData(data);
    task.Register();
    _taskList.Add(task);
  }

  public void ResetTaskWithStageId(int stageId) {
    // Clearing first means no tasks or handlers from the previous stage remain.
    Clear();
    InitTaskWithStageId(stageId);
  }

  public void InitTaskWithStageId(int stageId) {
    _stageId = stageId;
    // Fetches the LevelResult rows whose level_id equals stageId. On null the problem is only
    // logged and the task list is left as it was; clearing happens only in ResetTaskWithStageId.
    List<LevelResult> taskData = DAO<LevelResult>.GetInfosWithCondition(
      "LevelResult", "level_id", stageId);
    if (taskData == null)
    {
      Debug.Log(string.Format("invalid stage id : {0}", stageId));
      return;
    }
    foreach (LevelResult data in taskData) {
      // The row type is matched against the TaskType values, and unrecognized types add no task.
      // TimeReaching and TimeUsed both create TaskTimeReached.
      switch (data.type) {
      case (int)Task.TaskType.KillAll:
        AddTask<TaskKillAll>(data);
        break;
      case (int)Task.TaskType.TimeLimit:
        AddTask<TaskTimeLimit>(data);
        break;
      case (int)Task.TaskType.Combo:
        AddTask<TaskCombo>(data);
        break;
      case (int)Task.TaskType.Headshot:
        AddTask<TaskHeadshot>(data);
        break;
      case (int)Task.TaskType.UseGrenade:
        AddTask<TaskUseGrenade>(data);
        break;
      case (int)Task.TaskType.UseMedkit:
        AddTask<TaskUseMedkit>(data);
        break;
      case (int)Task.TaskType.UseRPG:
        AddTask<TaskUseRPG>(data);
        break;
      case (int)Task.TaskType.UseFocus:
        AddTask<TaskUseFocus>(data);
        break;
      case (int)Task.TaskType.KillTarget:
        AddTask<TaskKillTarget>(data);
        break;
      case (int)Task.TaskType.BarrelExplosion:
        AddTask<TaskBarrelExplosion>(data);
        break;
      case (int)Task.TaskType.DestroyVehicle:
        AddTask<TaskDestroyVehicle>(data);
        break;
      case (int)Task.TaskType.BombBoom:
        AddTask<TaskBombboom>(data);
        break;
      case (int)Task.TaskType.PlayerDead:
        AddTask<TaskPlayerDead>(data);
        break;
      case (int)Task.TaskType.TimeReaching:
        AddTask<TaskTimeReached>(data);
        break;
      case (int)Task.TaskType.EscapeBoss:
        AddTask<TaskBossEscape>(data);
        break;
      case (int)Task.TaskType.HpLimit:
        AddTask<TaskHpLimit>(data);
        break;
      case (int)Task.TaskType.OnlyUseWeapon:
        AddTask<TaskOnlyUseWeapon>(data);
        break;
      case (int)Task.TaskType.TimeUsed:
        AddTask<TaskTimeReached>(data);
        break;
      case (int)Task.TaskType.SaveHostage:
        AddTask<TaskSaveHostage>(data);
        break;
      }
    }
  }

  private bool CheckGameEnd(bool callback) {
    // Returns true without scanning once a result is latched or checking is switched off globally.
    if (_gameOverChecked || !enableCheckLevelEnd)
      return true;
    for (int i = 0; i < _taskList.Count; i++) {
      Task task = _taskList[i];
      // Tasks are checked in list order, so when a success task and a failure task complete in the
      // same frame, whichever comes first decides. A success only counts while the local player is
      // alive; a failure has no such condition.
      if (task.SuccessWhenComplete && task.IsComplete && ActorManager.Instance.LocalPlayer.IsAlived) {
        _gameOverChecked = true;
        DoTaskWin(i);
        TaskWin();
        // A win is reported immediately, and the delay is reset so a later end starts from 0.
        _taskFailCallbackDelay = 0;
        return true;
      }
      else if (task.FailedWhenComplete && task.IsComplete) {
        _gameOverChecked = true;
        DoTaskLose(i);
        // TaskLose is scheduled by its method name after the delay, so renaming it breaks this
        // call. With a delay of 2, the loss is reported 2 seconds later unless NotifyGameEnd
        // clears _notifyGameEnd first.
        Invoke("TaskLose", _taskFailCallbackDelay);
        _taskFailCallbackDelay = 0;
        return true;
      }
    }

    return false;
  }

  private void TaskWin() {
    if (_notifyGameEnd != null)
      _notifyGameEnd();
    Log.D (Log.Color.red, "!!!!!!!!!!!!!!!!!TaskWin");
  }

  private void TaskLose() {
    if (_notifyGameEnd != null)
      _notifyGameEnd();
  }

  private void DoTaskWin(int i) {
    GameEventTaskWin win = new GameEventTaskWin();
    win.list.Add(_taskList[i]);
    Log.D (Log.Color.red, "!!!!!!!!!!!!!!!!!DoTaskWin!!!!!!!!"+win.list.ToString());
    // The closure captures the event object holding the winning task; TaskWin runs it.
    _notifyGameEnd = delegate {
      PVEGameEvents.NotifyGameEndWithResult(true, this, win);
	};
    Log.D (Log.Color.red, "!!!!!!!!!!!!!!!!!DoTaskWin");
  }

  private void DoTaskLose(int i) {
    GameEventTaskFail fail = new GameEventTaskFail();
    fail.list.Add(_taskList[i]);
    // The closure captures the failed task's event object; the delayed TaskLose runs it.
    _notifyGameEnd = delegate {
      PVEGameEvents.NotifyGameEndWithResult(false, this, fail);
    };
  }

  public static void NotifyGameEnd(TaskEventData eventData) {
    TaskManager tm = Instance;
    if(null != tm){
      // Stops per-frame updates and end checks, raises onGameEnd, and drops any pending win or
      // loss notification before handing off to PVEGameEvents.
      tm._gameStart = false;
      if(tm.onGameEnd != null)
        tm.onGameEnd(eventData);
      tm._notifyGameEnd = null;
    }

    PVEGameEvents.NotifyGameEnd(tm, null);
  }
}
