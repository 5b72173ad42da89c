/*
 * Fills in and shows the stage-clear panel of a challenge run. Show writes the level, score,
 * headshot and combo figures and the gold total into text fields, rebuilds the award icons under
 * rootList, then toggles the panel off and on. Update reveals the score, info and loots groups on
 * the first frame that the panel is active while info is still hidden.
 */
using Ixvovik;
using UnityEngine;

public class ChallengeStageResult : MonoBehaviour
{
	public UnityEngine.UI.Text level;

	public UnityEngine.UI.Text score;

	public UnityEngine.UI.Text headshot;

	public UnityEngine.UI.Text comboshot;

	public UnityEngine.UI.Text headshotScore;

	public UnityEngine.UI.Text comboshotScore;

	public Transform rootList;

	public GameObject scoreGameObject;

	public GameObject info;

	public GameObject loots;

	public UnityEngine.UI.Text _gold;

	public float showTime = 2f;

	private float _startShowTime;

	private bool _isActive;

	private float _showInfoDelayTime = 0.6f;

	private float _showInfoCounter;

	public void Show(int lv, int totalscore, int head_shoot, int combo_shoot, int headScore, int comboScore, PVELevelManager.SrvAward[] awards)
	{
		PVELevelManager.Instance.PlayGuoguan();
		// Old icons are removed first so that icons from an earlier Show do not pile up under
		// rootList.
		ClearAwards();
		_startShowTime = Time.realtimeSinceStartup;
		level.text = lv.ToString();
		score.text = totalscore.ToString();
		headshot.text = head_shoot.ToString();
		comboshot.text = combo_shoot.ToString();
		headshotScore.text = string.Format("(+{0} Point)", headScore.ToString());
		comboshotScore.text = string.Format("(+{0} Point)", comboScore.ToString());
		// The gold shown is the current challenge gold plus the awarded gold, e.g. 300 held and 50
		// awarded shows 350.
		_gold.text = (ChallengeManager.Instance.Gold + ChallengeManager.Instance.AwardGold).ToString();
		scoreGameObject.SetActive(value: false);
		info.SetActive(value: false);
		loots.SetActive(value: false);
		ShowAwards(awards);
		// Hide runs before Show: it clears the last stage data in ChallengeBattleDataManager, and
		// Show then re-activates the panel; the reverse order would leave it hidden.
		Hide();
		Show();
	}

	private void ClearAwards()
	{
		// Destroy takes effect at the end of the frame, so the children stay in place and the
		// count read once holds for the whole loop.
		int childCount = rootList.childCount;
		for (int i = 0; i < childCount; i++)
		{
			UnityEngine.Object.Destroy(rootList.GetChild(i).gameObject);
		}
	}

	private void ShowAwards(PVELevelManager.SrvAward[] awards)
	{
		if (awards == null)
		{
			return;
		}
		for (int i = 0; i < awards.Length; i++)
		{
			Props byId = DAO<Props>.GetById(awards[i].id);
			PropType propType = (PropType)byId.type;
			int num = awards[i].count;
			// Weapons always show a count of 1, whatever count the award carries.
			if (propType == PropType.Weapon)
			{
				num = 1;
			}
			GameObject gameObject = CreatePropIcon(byId, num);
			gameObject.transform.SetParent(rootList, worldPositionStays: false);
		}
	}

	private void Show()
	{
		_isActive = true;
		base.gameObject.SetActive(value: true);
	}

	private void Hide()
	{
		_isActive = false;
		base.gameObject.SetActive(value: false);
		ChallengeBattleDataManager.Instance.ClearLastStageData();
	}

	private void Update()
	{
		if (_isActive)
		{
			// Show deactivates info, so this check reveals the three groups only once per Show.
			if (!info.activeSelf)
			{
				scoreGameObject.SetActive(value: true);
				info.SetActive(value: true);
				loots.SetActive(value: true);
			}
		}
	}

	private GameObject CreatePropIcon(Props prop, int count)
	{
		GameObject gameObject = Object.Instantiate((Object)Resources.Load("Prefabs/UI/NewWidget/GetAward")) as GameObject;
		gameObject.GetComponent<AwardWidget_Touchable>().Init(prop.id, count);
		return gameObject;
	}
}
