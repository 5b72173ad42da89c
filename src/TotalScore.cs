using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The challenge run's total score in the battle overlay (shown in challenge games only), kept up
/// to date from Data_Challenge_TotalScore_Changed.
/// </summary>
public class TotalScore : MonoBehaviour
{
	public Text scoreText;

	void OnEnable()
	{
		EventDispatcher.RegEvent(DataEventDef.Data_Challenge_TotalScore_Changed, OnTotalScoreChanged);
		if (ChallengeBattleDataManager.Instance != null)
		{
			scoreText.text = ChallengeBattleDataManager.Instance.TotalScore.ToString();
		}
	}

	void OnDisable()
	{
		EventDispatcher.UnRegEvent(DataEventDef.Data_Challenge_TotalScore_Changed, OnTotalScoreChanged);
	}

	private object[] OnTotalScoreChanged(bool hasCallback, params object[] options)
	{
		scoreText.text = options[0].ToString();
		return null;
	}
}
