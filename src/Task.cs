using Ixvovik;

/// <summary>
/// One objective of a campaign level, built from a LevelResult row: ctype 1 wins the level when
/// complete, ctype 2 loses it, other rows are the stars counted at the end.
/// </summary>
public class Task
{
	public delegate void EventHandler(TaskEventData eventData);

	/// <summary>
	/// LevelResult.type.
	/// </summary>
	public enum TaskType
	{
		KillAll = 1,
		TimeLimit,
		Combo,
		Headshot,
		UseGrenade,
		UseMedkit,
		UseRPG,
		UseFocus,
		KillTarget,
		BarrelExplosion,
		DestroyVehicle,
		BombBoom,
		PlayerDead,
		TimeReaching,
		EscapeBoss,
		HpLimit,
		OnlyUseWeapon,
		TimeUsed,
		SaveHostage,
	}

	protected LevelResult data;

	public void InitWithData(LevelResult result)
	{
		data = result;
	}

	/// <summary>
	/// Subscribes the objective to the TaskManager events it counts.
	/// </summary>
	public virtual void Register()
	{
	}

	public virtual bool IsComplete
	{
		get { return false; }
	}

	public virtual bool FailedWhenComplete
	{
		get { return data != null && data.ctype == 2; }
	}

	public virtual bool SuccessWhenComplete
	{
		get { return data != null && data.ctype == 1; }
	}

	public bool IsValid
	{
		get { return data != null; }
	}

	public int ID
	{
		get { return data.id; }
	}

	public int Param1
	{
		get { return data.param1; }
	}

	public int Param2
	{
		get { return data.param2; }
	}

	public int Score
	{
		get { return data.score; }
	}

	/// <summary>
	/// The localized text of the row, its {0} and {1} filled with param1 and param2.
	/// </summary>
	public string Description
	{
		get { return Localization.Instance.GetText(data.desc, data.param1, data.param2); }
	}
}
