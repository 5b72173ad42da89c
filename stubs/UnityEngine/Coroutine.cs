// Stand-in for Unity's engine: what a coroutine can yield, and the handle of a running one.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>The base of the engine's yield instructions.</summary>
	public class YieldInstruction
	{
	}

	/// <summary>A running coroutine: its stack of nested enumerators and what it waits for.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done, endOfFrame;
		internal Coroutine waitFor;
		internal AsyncOperation operation;
		internal float resumeAt;
		internal int stepped = -1;
	}

	/// <summary>Resumes the coroutine after the given seconds of scaled time.</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>Resumes the coroutine at the end of the frame.</summary>
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>A scene load in progress: done once the engine has loaded it.</summary>
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; private set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;

		internal void Done()
		{
			progress = 1f;
			isDone = true;
		}
	}
}
