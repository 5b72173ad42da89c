/*
 * Lobby page for a cooperative GvE room. Init stores the room id. OnEnter registers the
 * back-button event, calls RefreshData to load member profiles, draws the page, and routes
 * GVERoomManager room events to OnRoomEvent. OnRoomEvent first offers each event to an open
 * match-wait popup and handles it here only if the popup does not. Member profiles are cached in
 * _memberDict by player id, filled from the local user, the friend list or a server request, and
 * RefreshUI reads that cache to fill one member widget per room slot.
 */
using System.Collections.Generic;
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;

public class GVERoomPage : PageBase
{
    public GameObject inviteMemberObj;
    public GvERoomMemberWidget[] memberWidgets;
    public Button btnMatch;
    public Button btnBattle;
    public Button btnPrepare;
    public Label btnPrepareLabel;
    public CoopLevelInfoWidget coopLevelInfo;
    public Image imgRevival;
    public Label lbRevivalTitle;
    public Label lbRevivalNum;
    public Button btnPrepare1;

    /// <summary>
    /// Room size limit; the invite entry is hidden once this many slots are occupied.
    /// </summary>
    private static int S_MaxMemberCount = 4;

    private int _roomId;
    private bool _isRoomOwner = false;
    /// <summary>
    /// Set once the game starts; after that the back button no longer calls LeaveRoom.
    /// </summary>
    private bool _isStartGvE = false;
    private GVEPlayer _localPlayer;
    /// <summary>
    /// Passed to LeaveRoom when backing out, and set when the local player is kicked.
    /// </summary>
    private bool _isKicked = false;
    /// <summary>
    /// Member display data keyed by player id; this class only adds entries, so a profile fetched
    /// once is reused on every later refresh.
    /// </summary>
    Dictionary<int, GvERoomMemberUIInfo> _memberDict = new Dictionary<int, GvERoomMemberUIInfo>();

    public override void Init(params object[] options)
    {
        base.Init(options);
        // The room id is used for invites, prepare-state changes and kicks; options[0] must be a
        // boxed int.
        _roomId = (int)options[0];
    }

    protected override void OnEnter()
    {
        base.OnEnter();
        AttachEvent();
        // RefreshUI runs right away with whatever is cached, and RefreshData's request callback
        // runs it again once missing profiles arrive.
        RefreshData();
        RefreshUI();
        // Registered after the first refresh, so events start reaching OnRoomEvent only once
        // _localPlayer and the owner flag are set.
        GVERoomManager.Instance.SetRoomEventCallback(OnRoomEvent);
    }

    protected override void OnExit()
    {
        DetachEvent();
        base.OnExit();
    }

    void AttachEvent()
    {
        EventDispatcher.RegEvent(UIEventKeyDef.UI_TMW_ClickBack, OnClickTapMenuBack);
    }

