// Stand-in for HOTween's entry points: start a tween on a target, kill it.
namespace Holoville.HOTween
{
	/// <summary>
	/// Starts tweens (they advance from the engine's frames) and kills them.
	/// </summary>
	public static class HOTween
	{
		/// <summary>Tweens the target's property along the parms' path; p_duration is seconds, or units a second when speed based.</summary>
		public static Tweener To(object p_target, float p_duration, TweenParms p_parms)
		{
			return new Tweener(p_target, p_duration, p_parms);
		}

		public static void Kill(Tweener p_tweener)
		{
			if (p_tweener != null)
			{
				p_tweener.killed = true;
			}
		}
	}
}
