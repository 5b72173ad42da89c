// Stand-in for Unity's UI: UnityEngine.Events — the UnityAction delegates and UnityEvent, which keeps
// the listeners added from code and invokes them in the order they were added, after the calls a prefab wires.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	/// <summary>
	/// The listener list shared by UnityEvent and UnityEvent&lt;T0&gt;.
	/// </summary>
	public abstract class UnityEventBase
	{
		protected readonly List<Delegate> listeners = new List<Delegate>();
		// Copied with the prefab, each call's target mapped to its copy.
		[SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

		/// <summary>A call the prefab wires: the public method of that name on the target.</summary>
		internal void AddPersistentCall(Object target, string methodName)
		{
			m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
		}

		/// <summary>The prefab's calls: a method taking the event's argument gets it, one taking none is called bare.</summary>
		protected void InvokePersistent(object[] args)
		{
			foreach (var call in m_PersistentCalls.ToArray())
			{
				var method = call.target.GetType().GetMethods().First(m => m.Name == call.methodName && m.GetParameters().Length <= args.Length);
				method.Invoke(call.target, method.GetParameters().Length == 0 ? null : args);
			}
		}

		public void RemoveAllListeners()
		{
			listeners.Clear();
		}

		// A listener added or removed while the event runs takes effect from the next Invoke.
		protected Delegate[] Snapshot()
		{
			return listeners.ToArray();
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call)
		{
			listeners.Add(call);
		}

		public void RemoveListener(UnityAction call)
		{
			listeners.Remove(call);
		}

		public void Invoke()
		{
			InvokePersistent(new object[0]);
			foreach (UnityAction call in Snapshot())
			{
				call();
			}
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call)
		{
			listeners.Add(call);
		}

		public void RemoveListener(UnityAction<T0> call)
		{
			listeners.Remove(call);
		}

		public void Invoke(T0 arg0)
		{
			InvokePersistent(new object[] { arg0 });
			foreach (UnityAction<T0> call in Snapshot())
			{
				call(arg0);
			}
		}
	}

	[Serializable]
	internal class PersistentCall
	{
		public Object target;
		public string methodName;
	}
}
