// Stand-in for the update loop of the tween plugins (DOTween, HOTween): a kept object whose Update advances every live tween.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	/// <summary>
	/// Steps every registered tween once a frame by the frame's scaled time; a step that answers false is dropped.
	/// </summary>
	internal class TweenRunner : MonoBehaviour
	{
		static TweenRunner instance;
		readonly List<Func<float, bool>> steps = new List<Func<float, bool>>();

		internal static void Add(Func<float, bool> step)
		{
			if (instance == null)
			{
				GameObject go = new GameObject("[Tweens]");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<TweenRunner>();
			}
			instance.steps.Add(step);
		}

		void Update()
		{
			float dt = Time.deltaTime;
			// Steps added during this frame (a completion that starts a new tween) run from the next frame.
			foreach (Func<float, bool> step in steps.ToArray())
			{
				if (!step(dt))
				{
					steps.Remove(step);
				}
			}
		}
	}
}
