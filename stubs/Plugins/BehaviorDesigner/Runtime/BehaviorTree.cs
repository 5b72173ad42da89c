// Stand-in for Behavior Designer's BehaviorTree component. The trees' graphs were prefab data and are not here:
// this tree runs the tasks that its prefab lists (taskList) and that code adds to it, in order, as a sequence, each frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
	/// <summary>
	/// A sequence of tasks on an object. Enabled, it runs from its first task: a task that succeeds hands over to the next in the
	/// same frame, one that answers Running holds the tree until a later frame, and when the sequence ends (all succeeded or one
	/// failed) it starts over the next frame. Disabling stops it, or pauses it where it is.
	/// </summary>
	public class BehaviorTree : MonoBehaviour
	{
		/// <summary>Which of an object's trees this is (an agent switches between groups).</summary>
		public int Group;

		/// <summary>The tree as its prefab gives it, in the plainest form of a graph: one task an entry, the name of the task's
		/// class, then ",field=value" for each field the graph sets (an array's elements joined by '|'). The tasks are made
		/// when the tree first starts, ahead of any that code added.</summary>
		public string[] taskList;

		/// <summary>The sequence's conditional abort of type Self: while a task runs, the conditional tasks before it are
		/// checked again each frame, and one that fails ends the running task and the sequence.</summary>
		public bool abortSelf;

		readonly List<Task> tasks = new List<Task>();
		readonly Dictionary<string, SharedVariable> variables = new Dictionary<string, SharedVariable>();
		bool awoken;
		bool running;
		bool paused;
		bool taskStarted;
		int index;
		// Bumped whenever the tree is stopped, paused or restarted, so a tick notices a task that did so.
		int version;

		internal bool IsRunning
		{
			get { return running; }
		}

		/// <summary>Appends a task to the sequence.</summary>
		public void AddTask(Task task)
		{
			task.owner = this;
			tasks.Add(task);
			if (awoken)
			{
				task.OnAwake();
			}
		}

		/// <summary>A task of taskList: its class (a task class of any loaded assembly) with the fields the entry sets.</summary>
		Task MakeTask(string entry)
		{
			string[] parts = entry.Split(',');
			Type type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
				.First(t => t.Name == parts[0] && typeof(Task).IsAssignableFrom(t) && !t.IsAbstract);
			Task task = (Task)Activator.CreateInstance(type);
			task.owner = this;
			foreach (string part in parts.Skip(1))
			{
				int eq = part.IndexOf('=');
				FieldInfo field = type.GetField(part.Substring(0, eq), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				string text = part.Substring(eq + 1);
				field.SetValue(task, field.FieldType.IsArray
					? ToArray(field.FieldType.GetElementType(), text.Split('|'))
					: Parse(field.FieldType, text));
			}
			return task;
		}

		static Array ToArray(Type type, string[] texts)
		{
			Array array = Array.CreateInstance(type, texts.Length);
			for (int i = 0; i < texts.Length; i++)
			{
				array.SetValue(Parse(type, texts[i]), i);
			}
			return array;
		}

		static object Parse(Type type, string text)
		{
			return type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
		}

		public SharedVariable GetVariable(string name)
		{
			SharedVariable variable;
			variables.TryGetValue(name, out variable);
			return variable;
		}

		/// <summary>Sets a variable; one that the tree lacks is made with the value's type.</summary>
		public void SetVariableValue(string name, object value)
		{
			SharedVariable variable = GetVariable(name);
			if (variable == null)
			{
				variable = value switch
				{
					bool => new SharedBool(),
					float => new SharedFloat(),
					int => new SharedInt(),
					_ => new SharedGameObject()
				};
				variables[name] = variable;
			}
			variable.SetValue(value);
		}

		/// <summary>Starts the tree from its first task, or resumes it where it was paused.</summary>
		public void EnableBehavior()
		{
			if (running && !paused)
			{
				return;
			}
			version++;
			if (paused)
			{
				paused = false;
				if (taskStarted)
				{
					tasks[index].OnPause(false);
				}
			}
			else
			{
				if (!awoken)
				{
					tasks.InsertRange(0, (taskList ?? new string[0]).Select(MakeTask));
					awoken = true;
					foreach (Task task in tasks.ToArray())
					{
						task.OnAwake();
					}
				}
				running = true;
				index = 0;
			}
			BehaviorManager.instance.Add(this);
		}

		public void DisableBehavior()
		{
			DisableBehavior(false);
		}

		/// <summary>Pauses the tree with its running task kept, or stops it, ending that task.</summary>
		public void DisableBehavior(bool pause)
		{
			if (!running)
			{
				return;
			}
			version++;
			if (pause)
			{
				if (!paused && taskStarted)
				{
					tasks[index].OnPause(true);
				}
				paused = true;
				return;
			}
			EndTask();
			running = false;
			paused = false;
		}

		internal void Restart()
		{
			version++;
			EndTask();
			index = 0;
		}

		void EndTask()
		{
			if (taskStarted)
			{
				taskStarted = false;
				tasks[index].OnEnd();
			}
		}

		/// <summary>One frame of the sequence: at most one pass over the tasks.</summary>
		internal void Tick()
		{
			int v = version;
			if (abortSelf && !paused && taskStarted && tasks.Take(index).Any(t => t is Conditional && t.OnUpdate() == TaskStatus.Failure))
			{
				EndTask();
				index = 0;
				return;
			}
			for (int n = 0; n < tasks.Count && running && !paused; n++)
			{
				Task task = tasks[index];
				if (!taskStarted)
				{
					taskStarted = true;
					task.OnStart();
					if (v != version)
					{
						return;
					}
				}
				TaskStatus status = task.OnUpdate();
				if (v != version || status == TaskStatus.Running)
				{
					return;
				}
				taskStarted = false;
				task.OnEnd();
				if (v != version)
				{
					return;
				}
				index = status == TaskStatus.Success ? index + 1 : tasks.Count;
				if (index >= tasks.Count)
				{
					index = 0;
					return;
				}
			}
		}

		void OnEnable()
		{
			EnableBehavior();
		}

		void OnDisable()
		{
			// A tree paused before it was disabled stays paused, to resume when enabled again.
			if (!paused)
			{
				DisableBehavior();
			}
		}

		void OnDestroy()
		{
			DisableBehavior();
		}
	}
}
