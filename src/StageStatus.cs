/// <summary>
/// The status column of a player_stage_level row: the stage is open (0), or it has been won (1,
/// which StageResult reads as a win).
/// </summary>
public enum StageStatus
{
	UNLOCK = 0,
	PASS = 1,
}
