// Stand-in for Behavior Designer's Task: the base of every node a BehaviorTree runs.
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
	/// <summary>
	/// A node of a tree. The tree calls OnAwake once when it first starts, OnStart when the task begins, OnUpdate each frame
	/// until it stops answering Running, OnEnd when it stops, OnPause when the tree pauses or resumes.
	/// </summary>
	public abstract class Task
	{
		internal BehaviorTree owner;

		/// <summary>The transform of the object that carries the tree.</summary>
		public Transform transform
		{
			get { return owner.transform; }
		}

		public virtual void OnAwake()
		{
		}

		public virtual void OnStart()
		{
		}

		public virtual TaskStatus OnUpdate()
		{
			return TaskStatus.Success;
		}

		public virtual void OnEnd()
		{
		}

		public virtual void OnPause(bool paused)
		{
		}

		public virtual void OnReset()
		{
		}
	}
}
