using Ixvovik;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One squad member's panel in the battle overlay: portrait, weapon type, HP, skill cooldown, the
/// kills it made and whether it has fallen.
/// </summary>
public class TeamUnit : MonoBehaviour
{
	public Image icon;
	public Image weaponSign;
	public ProgressBar hpBar;
	public Image skillCD;
	public GameObject deadMark;
	public Text killText;

	private int _kills;
	private float _cd;
	private float _cdEnd;

	public void Init(int lansId, WeaponType type)
	{
		icon.overrideSprite = ResUtil.GetLansSmallById(lansId);
		weaponSign.overrideSprite = ResUtil.GetWeaponTypeSign((int)type);
		hpBar.SetInitProgress(1);
		skillCD.fillAmount = 0;
		deadMark.SetActive(false);
		_kills = 0;
		killText.text = "0";
	}

	/// <summary>
	/// The member used its skill: the cooldown mask starts full and empties over cd seconds.
	/// </summary>
	public void CaskSkill(float cd)
	{
		_cd = cd;
		_cdEnd = Time.time + cd;
		skillCD.fillAmount = cd > 0 ? 1 : 0;
	}

	void Update()
	{
		if (_cdEnd <= 0)
		{
			return;
		}
		float left = _cdEnd - Time.time;
		if (left <= 0)
		{
			_cdEnd = 0;
			skillCD.fillAmount = 0;
		}
		else
		{
			skillCD.fillAmount = left / _cd;
		}
	}

	public void SetHpPercent(float percent)
	{
		hpBar.SetProgress(percent);
	}

	/// <summary>
	/// The member was killed.
	/// </summary>
	public void OnKill()
	{
		hpBar.SetProgress(0);
		deadMark.SetActive(true);
	}

	/// <summary>
	/// The member killed an enemy (tag is the victim's tag).
	/// </summary>
	public void Kill(string tag)
	{
		_kills++;
		killText.text = _kills.ToString();
	}
}
