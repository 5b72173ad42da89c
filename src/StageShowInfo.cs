/// <summary>
/// The show played when a boss enters a new phase: how long it holds the boss still.
/// </summary>
[System.Serializable]
public class StageShowInfo
{
	public float stageShowDuration = 2f;
}
