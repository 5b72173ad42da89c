using UnityEngine;

namespace Ixvovik
{
    /// <summary>
    /// Base for queued tasks: a task reports finish through the callback set here, so a queue can
    /// move on once IsFinish returns true.
    /// </summary>
    public class TaskBase
  {
    protected TaskType _type;//任务类型
    protected TaskState _state;//任务状态
    
    protected System.Action<TaskBase> _finishCallback;   //任务完成回调

    public TaskBase()
    {
    }
    
    /// <summary>
    /// 是否已经结束
    /// </summary>
    /// <returns></returns>
    public virtual bool IsFinish()
    {
      // Only Task_Finish counts as finished; Init and Running both report false.
      return _state == TaskState.Task_Finish ? true : false;
    }
    
    /// <summary>
    /// 任务执行
    /// </summary>
    public virtual void Execute() { }

    /// <summary>
    /// 任务完成后回调
    /// </summary>
    public virtual void DoFinish()
    {
      if (_finishCallback != null)
      {
        // The task passes itself so one shared callback can tell which task ended.
        _finishCallback(this);
      }
    }

    /// <summary>
    /// 设置任务完成的回调
    /// 为了优先级的执行，需要放在任务的最前面，所以不使用构造函数回调
    /// </summary>
    /// <param name="finishCallBack"></param>
    public void SetFinishCallback(System.Action<TaskBase> finishCallBack)
    {
      _finishCallback = finishCallBack;
    }
    
    /// <summary>
    /// 设置任务类型
    /// </summary>
    /// <param name="type"></param>
    protected void SetType(TaskType type)
    {
      _type = type;
    }

    /// <summary>
    /// 设置任务状态
    /// </summary>
    /// <param name="state"></param>
    protected void SetState(TaskState state)
    {
      _state = state;
    }
  }
}
