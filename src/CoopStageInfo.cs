using Ixvovik;

/// <summary>
/// A co-op stage with its levels in playing order.
/// </summary>
public class CoopStageInfo
{
	public int StageID;
	public GveStage ConfigData;
	public GveStageLevel[] StageLevels;
}
