/*
 * Shows one team member's equipped weapon, looked up in StorageManager from the stored who and
 * posType. Init and OnChangeId both store the pair and redraw at once, so calling either again
 * with new values redraws the widget.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;

/// <summary>
/// One equipped weapon of a team member: icon, colour frame, name, power and level. who is 0 for
/// the player; otherwise it is the mercenary's id, whose primary weapon shows.
/// </summary>
public class WeaponWidget : MonoBehaviour
{
	public Image weaponIcon;
	public Image weaponFrame;
	public Label weaponName;
	public Label weaponFireLabel;
	public Label weaponLv;

	private int _who;
	private WeaponPosType _posType;

	public void Init(int who, WeaponPosType posType)
	{
		OnChangeId(who, posType);
	}

	public void OnChangeId(int who, WeaponPosType posType)
	{
		_who = who;
		_posType = posType;
		Refresh();
	}

	private void Refresh()
	{
		WeaponData weapon = null;
		// For the player, the secondary slot reads the skill-weapon dictionary by the role's
		// secondary id, and any other posType reads the role's primary weapon. A mercenary shows
		// its primary weapon whatever posType is.
		if (_who == 0 && _posType == WeaponPosType.Secondary)
		{
			WeaponSkillData sub;
			StorageManager.Instance.weaponSkillDict.TryGetValue(UserRoleManager.Instance.userRoleInfo.srvData.secondary, out sub);
			weapon = sub;
		}
		else if (_who == 0)
		{
			StorageManager.Instance.weaponDict.TryGetValue(UserRoleManager.Instance.userRoleInfo.srvData.primary, out weapon);
		}
		else
		{
			LansquenetRoleInfo lans;
			if (StorageManager.Instance.lansquenetDict.TryGetValue(_who, out lans))
			{
				StorageManager.Instance.weaponDict.TryGetValue(lans.srvData.primary, out weapon);
			}
		}
		// When no weapon is found, the icon, frame and name keep what they showed before, and
		// power and level read 0.
		if (weapon == null)
		{
			weaponFireLabel.Text = "0";
			weaponLv.Text = "0";
			return;
		}
		weaponIcon.overrideSprite = ResUtil.GetWeaponSmallIconById(weapon.weaponInfo.id);
		weaponFrame.color = ResUtil.GetWeaponColorByPropColor(weapon.appraise);
		weaponName.Key = weapon.weaponInfo.name;
		weaponFireLabel.Text = string.Empty + weapon.power.Value;
		weaponLv.Text = "LV." + weapon.props.lv;
	}
}
