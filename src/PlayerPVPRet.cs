/*
 * Fills one row of a PvP result board with texts, weapon icon, player icon, a bar colored by star
 * level and an add-friend marker; OnClickAddFriend reuses the net id and name stored by Init.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerPVPRet : MonoBehaviour {
    public Text _name;
    public Text _kill;
    public Text _death;
    public Text _points;
    public Image _weaponIcon;
    public Image _bar;

	public Image _friendImg;

    public PlayerIconWidget _playerIcon;

    int _netid;
    string _nname;
    public void Init(int charID, string nname, int killcount, int deathcount, int points, int weaponid, string icon,int stars, int netid)
    {
        _netid = netid;
        _nname = nname;
        _name.text = nname;
        _kill.text = killcount.ToString();
        _death.text = deathcount.ToString();
        _points.text = points.ToString();

        int pid = PvpManager.GetPlayerDataByNID(_netid).pid;
        // Other players use the icon argument and the local row uses the role's own icon; a row
        // with the local pid but another net id keeps its current icon.
        if (pid != UserRoleManager.Instance.userRoleInfo.srvData.id)
        {
           _playerIcon.Refresh(icon, -1);
        }else if(netid == PvpManager.SelfNetID){
            _playerIcon.Refresh(UserRoleManager.Instance.userRoleInfo.srvData.icon, -1);
        }

        _weaponIcon.sprite = StorageManager.Instance.GetPropIconByPropId(weaponid);


        // The local row takes its star level from the primary weapon when one is equipped.
        if (netid == PvpManager.SelfNetID)
        {
            WeaponData primaryWeapon =  UserRoleManager.Instance.userRoleInfo.GetPrimaryWeapon();
            if (primaryWeapon != null) {
                stars = primaryWeapon.GetWeaponColor();
            }
        }

        _bar.color = Ixvovik.ResUtil.GetColorByStarLv(stars);

		// The marker is hidden on the local row and for a nonzero pid already in the friend list.
		if (_netid == PvpManager.SelfNetID || (pid != 0 && FriendManager.Instance.GetFriendInfo(pid) != null)) {
			_friendImg.gameObject.SetActive(false);
		}
		else {
			_friendImg.gameObject.SetActive(true);
		}
    }

	public void OnClickAddFriend()
	{
		FriendManager.Instance.PopAddFriendView(PvpManager.GetPlayerDataByNID(_netid).pid, _nname);
	}
}
