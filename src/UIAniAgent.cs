using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the UI animation states of the Animator on its object, optionally calling back after a
/// given time.
/// </summary>
public class UIAniAgent : MonoBehaviour
{
	private Animator _animator;

	private Animator Ani
	{
		get
		{
			if (_animator == null)
			{
				_animator = GetComponent<Animator>() ?? GetComponentInChildren<Animator>();
			}
			return _animator;
		}
	}

	public void Play(string stateName)
	{
		if (Ani != null)
		{
			Ani.enabled = true;
			Ani.Play(stateName);
		}
	}

	/// <summary>
	/// Plays the state and calls onEnd once time seconds have passed.
	/// </summary>
	public void PlayWithTime(string stateName, float time, Action onEnd)
	{
		Play(stateName);
		if (onEnd != null)
		{
			StartCoroutine(CallAfter(time, onEnd));
		}
	}

	private IEnumerator CallAfter(float time, Action onEnd)
	{
		yield return new WaitForSeconds(time);
		onEnd();
	}
}
