/*
 * Fills one row of the detailed ranking list. Refresh takes the rank type, list mode, entry and
 * rank number, and passes the entry to the embedded RankItemWidget for the icon and rank badge. It
 * then fills name, score, weapon and buttons by friend rules or by zone rules. Friend rows can
 * send ep to that friend through an HTTP request whose success or failure rebuilds the row, while
 * the player's own row shows an on/off marker that follows the player module status event. Pending
 * request ids and the event listener are released in OnDestroy.
 */
using System.Collections.Generic;
using LitJson;
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;

public class RankItem1Widget :UITableCell
{
    public RankItemWidget   _player;
    public Text             _name;
    public Text             _score;
    public Text             _pName;
    public Image            _weaponIcon;
    public Button           _sendBtn;
    public Button           _addBtn;
    public Image            _arrowBg;
    public Image            _timeBg;
    public TimeCountDown    _timeCountDown;
    public Image            _offBg;
    public Sprite           _offSpr;
    public Sprite           _onSpr;
    public Image            _weaponColor;

    RankType                    _type;
    RankListMode                _mode;
    RankItem                    _data;
    /// <summary>
    /// Ep timestamp and ep flag of the shown row, reset on every Refresh; SendToFriendEp sends
    /// nothing unless _epOn is 1.
    /// </summary>
    int                         _epTime;
    int                         _epOn;
    bool                        _isPlayer;
    bool                        _isRegEvent;
    /// <summary>
    /// Ids returned by HttpManager.SendInBackground, collected so OnDestroy can abort the requests
    /// still listed.
    /// </summary>
    List<int>                   _requestIds = new List<int>();
    int                         _rank;

    /// <summary>
    /// Every optional element starts hidden so RefreshFriend only switches on what the current row
    /// needs; a cell refreshed with a new entry would otherwise keep elements shown for the
    /// previous one.
    /// </summary>
    private void HideAllObject()
    {
        _pName.gameObject.SetActive(false);
        _weaponIcon.gameObject.SetActive(false);
        _sendBtn.gameObject.SetActive(false);
        _addBtn.gameObject.SetActive(false);
        _arrowBg.gameObject.SetActive(false);
        _timeBg.gameObject.SetActive(false);
        _offBg.gameObject.SetActive(false);
        _weaponColor.gameObject.SetActive(false);
    }

    void Awake()
    {
	
    }


    void OnDestroy()
    {
        EventDispatcher.UnRegEvent(DataEventDef.Data_PlayerModuleStatus_Change, OnStateDataChanged);

        if (HttpManager.Instance != null)
        {
            HttpManager.Instance.AbortRequests(_requestIds);
        }
    }

    /// <summary>
    /// options[0] is the id of the changed module status; only Ep_Open affects the row, by updating
    /// the on/off sprite.
    /// </summary>
    object[] OnStateDataChanged(bool hasCallback, object[] options)
    {
        int id = (int)options[0];

        if (id == (int)PlayerModuleStatus_Flag_Id.Ep_Open)
        {
            RefreshEp();
        }

        return null;
    }

    public override void Init()
    {

    }


    /// <summary>
    /// options must be, in order, RankType, RankListMode, RankItem and the int rank, as
    /// RankWidget.RefreshDetail passes them. The listener is removed first because RefreshFriend
    /// adds it back only when the row is the player's own.
    /// </summary>
    public override void Refresh(params object[] options)
    {
        EventDispatcher.UnRegEvent(DataEventDef.Data_PlayerModuleStatus_Change, OnStateDataChanged);

        base.Refresh(options);
        _type = (RankType)options[0];
        _mode = (RankListMode)options[1];
        _data = (RankItem)options[2];
        _epTime = 0;
        _epOn = 1;
        _rank = (int) options[3];
        RefreshUI();

    }

