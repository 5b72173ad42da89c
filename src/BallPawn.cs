/// <summary>
/// The ball a boss holds before throwing it: shooting it down bursts it and tells the skill that
/// made it (_onDie), which staggers the boss.
/// </summary>
public class BallPawn : ExPawn
{
	public delegate void DieEvent();

	public DieEvent _onDie;

	public override void OnDead()
	{
		AlivedPawns.Remove(this);
		BallController ball = GetComponent<BallController>();
		if (ball != null)
		{
			ball.KillSelf();
		}
		if (_onDie != null)
		{
			_onDie();
		}
	}
}
