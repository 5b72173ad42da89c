/*
 * One player slot in the PvP room view, driven by PvpRoomPage. HidePlayer clears the slot and can
 * show the invite button, ShowPlayer reveals the info parts, and ChangeState toggles the ready
 * marker. Refresh fills the name, icon, power and weapon, and the invite button opens the friend
 * invite pop-up for the stored room id.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;

public class PvpPlayerInfoWidget : MonoBehaviour {

    public Text _readyGo;
	public GameObject _infoGo;
	public FriendInfoWidget _friendInfoWidget;
	public Image _playerBigIcon;
	public Text _fightNum;
	public Text _name;
	public Image _firstWeaponIcon;
	public Image _firstWeaponBg;
	public Text _firstWeaponFire;
	public Button _inviteBtn;

	private int _roomId;
	public void Init(int roomId)
	{
		_roomId = roomId;

	}


	public void HidePlayer(bool showInviteBtn = true)
	{
        _readyGo.gameObject.SetActive(false);
		_infoGo.gameObject.SetActive(false);
		_firstWeaponBg.gameObject.SetActive(false);
		_firstWeaponIcon.gameObject.SetActive(false);
		_playerBigIcon.gameObject.SetActive(false);
		if(showInviteBtn)
		{
			_inviteBtn.gameObject.SetActive(true);
		}
		else
		{
			_inviteBtn.gameObject.SetActive(false);
		}		
	}

	/// <summary>
	/// _readyGo is left as it is here; only ChangeState and HidePlayer set it.
	/// </summary>
	public void ShowPlayer()
	{
		_infoGo.gameObject.SetActive(true);
		_firstWeaponBg.gameObject.SetActive(true);
		_firstWeaponIcon.gameObject.SetActive(true);
		_playerBigIcon.gameObject.SetActive(true);
		_inviteBtn.gameObject.SetActive(false);
	}
		
	public void ChangeState(int state)
	{
        // Only state 0 hides the ready marker; any other value shows it.
        if (state == 0)
        {
            _readyGo.gameObject.SetActive(false);
        }
        else
        {
            _readyGo.gameObject.SetActive(true);
        }
    }

	public void Refresh(string name, string icon, int vip, int firstWeaponFire, int power, int weaponID,int star)
	{
		_name.text = name;
		_friendInfoWidget.Refresh(icon, vip);
        // A star of -1 means there is no weapon data, so the background keeps its current color.
        if (star != -1)
        {
            _firstWeaponBg.color = ResUtil.GetColorByPropColor(WeaponData.GetWeaponColorWithStarLv(star));
        }
        _fightNum.text = Localization.Instance.GetText("info001") + " " + power.ToString();
		_firstWeaponFire.text = Localization.Instance.GetText("info017") + " " + firstWeaponFire.ToString();
        // A weaponID of -1, or an id with no sprite, keeps the current weapon icon.
        if (weaponID != -1)
        {
            var iconSprite = StorageManager.Instance.GetPropIconByPropId(weaponID);
            if (iconSprite != null)
            {
                _firstWeaponIcon.overrideSprite = iconSprite;
            }
        }
	}

	public void OnClickInvite()
	{
		// Passes Invite mode and then the room id, in the order PvpInviteFriendPopPage.Init reads
		// them.
		PageManager.Instance.PopPage("PvpInviteFriendPopPage", PvpInviteFriendPopPage.PvpInviteFriendPopPageMode.Invite, _roomId);
	}
}