    public void RefreshUI()
    {
        if(_data!=null)
        {
            _player.Refresh(_type,_data,_rank);

            HideAllObject();
            _isPlayer = UserRoleManager.Instance.IsPlayerId(_data.id);
            if (_type == RankType.friend)
            {
                RefreshFriend();
            }
            else
            {
                RefreshZone();
            }
        }
       
    }

    /// <summary>
    /// For a friend the click sends ep to that friend; on the player's own row it calls
    /// UserRoleManager.SendEpSetToServer instead.
    /// </summary>
    public void OnClickSend()
    {
        if(!_isPlayer)
        {
            SendToFriendEp();
        }
        else
        {
            UserRoleManager.Instance.SendEpSetToServer();
        }
        
    }

    public void OnClickAddFriend()
    {
        Dictionary<string, string> paras = new Dictionary<string, string>();
        paras.Add( "id", _data.id.ToString() );
        // On success only the float064 alert is shown; the row itself is not changed.
        HttpManager.Instance.SendPopError(UIURLDefs.FriendRequest, "post", paras, (JsonData data) => {

            Debug.Log( "add friend: " + data.ToJson() );

            HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float064"));

        }, null , null );
    }

    /// <summary>
    /// Recommended strangers open nothing; the player's row opens CommandoPage and other rows open
    /// FriendCommandoPage with the entry id.
    /// </summary>
    public void OnClickInfo()
    {
        if(!_isPlayer && _data._rankScoreType== RankScoreType.recommend)
        {
            return;
        }

        if(_isPlayer)
        {
            PageManager.Instance.GoPage("CommandoPage", TeamMemberType.Player);
        }
        else
        {
            PageManager.Instance.GoPage("FriendCommandoPage", TeamMemberType.Player, _data.id);
        }
    }

