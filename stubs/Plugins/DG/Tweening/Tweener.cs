// Stand-in for DOTween's Tweener: a value moved from its start to an end over a duration, then a completion callback.
using System;

namespace DG.Tweening
{
	/// <summary>
	/// A running tween: each frame it sets its value at the elapsed share of the duration (linear), and at the end calls OnComplete's callback once.
	/// </summary>
	public class Tweener
	{
		readonly Func<bool> alive;
		readonly Action<float> apply;
		readonly float duration;
		float elapsed;
		Action onComplete;

		internal Tweener(float duration, Func<bool> alive, Action<float> apply)
		{
			this.duration = duration;
			this.alive = alive;
			this.apply = apply;
			TweenRunner.Add(Step);
		}

		public Tweener OnComplete(Action action)
		{
			onComplete = action;
			return this;
		}

		bool Step(float dt)
		{
			// A tween whose target was destroyed ends without completing.
			if (!alive())
			{
				return false;
			}
			elapsed += dt;
			float t = duration > 0f ? Math.Min(elapsed / duration, 1f) : 1f;
			apply(t);
			if (t < 1f)
			{
				return true;
			}
			onComplete?.Invoke();
			return false;
		}
	}
}
