/*
 * Table row for one received GvE invite. Refresh takes the invite notification and the inviting
 * friend's info, which may be null, and draws the friend's icon, name and power. The agree and
 * ignore buttons only forward the stored notification to the callbacks the owning list set, and do
 * nothing when a callback is unset.
 */
using System;
using LitJson;
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;

public class GvEInviteMsgCell : UITableCell
{
    public FriendInfoWidget friendInfoWidget;
    public Text name;
    public Label battlePower;
    public Button agreeBtn;
    public Button ingoreBtn;

    public Action<GvEInviteFriendNotifyData> ingoreCallback;
    public Action<GvEInviteFriendNotifyData> agreeCallback;

    private FriendInfo _friendInfo;
    private GvEInviteFriendNotifyData _msgData;

    public override void Init()
    {
        base.Init();
    }

    public override void Refresh(params object[] options)
    {
        base.Refresh(options);
        // The notification is kept even when the friend info is null, so both buttons still report
        // it while the row shows no content.
        _msgData = (GvEInviteFriendNotifyData)options[0];
        _friendInfo = (FriendInfo)options[1];
        RefreshUI();
    }

    public void OnClickIngoreBtn()
    {
        if (ingoreCallback != null)
        {
            ingoreCallback(_msgData);
        }
    }

    public void OnClickAgreeBtn()
    {
        if (agreeCallback != null)
        {
            agreeCallback(_msgData);
        }
    }

    void RefreshUI()
    {
        // Without friend info the row's content is cleared.
        if (_friendInfo == null)
        {
            friendInfoWidget.gameObject.SetActive(false);
            name.text = string.Empty;
            battlePower.Text = string.Empty;
            return;
        }

        friendInfoWidget.gameObject.SetActive(true);
        friendInfoWidget.Refresh(_friendInfo.InfoData.icon, _friendInfo.InfoData.vip);
        name.text = _friendInfo.InfoData.name;
        battlePower.Text = Localization.Instance.GetText("info001") + " " + _friendInfo.InfoData.ff.ToString();
    }
}
