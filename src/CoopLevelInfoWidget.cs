using UnityEngine;

/// <summary>
/// The co-op room's stage panel: the stage's name, difficulty, description, stamina cost and
/// number of levels.
/// </summary>
public class CoopLevelInfoWidget : MonoBehaviour
{
	public Label stageName;
	public Label difficulty;
	public Label desc;
	public Label ep;
	public Label levelCount;

	public void Init(int stageId)
	{
		CoopStageInfo info = CoopManager.Instance.GetStageInfo(stageId);
		if (info == null)
		{
			return;
		}
		stageName.Key = info.ConfigData.name;
		// The difficulty key comes from the mode number, as on the result page: mode 2 gives "mode002".
		difficulty.Key = "mode00" + info.ConfigData.mode;
		desc.Key = info.ConfigData.desc;
		ep.Text = info.ConfigData.ep.ToString();
		levelCount.Text = info.StageLevels != null ? info.StageLevels.Length.ToString() : "0";
	}
}
