/*
 * Shows one friend row: Init stores the FriendInfo and fills the icon, name, level, p_name, ff and
 * fp values and a VIP badge. Both click handlers open FriendCommandoPage for that friend's id.
 */
using UnityEngine;
using Ixvovik;

public class FriendListItemWidget : MonoBehaviour
{
    [Header("----- Info -----")]
    public PlayerIconWidget _iconWidget;
    public UnityEngine.UI.Text _nameTxt;
    public UnityEngine.UI.Text _lvTxt;
    public UnityEngine.UI.Text _name1Txt;
    public UnityEngine.UI.Text _ffTxt;
    public UnityEngine.UI.Text _fpTxt;
    public UnityEngine.UI.Image _vipBg;
    public Label _lbVip;

    private FriendInfo _info;

    public void Init(FriendInfo info)
    {
        _info = info;

        Refresh();
    }

    public void OnClickInfo()
    {
        // Requires Init with a non-null info first, because _info is dereferenced without a check.
        PageManager.Instance.GoPage("FriendCommandoPage", TeamMemberType.Player, _info.InfoData.id);
    }

    public void OnClickPM()
    {
        PageManager.Instance.GoPage("FriendCommandoPage", TeamMemberType.Player, _info.InfoData.id);
    }

    public void Refresh()
    {
        RefreshInfo();
    }

    private void RefreshInfo()
    {
        if (_info != null)
        {
            // The icon gets -1 rather than the VIP level; VIP appears only through the badge.
            _iconWidget.Refresh(_info.InfoData.icon, -1);
            _nameTxt.text = _info.InfoData.name;
            _lvTxt.text = string.Format("LV {0}", _info.InfoData.level);
            _name1Txt.text = _info.InfoData.p_name;
            _ffTxt.text = _info.InfoData.ff.ToString();
            _fpTxt.text = _info.InfoData.fp.ToString();

            // The badge is shown only for VIP above 0, with its text built from the localized
            // charge008 format and the level.
            if (_info.InfoData.vip > 0)
            {
                _vipBg.gameObject.SetActive(true);
                _lbVip.Text = string.Format(Localization.Instance.GetText("charge008"), _info.InfoData.vip);
            }
            else
            {
                _vipBg.gameObject.SetActive(false);
            }
        }
    }
}
