/*
 * Lobby page for player-versus-player mode. Init first sets the global game mode to PVP, then
 * fills the rank labels, rank icon and player icon from the role's server data. The button
 * handlers open the rules pop-up or the store page, toggle a details panel, or send a 1v1 or 2v2
 * random-match or room-invite request and show a waiting view. Each network handler first checks
 * the current connection and shows a localized alert instead when it is down.
 */
using UnityEngine;
using Ixvovik;
using UnityEngine.UI;

public class PKSelectPage : PageBase
{
    public Button autoMatch1v1Btn;
    public Text _currRankName;
    public Text _currRank;
    public Text _currClass;
    public Text _todayRank;
    public Text _todayClass;
    public Text _todayLimit;
    public GameObject _pvpDetails;
    public PlayerIconWidget _widget;
    public Image _rank;
    public override void Init(params object[] options)
    {
        GlobalMiscData.Instance._gameMode = GlobalMiscData.GameMode.PVP;

        _currRankName.text = Localization.Instance.GetText("info002") + "   <color=#82ECFEFF>" + UserRoleManager.Instance.userRoleInfo.srvData.rankData.RankName + "</color>";
        _currRank.text = UserRoleManager.Instance.userRoleInfo.srvData.rankData.DescRankLv();
        _currClass.text = UserRoleManager.Instance.userRoleInfo.srvData.rankData.DescPvpRankLv();

        _todayRank.text = UserRoleManager.Instance.userRoleInfo.srvData.rankData.DescTRankLv();
        _todayClass.text = UserRoleManager.Instance.userRoleInfo.srvData.rankData.DescTPvpRankLv();
        _todayLimit.text = UserRoleManager.Instance.userRoleInfo.srvData.rankData.DescTWinLimit();

        // rankLevel is shifted by one before the icon lookup, so a rankLevel of 0 asks for icon 1.
        _rank.overrideSprite = ResUtil.GetRankIcon(UserRoleManager.Instance.userRoleInfo.srvData.rankData.rankLevel+1);
        _widget.Refresh(UserRoleManager.Instance.userRoleInfo.srvData.icon, -1);
    }

    public void RuleBtnClicked()
    {
        PageManager.Instance.PopPage("PKRulePopPage");
    }

    public void OnClickAutoMatchReq()
    {
        // Without a live connection no request is sent and no wait view appears; the invite and
        // 2v2 handlers repeat this guard.
        if (!NetworkManager.Instance.CurrentConnectIsConnect())
        {
            HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float096"), false);
            return;
        }

        UIAudioManager.Instance.PlayEffect(UIAudioDefs.Btn_GameStart);
        RoomManager.Instance.SendRandomReq(RoomMode.RoomMode_1v1);
        // Random matches show the PVP wait view, while invites show the plain wait view.
        HudManager.Instance.PopWaitViewPVP();

        TalkingDataUtils.pk_1v1_auto();
        // The tutorial event is sent only while the tutorial phase is PK.
        if (GlobalMiscData.TutorialPhase == TutorialPhase.PK)
        {
            EventDispatcher.SendEvent(TutorialPK.EventType.Tutorial_ClickAutoMatch1v1.ToString());
        }
    }

    public void OnClickInvite()
    {
        if (!NetworkManager.Instance.CurrentConnectIsConnect())
        {
            HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float096"), false);
            return;
        }

        // The invite request carries the current player's id along with the 1v1 mode.
        RoomManager.Instance.SendCreateRoomInvite(RoomMode.RoomMode_1v1, UserRoleManager.Instance.userRoleInfo.srvData.id);
        HudManager.Instance.PopWaitView();
    }

    public void OnClickShop()
    {
        PageManager.Instance.GoPage("PKStorePage");
    }

    //2v2
    public void OnClickAutoMatchReq2v2()
    {
        if (!NetworkManager.Instance.CurrentConnectIsConnect())
        {
            HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float096"), false);
            return;
        }
        TalkingDataUtils.pk_2v2_auto();
        RoomManager.Instance.SendRandomReq(RoomMode.RoomMode_2v2);
        HudManager.Instance.PopWaitViewPVP();
    }

    public void OnClickInvite2v2()
    {
        if (!NetworkManager.Instance.CurrentConnectIsConnect())
        {
            HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float096"), false);
            return;
        }
        RoomManager.Instance.SendCreateRoomInvite(RoomMode.RoomMode_2v2, UserRoleManager.Instance.userRoleInfo.srvData.id);
        HudManager.Instance.PopWaitView();
    }

    public void OnClickShowDetail()
    {
        // The toggle reads activeInHierarchy, so while a parent is inactive the panel counts as
        // hidden and gets switched on.
        _pvpDetails.SetActive(!_pvpDetails.activeInHierarchy);
    }
}
