/*
 * Runs one HTTP request through HttpManager as a task and reports its outcome. Create builds the
 * task and initialises it in the Init state. Execute marks it Running and sends through
 * SendPopError, or through SendInBackground when IsBackground is set. Each reply, whether success,
 * failure or system failure, marks the task Finished and calls its matching optional callback and
 * then DoFinish. The finish callback therefore always runs after the result callback.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace Ixvovik
{
    public class TaskHttp : TaskBase
  {
    private string _url;
    private string _method;
    private Dictionary<string, string> _requestParameters;
    private Action<JsonData> _succ;
    private Action<int> _fail;
    private Action<int> _sysFail;
    public bool IsBackground { get; set; }//标志是否后台通信

    public TaskHttp()
    {
      
    }

    /// <summary>
    /// 生成一个任务
    /// </summary>
    /// <param name="url"></param>
    /// <param name="method"></param>
    /// <param name="requestParameters"></param>
    /// <param name="succ"></param>
    /// <param name="fail"></param>
    /// <returns></returns>
    public static TaskHttp Create(string url, string method, Dictionary<string, string> requestParameters, System.Action<JsonData> succ, System.Action<int> fail = null, System.Action<int> sysFail = null)
    {
      TaskHttp task = new TaskHttp();
      task.Init(url, method, requestParameters, succ, fail, sysFail);
      return task;
    }

    public void Init(string url, string method, Dictionary<string, string> requestParameters, System.Action<JsonData> succ, System.Action<int> fail, System.Action<int> sysFail)
    {
      SetType(TaskType.Task_Http);
      SetState(TaskState.Task_Init);
      _url = url;
      _method = method;
      _requestParameters = requestParameters;
      _succ = succ;
      _fail = fail;
      _sysFail = sysFail;
      // Init resets IsBackground, so it must be set after Create or Init and before Execute.
      IsBackground = false;
    }
    
    
    public override void Execute()
    {
      SetState(TaskState.Task_Running);
      if (IsBackground == false)
      {
        HttpManager.Instance.SendPopError(_url, _method, _requestParameters, (JsonData data) => { OnSendSuccess(data); },
        (int ec) => { OnSendFail(ec); }, (int errorCode) => { OnSendSysFail(errorCode); });     
      }
      else
      {
        HttpManager.Instance.SendInBackground(_url, _method, _requestParameters, (JsonData data) => { OnSendSuccess(data); },
        (int ec) => { OnSendFail(ec); }, (int errorCode) => { OnSendSysFail(errorCode); });
      }

    }

    private void OnSendSuccess(LitJson.JsonData data)
    {
      // The state is set before the callback, so IsFinish already returns true inside _succ.
      SetState(TaskState.Task_Finish);
      if (_succ != null)
      {
        _succ(data);
      }
      DoFinish();
    }
    
    private void OnSendFail(int errCode)
    {
      SetState(TaskState.Task_Finish);
      if (_fail != null)
      {
        _fail(errCode);
      }
      DoFinish();
    }
    
    private void OnSendSysFail(int errCode)
    {
      SetState(TaskState.Task_Finish);
      if (_sysFail != null)
      {
        _sysFail(errCode);
      }
      DoFinish();
    }
  }
}
