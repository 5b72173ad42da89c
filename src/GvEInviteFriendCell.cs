/*
 * Table row for one online friend in the GvE invite list. Refresh takes the friend, whether they
 * were already invited, and the room id, then redraws the icon, name, power and whichever of the
 * invite or done buttons applies. Clicking invite posts the friend, type, room, stage and
 * connection id. On success the row records the invite time, marks itself invited, notifies the
 * owner through inviteDoneCallback and redraws.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;

public class GvEInviteFriendCell : UITableCell
{
    public FriendInfoWidget friendInfoWidget;
    public Label name;
    public Label battlePower;
    public Button inviteBtn;
    public Button inviteDoneBtn;

    public Action<FriendInfo> inviteDoneCallback;

    private FriendInfo _friendInfo;
    private int _roomId;
    private bool _isInvited;

    public override void Init()
    {
        base.Init();
    }

    public override void Refresh(params object[] options)
    {
        base.Refresh(options);
        // The options must be a FriendInfo, a bool and an int in that order; the invited flag
        // comes from the list page, so it follows the friend rather than this cell.
        _friendInfo = (FriendInfo)options[0];
        _isInvited = (bool)options[1];
        _roomId = (int)options[2];
        RefreshData();
        RefreshUI();
    }

    static int s_InviteType = 1;

    public void OnClickInviteBtn()
    {
        if (_isInvited)
            return;
        // Measures the time remaining since the last stored invite to this friend against a window
        // of 5; while any remains, the click only shows an alert and sends nothing.
        double remainSec = TimeUtil.GetRemainTimeWithSince1970SecUtc(ClientTempDataManager.Instance.GetLastTimeWithInviteFriendPK(_friendInfo.InfoData.id), 5);
        if (remainSec > 0)
        {
            HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float032"), false);
            return;
        }
        Dictionary<string, string> jsonBaseDic = new Dictionary<string, string>();
        jsonBaseDic.Add("fid", _friendInfo.InfoData.id.ToString());
        jsonBaseDic.Add("type", s_InviteType.ToString());
        jsonBaseDic.Add("room", _roomId.ToString());
        jsonBaseDic.Add("stage", GVERoomManager.Instance.StageId.ToString());
        jsonBaseDic.Add("gid", NetworkManager.Instance.CurrentConnectSID);

        HttpManager.Instance.SendPopError(UIURLDefs.GvEInvite, "post", jsonBaseDic, (data) =>
        {
            OnInviteSucc(data);
        });
    }

    public void OnClickInviteDoneBtn()
    {
    }

    private void OnInviteSucc(JsonData data)
    {
        // The time stored here is what the check in OnClickInviteBtn reads on the next click for
        // this friend.
        ClientTempDataManager.Instance.UpdateLastTimeForInviteFriendPK(_friendInfo.InfoData.id, -1);

        _isInvited = true;
        if (inviteDoneCallback != null)
        {
            inviteDoneCallback(_friendInfo);
        }
        RefreshUI();
    }

    void RefreshData()
    {

    }

    void RefreshUI()
    {
        if (_friendInfo == null)
            return;

        friendInfoWidget.Refresh(_friendInfo.InfoData.icon, _friendInfo.InfoData.vip);
        name.Text = _friendInfo.InfoData.name;
        battlePower.Text = Localization.Instance.GetText("info001") + " " + _friendInfo.InfoData.ff.ToString();
        // Exactly one of the two buttons is visible, chosen by the invited flag.
        inviteBtn.gameObject.SetActive(!_isInvited);
        inviteDoneBtn.gameObject.SetActive(_isInvited);
    }
}
