/*
 * Holds the display data for one GvE room member and the widget that draws it. Init receives a
 * GvERoomMemberUIInfo, looks up the live room player for that player id, and redraws the icon,
 * name, power, fire, primary weapon and the host, ready and preparing markers. The kick button
 * forwards the member's player id to kickCallback, which the room page turns into a member id.
 */
using System;
using LitJson;
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;

public class GvERoomMemberUIInfo
{
    public string icon;
    public string name;
    public int playerId;
    public int fightPower;
    public int fireForce;
    public int primaryWeaponId;
    public int primaryWeaponStar;
    public int secondWeaponId;
    public int vipLv = -1;
}

public class GvERoomMemberWidget : WidgetBase
{
    public PlayerIconWidget playerIconWidget;
    public Label name;
    public Label battlePower;
    public Label fire;
    public Image weaponIcon;
    public Image weaponColor;
    public Button btnKick;
    public Image imgCaptain;
    public Image imgReady;
    public Image imgPrepareing;

    public Action<int> kickCallback;

    private GvERoomMemberUIInfo _memberInfo;
    private GVEPlayer _gvePlayer;

    public override void Init(params object[] options)
    {
        base.Refresh(options);
        _memberInfo = (GvERoomMemberUIInfo)options[0];
        RefreshData();
        RefreshUI();
    }

    public GvERoomMemberUIInfo GetShowMemberInfo()
    {
        return _memberInfo;
    }

    public void OnClickBtnKick()
    {
        if (kickCallback != null)
        {
            kickCallback(_memberInfo.playerId);
        }
    }

    void RefreshData()
    {
        // Looked up again on every Init, so host status and prepare state match the room manager
        // at draw time.
        _gvePlayer = GVERoomManager.Instance.GetGvEPlayerByPlayerId(_memberInfo.playerId);
    }

    void RefreshUI()
    {
        if (_memberInfo != null)
        {
            playerIconWidget.Refresh(_memberInfo.icon, _memberInfo.vipLv);
            name.Text = _memberInfo.name;
            battlePower.Text = Localization.Instance.GetText("info001") + " " + _memberInfo.fightPower;
            fire.Text = Localization.Instance.GetText("info017") + " " + _memberInfo.fireForce;
            weaponIcon.overrideSprite = StorageManager.Instance.GetPropIconByPropId(_memberInfo.primaryWeaponId);
            Color lineColor = ResUtil.GetLineColorByPropColor(WeaponData.GetWeaponColorWithStarLv(_memberInfo.primaryWeaponStar));
            weaponColor.color = lineColor;
            // The kick button appears only when the local player hosts the room and this member is
            // not the host.
            btnKick.gameObject.SetActive(GVERoomManager.Instance.IsRoomHost && !_gvePlayer.IsRoomHost);
            imgCaptain.gameObject.SetActive(_gvePlayer.IsRoomHost);
            // The host is always shown as ready. Other members show ready when Prepared, preparing
            // when NotPrepareYet, and neither marker in any other state.
            if (_gvePlayer.IsRoomHost)
            {
                imgReady.gameObject.SetActive(true);
                imgPrepareing.gameObject.SetActive(false);
            }
            else
            {
                imgReady.gameObject.SetActive(_gvePlayer.State == GVEPlayer.PlayerRoomState.Prepared);
                imgPrepareing.gameObject.SetActive(_gvePlayer.State == GVEPlayer.PlayerRoomState.NotPrepareYet);
            }
        }
    }
}
