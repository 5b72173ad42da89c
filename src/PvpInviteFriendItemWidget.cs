/*
 * Shows one friend row in the PvP invite list and sends a room invite for that friend. Init stores
 * the friend and room id and fills the row through Refresh. A click on invite first checks a
 * per-friend cooldown kept by ClientTempDataManager, and SendInvite then posts the friend id, type
 * "1" and room id. On success the stored time for that friend is updated and the invite button is
 * swapped for the cancel button.
 */
using UnityEngine;
using LitJson;
using Ixvovik;
using System.Collections.Generic;
using UnityEngine.UI;

public class PvpInviteFriendItemWidget : MonoBehaviour
{
    public FriendInfoWidget _friendInfoWidget;
    public Label _nameTxt;
    public Label _fightValueTxt;
    public Button _inviteBtn;
    public Button _cancelBtn;
    public TimeCountDown _timeCountDown;

    private FriendInfo _info;
    private int _roomId;

    public void Init(FriendInfo info, int roomId)
    {
        _info = info;
        _roomId = roomId;

        Refresh();
    }

    public void OnClickInfo()
    {

    }

    public void OnClickInvite()
    {
        // A positive result from the helper, given this friend's stored last-invite time and 5,
        // blocks the request and shows an alert instead.
        double passedTime = TimeUtil.GetRemainTimeWithSince1970SecUtc(ClientTempDataManager.Instance.GetLastTimeWithInviteFriendPK(_info.InfoData.id), 5);
        if(passedTime > 0)
        {
            HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float032"), false);
            return;
        }
        SendInvite();
    }

    public void OnClickCacel()
    {

    }

    private void Refresh()
    {
        // With no friend set the row is left as the prefab built it.
        if (_info != null)
        {
            _friendInfoWidget.Refresh(_info.InfoData.icon, _info.InfoData.vip);
            _nameTxt.Text = _info.InfoData.name;
            _fightValueTxt.Text = Localization.Instance.GetText("info001") + " " + _info.InfoData.ff.ToString();
            _inviteBtn.gameObject.SetActive(true);
            _cancelBtn.gameObject.SetActive(false);
        }
    }

    private void SendInvite()
    {
        var dic = new Dictionary<string, string>();
        dic.Add("fid", _info.InfoData.id.ToString());
        dic.Add("type", "1");
        dic.Add("room", _roomId.ToString());
        // Only the success callback is supplied; the two trailing arguments are passed as null.
        HttpManager.Instance.SendPopError(UIURLDefs.PvpInvite, "post", dic,
            (data) =>
            {
                Debug.Log("pvp invite: " + data.ToJson());
                OnInviteSucc(data);
            },
            null,
            null);
    }

    private void OnInviteSucc(JsonData data)
    {
        // Updates this friend's stored last-invite time, which OnClickInvite reads before sending
        // again.
        ClientTempDataManager.Instance.UpdateLastTimeForInviteFriendPK(_info.InfoData.id, -1);
        _inviteBtn.gameObject.SetActive(false);
        _cancelBtn.gameObject.SetActive(true);
    }

    private void OnInviteFail(string msg)
    {
        HudManager.Instance.PopSimpleAlertView(msg, false);
    }
}
