/// <summary>
/// A boss that throws balls (ThrowBomb, ThrowSuperBomb); losing the ball it holds staggers it.
/// </summary>
public class BossAgent_Ball : BossAgent
{
	/// <summary>
	/// Plays the hurt animation and breaks the boss, as an emptied strike gauge would.
	/// </summary>
	public void EnterHurtState()
	{
		if (!_acOwner.IsAlived)
		{
			return;
		}
		AniAgent.CrossFade("Base.Hurt.Default", 0.1f);
		EnterBreaking();
	}
}
