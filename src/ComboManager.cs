using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the kill streak ("x3") from the second kill in a row and the headshot streak on
/// headshots; both hide showTime seconds after the last kill or on ClearComboInfo.
/// </summary>
public class ComboManager : MonoBehaviour
{
	public GameObject comboRoot;
	public Text comboText;
	public GameObject headshotRoot;
	public Text headshotText;
	public float showTime = 2f;

	private float _hideTime;

	public void ShowComboInfo(int comboLevel, int score, bool headshoot, Vector3 hitPoint, BattleDataManager data)
	{
		if (comboLevel >= 2)
		{
			comboText.text = "x" + comboLevel;
			comboRoot.SetActive(true);
			_hideTime = Time.time + showTime;
		}
		if (headshoot && data.CurrentHeadshotCombo > 0)
		{
			headshotText.text = "x" + data.CurrentHeadshotCombo;
			headshotRoot.SetActive(true);
			_hideTime = Time.time + showTime;
		}
	}

	void Update()
	{
		if (_hideTime > 0 && Time.time >= _hideTime)
		{
			ClearComboInfo();
		}
	}

	public void ClearComboInfo()
	{
		_hideTime = 0;
		comboRoot.SetActive(false);
		headshotRoot.SetActive(false);
	}
}
