/*
 * Shows one request row without action buttons: Init stores the request data and fills icon, name
 * and the VIP badge, which appears only when a friend record for that id has VIP level above zero.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;
using LitJson;

//普通请求
public class FriendListItemWidget3:MonoBehaviour
{
    [Header("----- Info -----")]
    public PlayerIconWidget _iconWidget;
    public Text _nameTxt;
    public Text _lvTxt;
    public Image _vipBg;
    public Label _lbVip;

    FriendRequestSrvData _info;

    public void Init(FriendRequestSrvData info)
    {
        _info = info; Refresh();
    }

    public void OnClickInfo() { }

    
    void Refresh()
    {
        RefreshInfo();
    }

    void RefreshInfo()
    {
        if (_info != null)
        {
            _iconWidget.Refresh(_info.icon,-1);
            _nameTxt.text = _info.name;
            // Hidden first so the badge stays off when there is no friend record or no VIP level.
            _vipBg.gameObject.SetActive(false);
            FriendInfo vip = FriendManager.Instance.GetFriendInfo(_info.id);
            if (vip != null && vip.InfoData.vip > 0)
            {
                _vipBg.gameObject.SetActive(true);
                _lbVip.Text = string.Format(Localization.Instance.GetText("charge008"), vip.InfoData.vip);
            }
        }
    }
}
