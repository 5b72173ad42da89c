/*
 * One row in a list of PVP invitations from friends. Init stores the friend info and the notify
 * data, then fills the avatar, name and fight value. Agreeing joins the invited room, first
 * connecting to the notify's gid when that is not the main connection. Both agreeing and ignoring
 * remove the notification and send a refresh event.
 */
using UnityEngine;
using Ixvovik;
using UnityEngine.UI;

public class PvpInviteFriendItem1Widget : MonoBehaviour
{
    public FriendInfoWidget _friendInfoWidget;
    public Text _nameTxt;
    public Label _fightValueTxt;
    public Button _agreeBtn;
    public Button _neglectBtn;

    #region 数据

    private FriendInfo _info;
    private PvpInviteFriendNotifyData _notifyData;

    #endregion

    public void Init(FriendInfo info, PvpInviteFriendNotifyData data)
    {
        _info = info;
        _notifyData = data;
        Refresh();
    }

    public void OnClickInfo()
    {
    }

    /// <summary>
    /// In the connect callback the wait view is hidden first; error code 0 joins the room, and any
    /// other code shows the not-connected alert.
    /// </summary>
    public void OnClickAgree()
    {
        if (NetworkManager.Instance.IsMainConnect(_notifyData.gid.ToString()))
        {
            JoinRoom();
        }
        else
        {
            HudManager.Instance.PopWaitView();
            NetworkManager.Instance.Connect(_notifyData.gid, ec =>
            {
                HudManager.Instance.HideWaitView();
                if (ec == 0)
                {
                    JoinRoom();
                }
                else
                {
                    HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float096"), false);
                }

            }, false);
        }
    }

    public void JoinRoom()
    {
        // The join request is sent with the room from _notifyData before that notification is
        // removed.
        RoomManager.Instance.SendJoinRoom(_notifyData.room, UserRoleManager.Instance.userRoleInfo.srvData.id);
        NotifyMsgManager.Instance.RemoveInviteFriendNotify(_notifyData);
        EventDispatcher.SendEvent(UIEventKeyDef.UI_PIFPP_Refresh);
    }

    public void OnClickNeglect()
    {
        NotifyMsgManager.Instance.RemoveInviteFriendNotify(_notifyData);
        EventDispatcher.SendEvent(UIEventKeyDef.UI_PIFPP_Refresh);
    }

    private void Refresh()
    {
        // A null friend info leaves every field as the template set it.
        if (_info != null)
        {
            _friendInfoWidget.Refresh(_info.InfoData.icon, _info.InfoData.vip);
            _nameTxt.text = _info.InfoData.name;
            _fightValueTxt.Text = Localization.Instance.GetText("info001") + " " + _info.InfoData.ff;

            RefreshBtn();
        }
    }

    private void RefreshBtn()
    {
        if (_info != null)
        {
        }
    }
}
