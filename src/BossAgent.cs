using Ixvovik;

/// <summary>
/// A boss bot with a strike (break) gauge: emptying the gauge raises the Breaking boss event that
/// its behaviour tree waits for, and leaving the break refills the gauge.
/// </summary>
public class BossAgent : BotAgent
{
	private bool _isBreaking;

	/// <summary>
	/// The last boss event raised; the tree's checks consume it by setting it back to None.
	/// </summary>
	public HAIEventFlag_Boss BossEvent { get; set; }

	public bool CheckBossEventIsTrigger(HAIEventFlag_Boss flag)
	{
		return flag != HAIEventFlag_Boss.None && BossEvent == flag;
	}

	protected override void OnBorn()
	{
		BossEvent = HAIEventFlag_Boss.None;
		_isBreaking = false;
		base.OnBorn();
	}

	public override void EnterBreaking()
	{
		if (_isBreaking || !_acOwner.IsAlived)
		{
			return;
		}
		_isBreaking = true;
		BossEvent = HAIEventFlag_Boss.Breaking;
	}

	public override void ExitBreaking()
	{
		_isBreaking = false;
		_acOwner.StrickChange(_acOwner._strickPoint.Max);
	}
}
