// Stand-in for Behavior Designer's BehaviorManager: the object that ticks every running tree once a frame.
using System.Collections.Generic;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
	/// <summary>
	/// Runs the enabled BehaviorTrees each frame; made on first use (a tree starting, or the game asking for it) and kept.
	/// </summary>
	public class BehaviorManager : MonoBehaviour
	{
		static BehaviorManager current;
		readonly List<BehaviorTree> trees = new List<BehaviorTree>();

		public static BehaviorManager instance
		{
			get
			{
				if (current == null)
				{
					GameObject go = new GameObject("Behavior Manager");
					// Kept across scene loads: trees on kept objects go on running, trees of an unloaded scene drop out.
					DontDestroyOnLoad(go);
					current = go.AddComponent<BehaviorManager>();
				}
				return current;
			}
		}

		internal void Add(BehaviorTree tree)
		{
			if (!trees.Contains(tree))
			{
				trees.Add(tree);
			}
		}

		/// <summary>Ends the tree's running task and starts its sequence again from the first task.</summary>
		public void RestartBehavior(BehaviorTree behavior)
		{
			behavior.Restart();
		}

		public void DisableBehavior(BehaviorTree behavior)
		{
			behavior.DisableBehavior();
		}

		void Update()
		{
			foreach (BehaviorTree tree in trees.ToArray())
			{
				if (tree == null || !tree.IsRunning)
				{
					trees.Remove(tree);
				}
				else
				{
					tree.Tick();
				}
			}
		}
	}
}
