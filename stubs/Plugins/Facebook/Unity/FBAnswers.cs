// Stand-in for the Facebook SDK's game object that hands the SDK's answers back to the game: an answer comes on a later
// frame than the call that asked for it, from a kept object's Update.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	/// <summary>
	/// Runs each queued answer once, in a frame after the one it was queued in.
	/// </summary>
	internal class FBAnswers : MonoBehaviour
	{
		static FBAnswers instance;
		readonly List<Action> answers = new List<Action>();

		internal static void Add(Action answer)
		{
			if (instance == null)
			{
				GameObject go = new GameObject("[Facebook]");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<FBAnswers>();
			}
			instance.answers.Add(answer);
		}

		void Update()
		{
			// Answers queued while these run (a retry from a callback) wait for the next frame.
			Action[] due = answers.ToArray();
			answers.Clear();
			foreach (Action answer in due)
			{
				answer();
			}
		}
	}
}
