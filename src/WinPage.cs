using System;
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Result page of a won single-player stage: score, the exp bar filling from the old to the new
/// level, the awards, and the way out (a level-up popup first when the player levelled).
/// </summary>
public class WinPage : MonoBehaviour
{
	public Text _scoreText;
	public Text _levelText;
	public ProgressBar expBar;
	public GameObject loots;
	public Button btnDailyTaskReward;

	private LevelUpData _levelUpData;

	public void Show(LevelUpData levelUpData, PVELevelManager.SrvAward[] awards, int score)
	{
		_levelUpData = levelUpData;
		gameObject.SetActive(true);
		transform.SetAsLastSibling();
		_scoreText.text = score.ToString();
		_levelText.text = GetLevelText(levelUpData.oldLevel);

		// The bar starts at the old share and runs to the new one; passing a full bar is a level up.
		expBar.IsNeedAnimation = true;
		expBar.SetInitProgress(levelUpData.oldExpPercent);
		expBar.Full = () => _levelText.text = GetLevelText(_levelUpData.oldLevel + 1);
		expBar.SetProgress(levelUpData.newExpPercent);

		for (int i = 0; awards != null && i < awards.Length; i++)
		{
			GameObject item = Instantiate(Resources.Load("Prefabs/UI/NewWidget/GetAward")) as GameObject;
			item.GetComponent<AwardWidget_Touchable>().Init(awards[i].id, awards[i].count);
			item.transform.SetParent(loots.transform, false);
		}
		btnDailyTaskReward.gameObject.SetActive(SystemTaskManager.Instance.CheckHasCompleteDailyTask(TaskSeriesType.campaign));
	}

	public void OnClickOK()
	{
		Leave(PVEUIManager.Instance.GoSelectLevelPage);
	}

	public void OnClickAgain()
	{
		Leave(PVEUIManager.Instance.GoPreparePage);
	}

	public void OnClickTaskReward()
	{
		Leave(PVEUIManager.Instance.GoMissionPage);
	}

	private void Leave(Action go)
	{
		if (_levelUpData != null && _levelUpData.isLevelUp)
		{
			HudManager.Instance.PopUserLevelUpView(_levelUpData.oldLevel, _levelUpData.oldLevel + 1, go, false);
		}
		else
		{
			go();
		}
	}

	private static string GetLevelText(int level)
	{
		return string.Format("LV . {0}", level);
	}
}