    void DetachEvent()
    {
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_TMW_ClickBack, OnClickTapMenuBack);
    }

    object[] OnClickTapMenuBack(bool hasCallback, object[] options)
    {
        // The back event is shared, so it acts only while this page is active and current; once
        // the game has started, backing out does not leave the room.
        if (gameObject.activeSelf && PageManager.Instance.GetCurPageName() == "GVERoomPage")
        {
            if (!_isStartGvE)
            {
                if (GVERoomManager.Instance != null)
                {
                    Log.D("GVE OnClickTopMenu LeaveRoom");
                    GVERoomManager.Instance.LeaveRoom(_isKicked);
                }
            }
        }
        return null;
    }

    public void OnInviteFriendBtnClicked()
    {
        PageManager.Instance.PopPage("InviteFriendPopPage", new object[] { InviteFriendPopPage.UseType.GvE, _roomId });
    }

    public void OnBattleBtnClicked()
    {
        // Battle needs at least two members and a room the manager reports as startable; each
        // failing check shows a localized alert and stops.
        if (GVERoomManager.Instance.MemberCount() < 2)
        {
            HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float105"), false);
            return;
        }

        if (!GVERoomManager.Instance.IsRoomCanStart())
        {
            HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float100"), false);
            return;
        }

        // The match-wait popup gets the stage id and room_go mode. Its close callback clears
        // matchPage, which IsAutoMatching uses to decide whether room events go to the popup
        // first.
        PopPageBase pp = PageManager.Instance.PopPage("GvEMatchWaitPopPage", new object[] { GVERoomManager.Instance.StageId, GvEMatchWaitPopPage.WaitType.room_go });
        matchPage = pp as GvEMatchWaitPopPage;
        matchPage.SetCloseCall(() =>
        {
            matchPage = null;
        });
        matchPage.StartMatch();
    }

    public void OnPrepareBattleBtnClicked()
    {
        // Toggles the local player between NotPrepareYet and Prepared through the manager; any
        // other state is ignored.
        switch (_localPlayer.State)
        {
            case GVEPlayer.PlayerRoomState.NotPrepareYet:
                {
                    GVERoomManager.Instance.ChangeState(_roomId, _localPlayer.Id, GVEPlayer.PlayerRoomState.Prepared);
                    break;
                }
            case GVEPlayer.PlayerRoomState.Prepared:
                {
                    GVERoomManager.Instance.ChangeState(_roomId, _localPlayer.Id, GVEPlayer.PlayerRoomState.NotPrepareYet);
                    break;
                }
            default:
                break;
        }

    }

    // 进入临时准备
    public void OnClickPrepareProp()
    {
        // Opens the preparation page in Room mode for the current stage.
        PageManager.Instance.GoPage("PreparePage", new object[] { PreparePage.BattleSubType.Room, GVERoomManager.Instance.StageId });
    }

    GvEMatchWaitPopPage matchPage;
    /// <summary>
    /// True only while a match-wait popup is open and reports that it is still matching.
    /// </summary>
    bool IsAutoMatching()
    {
        return matchPage != null && matchPage.IsMatching();
    }

    public void OnMatchTeamateBtnClicked()
    {
        // Unlike battle, matching needs no minimum member count, only a startable room; the popup
        // then runs in room_match mode.
        if (!GVERoomManager.Instance.IsRoomCanStart())
        {
            HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float100"), false);
            return;
        }

        PopPageBase pp = PageManager.Instance.PopPage("GvEMatchWaitPopPage", new object[] { GVERoomManager.Instance.StageId, GvEMatchWaitPopPage.WaitType.room_match });
        matchPage = pp as GvEMatchWaitPopPage;
        matchPage.SetCloseCall(() =>
        {
            matchPage = null;
        });
        matchPage.StartMatch();
    }

    #region GVERoomManager处理
    void OnRoomEvent(GVERoomEvent roomEvent, params object[] options)
    {
        bool hasHandled = false;
        // An active match popup gets the event first; if its OnRoomEvent returns true, the event
        // is consumed and this page skips it.
        if (IsAutoMatching())
        {
            hasHandled = matchPage.OnRoomEvent(roomEvent, options);
        }

        if (hasHandled)
        {
            return;
        }

        switch (roomEvent)
        {
            // Joins and leaves rebuild the profile cache for new players and redraw; state changes
            // and kicks of other players only redraw.
            case GVERoomEvent.MemJoin:
                OnMemberJoin();
                break;
            case GVERoomEvent.MemLeave:
                {
                    OnMemberQuit();
                    break;
                }
            case GVERoomEvent.RoomCreated:
                break;
            case GVERoomEvent.GameStart:
                OnGameStart();
                break;
            case GVERoomEvent.MemStateChanged:
                OnStateChanged();
                break;
            case GVERoomEvent.MemKicked:
                {
                    // MemKicked carries the kicked member id as its first option, which
                    // OnMemKicked compares with GVEPlayer.Id rather than a player id.
                    OnMemKicked((int)options[0]);
                    break;
                }
            default:
                break;
        }
    }

    void OnMemberJoin()
    {
        RefreshData();
        RefreshUI();
    }

    void OnMemberQuit()
    {
        RefreshData();
        RefreshUI();
    }

    void OnGameStart()
    {
        // Nothing in this class resets this flag, so after a game start the back button stays
        // inert for this page instance.
        _isStartGvE = true;
        GVERoomManager.Instance.OnStartGame();
    }

    void OnStateChanged()
    {
        RefreshUI();
    }

    void OnMemKicked(int memId)
    {
        // If the local player was kicked, the page shows an alert, leaves the room marked as
        // kicked and navigates back; otherwise the member list is redrawn.
        if (memId == _localPlayer.Id)
        {
            _isKicked = true;
            HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float101"), false);
            GVERoomManager.Instance.LeaveRoom(true);
            PageManager.Instance.Back();
        }
        else
        {
            RefreshUI();
        }
    }
    #endregion

    #region UI刷新
    // 刷新数据
    void RefreshData()
    {
        // Snapshots the host flag and local player, then collects player ids of occupied slots.
        // Null slots are skipped, so slots [A, null, B, null] request only A and B.
        _isRoomOwner = GVERoomManager.Instance.IsRoomHost;
        _localPlayer = GVERoomManager.Instance.GetLocalPlayer();
        GVEPlayer[] players = GVERoomManager.Instance.Players;
        List<int> ids = new List<int>();
        for (int i = 0; i < players.Length; i++)
        {
            if (players[i] != null)
            {
                ids.Add(players[i].PlayerId);
            }
        }
        // The error callback is empty, so after a failed request the widgets stay as drawn from
        // the existing cache.
        ReqMemberInfoByIds(ids, () =>
        {
            RefreshUI();
        }, (ec) =>
        {

        });
    }

    // 刷新页面
    void RefreshUI()
    {
        // 成员更新
        GVEPlayer[] players = GVERoomManager.Instance.Players;
        int memberCount = 0;
        // Slot i maps to widget i, and slots beyond the widget count are ignored. An occupied slot
        // whose profile is not cached yet is shown but not re-initialised until the cache fills.
        for (int i = 0; i < players.Length && i < memberWidgets.Length; i++)
        {
            if (players[i] == null)
            {
                memberWidgets[i].gameObject.SetActive(false);
            }
            else
            {
                memberCount += 1;
                memberWidgets[i].gameObject.SetActive(true);
                if (_memberDict.ContainsKey(players[i].PlayerId))
                {
                    memberWidgets[i].Init(_memberDict[players[i].PlayerId]);
                    memberWidgets[i].kickCallback = KickPlayer;
                }
            }
        }
        // For example, three occupied slots show the invite entry and four hide it.
        inviteMemberObj.SetActive(memberCount < S_MaxMemberCount);

        // 开始匹配和开始战斗
        btnMatch.gameObject.SetActive(_isRoomOwner);
        btnBattle.gameObject.SetActive(_isRoomOwner);

        // 准备
        RefreshBtnPrepare();

        // 关卡信息
        RefreshStageLevelInfo();
    }

    // 关卡信息
    void RefreshStageLevelInfo()
    {
        coopLevelInfo.Init(GVERoomManager.Instance.StageId);

        // The revival icon, title and count show only when the stage manager reports revival
        // configured; the count text is set either way.
        imgRevival.gameObject.SetActive(StageManager.Instance.IsRevivalConfig());
        lbRevivalTitle.gameObject.SetActive(StageManager.Instance.IsRevivalConfig());
        lbRevivalNum.gameObject.SetActive(StageManager.Instance.IsRevivalConfig());
        lbRevivalNum.Text = "x" + StorageManager.Instance.GetRevivalCount().ToString();
    }

    // 准备按钮
    void RefreshBtnPrepare()
    {
        // Non-hosts get the prepare toggle labelled by their state; btnPrepare1 shows for anyone
        // still NotPrepareYet, host included.
        btnPrepare.gameObject.SetActive(!_isRoomOwner);
        btnPrepare1.gameObject.SetActive(_localPlayer.State == GVEPlayer.PlayerRoomState.NotPrepareYet ? true : false);
        if (!_isRoomOwner)
        {
            string text = _localPlayer.State == GVEPlayer.PlayerRoomState.NotPrepareYet ? "button161" : "button162";
            btnPrepareLabel.Key = text;
        }
    }

    void KickPlayer(int playerId)
    {
        // The kick callback supplies a player id, but the manager kicks by member id, so the id is
        // translated first; -1 means the player is not in the room and nothing is sent.
        int memId = GetMemIdByPlayerId(playerId);
        if (memId != -1)
        {
            GVERoomManager.Instance.KickPlayer(_roomId, memId);
        }
    }

    int GetMemIdByPlayerId(int playerId)
    {
        int memId = -1;
        GVEPlayer gvePlayer = GVERoomManager.Instance.GetGvEPlayerByPlayerId(playerId);
        if (gvePlayer != null)
        {
            memId = gvePlayer.Id;
        }
        return memId;
    }

    /// <summary>
    /// Fills _memberDict for the given player ids. Cached ids are skipped, the local player is
    /// built from the user's own data and friends from the friend list. Only the remaining ids are
    /// requested from the server in one call. sucCallback runs at once when nothing needs fetching,
    /// or after the response is cached.
    /// </summary>
    public void ReqMemberInfoByIds(List<int> playerIds, System.Action sucCallback = null, System.Action<int> errCallback = null)
    {
        int localPlayerId = UserRoleManager.Instance.userRoleInfo.srvData.id;
        int playerId = -1;
        List<int> reqIds = new List<int>();
        for (int i = 0; i < playerIds.Count; i++)
        {
            playerId = playerIds[i];
            if (_memberDict.ContainsKey(playerId))
                continue;

            if (playerId == localPlayerId)
            {
                _memberDict.Add(localPlayerId, GetMemberInfoByLocalPlayer());
            }
            else
            {
                FriendInfo fInfoTemp = FriendManager.Instance.GetFriendInfo(playerId);
                if (fInfoTemp != null)
                {
                    _memberDict.Add(playerId, GetMemberInfoByFriendInfoData(fInfoTemp.InfoData));
                }
                else
                {
                    reqIds.Add(playerId);
                }
            }
        }

        if (reqIds.Count == 0)
        {
            if (sucCallback != null)
            {
                sucCallback();
            }
            return;
        }

        // Builds a comma-separated id list; for example, [12, 40, 7] gives "12,40,7". The cols
        // field is sent empty.
        string idsStr = null;
        for (int j = 0; j < reqIds.Count; j++)
        {
            if (j == 0)
            {
                idsStr = reqIds[j].ToString();
            }
            else
            {
                idsStr = idsStr + "," + reqIds[j].ToString();
            }
        }
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("ids", idsStr);
        dic.Add("cols", string.Empty);

        HttpManager.Instance.SendPopError(UIURLDefs.PlayerList, "get", dic, (data) =>
        {
            // If the data is null, or parsing it yields null, neither callback runs.
            if (data != null)
            {
                FriendInfoData[] infos = FriendInfoData.CreateWithSrvJsonData(data);
                if (infos != null)
                {
                    for (int i = 0; i < infos.Length; i++)
                    {
                        GvERoomMemberUIInfo memInfo = GetMemberInfoByFriendInfoData(infos[i]);
                        if (memInfo != null && !_memberDict.ContainsKey(memInfo.playerId))
                        {
                            // An id cached meanwhile by an overlapping request is kept as it is.
                            _memberDict.Add(memInfo.playerId, memInfo);
                        }
                    }
                    if (sucCallback != null)
                    {
                        sucCallback();
                    }
                }
            }
        }, (ec) =>
        {
            if (errCallback != null)
            {
                errCallback(ec);
            }
        }, (sysEc) =>
        {
            if (errCallback != null)
            {
                errCallback(sysEc);
            }
        });
    }

    private GvERoomMemberUIInfo GetMemberInfoByFriendInfoData(FriendInfoData data)
    {
        if (data == null)
            return null;
        // A missing secondary weapon maps to id 0.
        GvERoomMemberUIInfo memInfo = new GvERoomMemberUIInfo()
        {
            icon = data.icon,
            name = data.name,
            playerId = data.id,
            vipLv = data.vip,
            fightPower = data.ff,
            fireForce = data.fp,
            primaryWeaponId = data.primary.weapon_id,
            primaryWeaponStar = data.primary.star,
            secondWeaponId = data.secondary != null ? data.secondary.weapon_id : 0,
        };
        return memInfo;
    }

    private GvERoomMemberUIInfo GetMemberInfoByLocalPlayer()
    {
        UserRoleInfo localUserInfo = UserRoleManager.Instance.userRoleInfo;

        // Without an equipped primary weapon, the local entry uses weapon id 0 and star 1; battle
        // power is truncated to int.
        GvERoomMemberUIInfo memInfo = new GvERoomMemberUIInfo()
        {
            icon = localUserInfo.srvData.icon,
            name = localUserInfo.srvData.name,
            playerId = localUserInfo.srvData.id,
            vipLv = localUserInfo.srvData.vip,
            fightPower = (int)localUserInfo.roleAttr.battlePower,
            fireForce = localUserInfo.GetRoleFire(),
            primaryWeaponId = localUserInfo.GetPrimaryWeapon() != null ? localUserInfo.GetPrimaryWeapon().props.weapon_id : 0,
            primaryWeaponStar = localUserInfo.GetPrimaryWeapon() != null ? localUserInfo.GetPrimaryWeapon().Star : 1,
            secondWeaponId = localUserInfo.srvData.secondary
        };
        return memInfo;
    }

    #endregion
}