    /// <summary>
    /// Non-player rows read cached data from the friend list, or from the recommend list for
    /// recommended entries; if nothing is cached, name and score are blanked and every other
    /// element stays hidden.
    /// </summary>
    private void RefreshFriend()
    {

        if (!_isPlayer)
        {
            FriendInfo FriendInfo = null;
            if (_data._rankScoreType !=RankScoreType.recommend)
            {
                FriendInfo = FriendManager.Instance.GetFriendInfo(_data.id);
            }   
            else
            {
                FriendInfo = FriendManager.Instance.GetRecommendFriendInfo(_data.id);
            }
            
            if (FriendInfo == null)
            {
                _name.text = string.Empty;
                _score.text = string.Empty;

                return;
            }

            // In challenge and cooperation modes, prevWeek rows show the top013 text with resv1,
            // old rows the top014 text with resv2, and current-week rows the raw score. In other
            // modes the score is prefixed with the localized name of the friend's PvP rank level
            // when that level exists.
            string score = _data.score.ToString();
            if(_mode == RankListMode.challenge || _mode == RankListMode.cooperation)
            {
                RankItem item = _data as RankItem;

                if(item != null)
                {
                    if(_data._rankScoreType == RankScoreType.prevWeek)
                    {
                        score = string.Format("{0} {1}", Localization.Instance.GetText("top013"), item.resv1);
                    }
                    else if (_data._rankScoreType == RankScoreType.old)
                    {
                        score = string.Format("{0} {1}", Localization.Instance.GetText("top014"), item.resv2);
                    }
                }   
            }
            else
            {
                PvpRankLevel p = DAO<PvpRankLevel>.GetById(FriendInfo.InfoData.prl);

                if(p!=null)
                {
                    score = string.Format("{0} {1}", Localization.Instance.GetText(p.name), _data.score);
                }
            }

            _name.text = FriendInfo.InfoData.name;
            _score.text = score;

            _pName.gameObject.SetActive(true);
            _pName.text = FriendInfo.InfoData.p_name;

            _epTime = FriendInfo.InfoData.ep_time;
            _epOn = FriendInfo.InfoData.ep;

            Props wp = null;
            FriendWeaponData fwp = FriendInfo.InfoData.primary;

            if (fwp != null)
            {
                wp = StorageManager.Instance.GetProps(FriendInfo.InfoData.primary.weapon_id);
            }

            // Weapon tint and icon appear only for non-recommended rows whose primary weapon id
            // resolves to a prop; the tint comes from the weapon's appraise star level.
            if (wp != null && _data._rankScoreType !=RankScoreType.recommend )
            {
                Color linecolor = ResUtil.GetLineColorByPropColor(WeaponData.GetWeaponColorWithStarLv(FriendInfo.InfoData.primary.appraise));
                _weaponColor.gameObject.SetActive(true);
                _weaponColor.color = linecolor;

                Sprite wsp = ResUtil.GetWeaponSmallIconById(FriendInfo.InfoData.primary.weapon_id);
                _weaponIcon.sprite = wsp;
                _weaponIcon.gameObject.SetActive( true );
            }

            if (_data.id != 100)
            {
                // Recommended rows get only the add-friend button. Others get the send button plus
                // one ep marker: with ep 1 and a positive ep_time a countdown runs and is replaced
                // by the arrow when it ends, with ep 1 and no time the arrow shows at once, and
                // otherwise the off marker shows.
                if (_data._rankScoreType != RankScoreType.recommend)
                {
                    _sendBtn.gameObject.SetActive(true);
                    if (FriendInfo.InfoData.ep == 1) 
                    {
                        if (FriendInfo.InfoData.ep_time > 0)
                        {
                            _timeBg.gameObject.SetActive( true );
                            _timeCountDown.Init(FriendInfo.InfoData.ep_time, 10800, TimeDisplayType.h_m_s, () =>
                             {
                                 _arrowBg.gameObject.SetActive(true);
                                _timeBg.gameObject.SetActive(false);
                            });
                        }
                        else
                        {
                            _arrowBg.gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        _offBg.gameObject.SetActive(true);
                    }
                }
                else
                {
                    _addBtn.gameObject.SetActive( true );
                }
                
            }
        }
        else
        {
            // Registered only for the player's own row so its ep marker follows status changes;
            // Refresh removes it again.
            EventDispatcher.RegEvent(DataEventDef.Data_PlayerModuleStatus_Change, OnStateDataChanged);
            _isRegEvent = true;

            UserRoleInfo roleInfo = UserRoleManager.Instance.userRoleInfo;
            _name.text = roleInfo.srvData.name;

            string score = _data.score.ToString();

            if (_mode == RankListMode.challenge || _mode == RankListMode.cooperation)
            {
                RankItem item = _data as RankItem;

                if (item != null)
                {
                    if (_data._rankScoreType == RankScoreType.prevWeek)
                    {
                        score = string.Format("{0} {1}", Localization.Instance.GetText("top013"), item.resv1);
                    }
                    else if (_data._rankScoreType == RankScoreType.old)
                    {
                        score = string.Format("{0} {1}", Localization.Instance.GetText("top014"), item.resv2);
                    }
                }
            }
            else
            {
                PvpRankLevel p = DAO<PvpRankLevel>.GetById(roleInfo.srvData.rankData.pvpRank);

                if (p != null)
                {
                    score = string.Format("{0} {1}", Localization.Instance.GetText(p.name), _data.score);
                }
            }

            _score.text = score;

            _pName.gameObject.SetActive(true);
            _pName.text = string.Empty;


            WeaponData weaponData = StorageManager.Instance.GetWeaponData(roleInfo.srvData.primary);

            if (weaponData != null)
            {
                Color linecolor = ResUtil.GetLineColorByPropColor(weaponData.GetWeaponColor());
                _weaponColor.gameObject.SetActive(true);
                _weaponColor.color = linecolor;

                Sprite wsp = ResUtil.GetWeaponSmallIconById(weaponData.weaponInfo.id);
                _weaponIcon.sprite = wsp;
                _weaponIcon.gameObject.SetActive(true);
            }
            // The player's row always shows the send button and the off marker, and RefreshEp then
            // picks that marker's sprite.
            _epTime = 0;
            _sendBtn.gameObject.SetActive(true);
            _offBg.gameObject.SetActive(true);
            RefreshEp();
        }
    }

    /// <summary>
    /// _epOn stays 1 when no Ep_Open status exists; otherwise it takes status.int1, and only a
    /// value of 1 selects the on sprite.
    /// </summary>
    private void RefreshEp()
    {
        _epOn = 1;
        PlayerModuleStatus status = UserRoleManager.Instance.GetPlayerModuleStatus( (int) PlayerModuleStatus_Flag_Id.Ep_Open );

        if (status != null)
        {
            _epOn = status.int1;
        }

        if (_epOn == 1)
        {
            _offBg.overrideSprite = _onSpr;
        }
        else
        {
            _offBg.overrideSprite = _offSpr;
        }
    }

    /// <summary>
    /// Zone rows use the zone friend cache. Only pk mode prefixes the score with the rank level
    /// name, and a missing entry blanks both texts.
    /// </summary>
    private void RefreshZone()
    {
        RankItem rankItem = _data as RankItem;
        FriendInfo FriendInfo = FriendManager.Instance.GetRankZoneFriendInfo(rankItem.id);

        if (FriendInfo != null)
        {
            _name.text = FriendInfo.InfoData.name;

            string score = _data.score.ToString();

            if (_mode == RankListMode.pk)
            {
                PvpRankLevel p = DAO<PvpRankLevel>.GetById(FriendInfo.InfoData.prl);

                if (p != null)
                {
                    score = string.Format("{0} {1}", Localization.Instance.GetText(p.name), _data.score);
                }
            }

            _score.text = score;
        }
        else
        {
            _name.text = string.Empty;
            _score.text = string.Empty;
        }
    }

    /// <summary>
    /// For friend rows _epOn holds the friend's ep flag, so any value other than 1 shows the
    /// float061 alert and sends nothing.
    /// </summary>
    private void SendToFriendEp()
    {
        if (_epOn != 1)
        {
            HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float061"));
            return;
        }

        _epTime = (int)TimeUtil.GetLocalTS();
        Dictionary<string, string> paras = new Dictionary<string, string>();
        paras.Add("id", _data.id.ToString());
        
        // Both error callbacks end in OnSendFriendEpFail. The returned id goes into _requestIds so
        // a send still pending is aborted when the row is destroyed.
        int rid = HttpManager.Instance.SendInBackground(UIURLDefs.FriendEp, "post", paras, (data) =>
        {
            Debug.Log("send friend ep: " + data.ToJson());

            OnSendFriendEpSucc(data);

        }, (ec) =>
        {
            OnSendFriendEpFail();

        }, (ec) =>
        {
            OnSendFriendEpFail();
        });

        _requestIds.Add(rid);
    }
    
    /// <summary>
    /// The server's id and time are written into the cached FriendInfo, so this and later refreshes
    /// start the countdown from that time. The float062 alert shows for every rank type, not only
    /// friend rows.
    /// </summary>
    private void OnSendFriendEpSucc(JsonData data)
    {
        if (_type == RankType.friend)
        {
            int id = (int)data["id"];
            int ep_ts = (int)data["time"];
            FriendInfo FriendInfo = FriendManager.Instance.GetFriendInfo(id);
            FriendInfo.InfoData.ep_time = ep_ts;

            _epTime = ep_ts;
            RefreshUI();
        }

        HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float062"));
    }

    /// <summary>
    /// Redraws the row from cached data, which the failed send left unchanged, then shows the
    /// float059 alert.
    /// </summary>
    private void OnSendFriendEpFail()
    {
        RefreshUI();
        HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float059"));
    }
}
