using System;
using System.Collections.Generic;

namespace Ixvovik
{
	/// <summary>
	/// Runs tasks one after another: each starts when the one before it has finished, and the
	/// finish callback runs once the last is done. RemoveAllTask drops the rest and the callback.
	/// </summary>
	public class TaskQueneManager
	{
		private List<TaskBase> _tasks = new List<TaskBase>();
		private Action _finishCallback;
		private bool _running = false;

		public static TaskQueneManager Create(Action finishCallback)
		{
			TaskQueneManager manager = new TaskQueneManager();
			manager._finishCallback = finishCallback;
			return manager;
		}

		public void AddTask(TaskBase task)
		{
			task.SetFinishCallback(OnTaskFinish);
			_tasks.Add(task);
		}

		public void ExecuteAll()
		{
			if (_running)
			{
				return;
			}
			ExecuteNext();
		}

		public void RemoveAllTask()
		{
			_tasks.Clear();
			_finishCallback = null;
			_running = false;
		}

		private void ExecuteNext()
		{
			if (_tasks.Count == 0)
			{
				_running = false;
				Action callback = _finishCallback;
				_finishCallback = null;
				if (callback != null)
				{
					callback();
				}
				return;
			}
			_running = true;
			_tasks[0].Execute();
		}

		/// <summary>
		/// A task of a queue that was emptied meanwhile is ignored.
		/// </summary>
		private void OnTaskFinish(TaskBase task)
		{
			if (_tasks.Count == 0 || _tasks[0] != task)
			{
				return;
			}
			_tasks.RemoveAt(0);
			ExecuteNext();
		}
	}
}
