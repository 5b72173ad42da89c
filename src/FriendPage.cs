/*
 * Drives the friends screen with three tabs: a Facebook panel, an in-game friend list with an
 * add-by-id box, and incoming requests. On entry it refreshes both friend panels, sets the
 * requests red dot and selects tab 0. Lists are rebuilt by destroying every row under a container,
 * instantiating one prefab per id from FriendManager and regrowing the container to the grid
 * height. The requests tab fetches from the server first and rebuilds in the callback. While the
 * page is enabled, dispatcher events refresh the friend lists or the requests tab.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using LitJson;
using Ixvovik;

public class FriendPage : PageBase 
{
    public TapBarWidget tapBarWidget;

    /// <summary>
    /// Values follow tab indices: casting 0, 1, 2 in OnClickTapBar gives facebook, game, invites.
    /// </summary>
    public enum TapBarType
    {
        facebook,
        game,
        invites,
    }

    [Header("----- facebook -----")]
    public GameObject _facebookGo;
    public Text _facebookCount;
    public RectTransform _facebookRt;
    public Button _facebookBtn;
    public Button _fbInviteBtn;
    [Header("----- game -----")]
    public GameObject _gameGo;
    public Text _gameCount;
    public RectTransform _gameRt;
    public InputField _idInput;
    [Header("----- invites -----")]
    public GameObject _invitesGo;
    public RectTransform _invitesRt;
    public Image _invitesRedImg;

    /// <summary>
    /// Current tab; OnStateDataChanged reads it to choose between rebuilding the requests list and
    /// only updating the red dot.
    /// </summary>
    TapBarType _tapType;

    #region Event

    void OnEnable()
    {
        EventDispatcher.RegEvent(UIEventKeyDef.UI_FP_Refresh, OnRefresh);
        EventDispatcher.RegEvent(DataEventDef.Data_PlayerModuleStatus_Change, OnStateDataChanged);
    }

    void OnDisable()
    {
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_FP_Refresh, OnRefresh);
        EventDispatcher.UnRegEvent(DataEventDef.Data_PlayerModuleStatus_Change, OnStateDataChanged);
    }

    void OnDestroy()
    {
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_FP_Refresh, OnRefresh);
        EventDispatcher.UnRegEvent(DataEventDef.Data_PlayerModuleStatus_Change, OnStateDataChanged);
    }
    #endregion

    #region overrided method

    protected override void OnEnter()
    {
        base.OnEnter();
        _tapType = TapBarType.facebook;
        RefreshFriendList();
        RefreshInviteRedImage();
        // Panels and _tapType are set through the same handler a tab click uses, then the tab bar
        // widget is given index 0.
        OnClickTapBar(0, _facebookBtn);
        tapBarWidget.SetIndex(0);
    }

    protected override void OnExit()
    {
        base.OnExit();
        // Requires a CanvasGroup on _facebookGo; the panel is left fully transparent after exit.
        _facebookGo.GetComponent<CanvasGroup>().alpha = 0;
    }

    #endregion

    #region Event
    object[] OnStateDataChanged(bool hasCallback, object[] options)
    {
        // options[0] must hold a boxed int, or the unboxing cast throws.
        int type = (int)options[0];
        if (type == 5)
        {
            // On the requests tab the list is fetched again, which also updates the dot; on other
            // tabs only the dot changes.
            if (_tapType == TapBarType.invites)
            {
                RefreshInvitesList();
            }
            else
            {
                RefreshInviteRedImage();
            }
        }
        return null;
    }

    object[] OnRefresh(bool hasCallback, object[] options)
    {
        RefreshFriendList();
        return null;
    }

    #endregion

    #region UI controller

    public void OnClickTapBar(int idx, Button target)
    {
        if (idx == 0)
        {
            _facebookGo.SetActive(true);
            _gameGo.SetActive(false);
            _invitesGo.SetActive(false);
        }
        else if (idx == 1)
        {
            _facebookGo.SetActive(false);
            _gameGo.SetActive(true);
            _invitesGo.SetActive(false);
        }
        else if (idx == 2)
        {
            _facebookGo.SetActive(false);
            _gameGo.SetActive(false);
            _invitesGo.SetActive(true);
            RefreshInvitesList();
        }

        // Set for every index, including ones outside 0 to 2 that switch no panel.
        _tapType = (TapBarType)idx;
    }

    bool CheckAddFriend()
    {
        // An empty box shows an alert and stops; an id already among the friend records shows
        // another alert.
        if (_idInput.text == string.Empty)
        {
            HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float069"), false);
            return false;
        }
        int id = Convert.ToInt32(_idInput.text);
        if (FriendManager.Instance.GetFriendInfo(id) != null)
        {
            HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float071"), false);
            return false;
        }
        return true;
    }

    public void OnClickAddFriend()
    {
        if (!CheckAddFriend())
            return;

        SendAddFriend();
    }

    public void OnClickConnectFB()
    {
        FBManager.Instance.FBBind((int ec)=>{ if (ec == 0) { FacebookListRefresh(); } });
    }

    public void OnClickInviteFB()
    {
        TalkingDataUtils.SendInviteFriend("invite_friend");
        PageManager.Instance.PopPage("InviteFacebookFriendPage", new object[0]);
    }

    #endregion

    #region List refresh

    void RefreshFriendList()
    {
        FacebookListRefresh();
        GameListRefresh();
    }

    void FacebookListRefresh()
    {
        DestoryAllChild(_facebookRt);
        // Only the count is filled here: the connect button is shown while the invite button and
        // row container stay hidden, so this tab gets no rows.
        List<int> facebookIds = FriendManager.Instance.GetListWithType(FriendPlatformType.facebook);
        _facebookBtn.gameObject.SetActive(true);
        _fbInviteBtn.gameObject.SetActive(false);
        _facebookRt.gameObject.SetActive(false);
        
        _facebookCount.text = facebookIds.Count.ToString();
    }

    void GameListRefresh()
    {
        DestoryAllChild(_gameRt);
        List<int> gameIds = FriendManager.Instance.GetListWithType(FriendPlatformType.gamefriend);
        for (int i = 0; i < gameIds.Count; i++)
        {
            AddGame(gameIds[i]);
        }
        // With 7 game friends the label reads "7 / 100".
        _gameCount.text = string.Format("{0} / 100", gameIds.Count);
    }

    void RefreshInvitesList()
    {
        // Rows are rebuilt only after the server list arrives, so the tab keeps its previous rows
        // until then.
        FriendManager.Instance.SendRequestList(() =>
            {
                InvitesListRefresh();
                RefreshInviteRedImage();
            });
    }

    void InvitesListRefresh()
    {
        DestoryAllChild(_invitesRt);
        List<int> ids = FriendManager.Instance.RequestList;
        for (int i = 0; i < ids.Count; i++)
        {
            FriendRequestSrvData info = FriendManager.Instance.GetRequestInfo(ids[i]);
            // Type 0 uses the display-only row, type 1 the row with agree and neglect buttons; any
            // other type gets no row.
            if (info.type == 0)
                AddRequest1(info);
            else if (info.type == 1)
                AddRequest(info);
        }
    }

    #endregion

    #region RedImage controller

    void RefreshInviteRedImage()
    {
        _invitesRedImg.gameObject.SetActive(false);
        // The dot shows when status module 5 has int5 above zero; a missing status or zero hides
        // it.
        PlayerModuleStatus info = UserRoleManager.Instance.GetPlayerModuleStatus(5);
        if (info != null && info.int5 > 0)
        {
            _invitesRedImg.gameObject.SetActive(true);
        }
    }

    #endregion


    #region Widgets controller

    void DestoryAllChild(Transform tf)
    {
        // Destroy takes effect only at the end of the frame, so DetachChildren empties childCount
        // at once; otherwise old rows would be laid out and measured with the new ones.
        for (int i = 0; i < tf.childCount; i++)
        {
            Destroy(tf.GetChild(i).gameObject);
        }
        tf.DetachChildren();
    }

    void AddFacebook(int friendId)
    {
        FriendInfo info = FriendManager.Instance.GetFriendInfo(friendId);
        GameObject go = Instantiate(Resources.Load("Prefabs/UI/Widgets/FriendListItemWidget")) as GameObject;
        RectTransform rt = go.GetComponent<RectTransform>();
        // false keeps the prefab's local position and scale instead of preserving its world
        // placement under the new parent.
        rt.SetParent(_facebookRt, false);
        FriendListItemWidget lwt = go.GetComponent<FriendListItemWidget>();
        lwt.Init(info);
        // After each row the container height is reset to what the grid needs, so the content
        // grows with the list.
        float height = UiUtil.GetGridHeight(_facebookRt);
        _facebookRt.sizeDelta = new Vector2(_facebookRt.sizeDelta.x, height);
    }

    void AddGame(int friendId)
    {
        FriendInfo info = FriendManager.Instance.GetFriendInfo(friendId);
        GameObject go = Instantiate(Resources.Load("Prefabs/UI/Widgets/FriendListItemWidget")) as GameObject;
        RectTransform rt = go.GetComponent<RectTransform>();
        rt.SetParent(_gameRt, false);
        FriendListItemWidget lwt = go.GetComponent<FriendListItemWidget>();
        lwt.Init(info);
        float height = UiUtil.GetGridHeight(_gameRt);
        _gameRt.sizeDelta = new Vector2(_gameRt.sizeDelta.x, height);
    }

    void AddRequest(FriendRequestSrvData info)
    {
        // This prefab must carry FriendListItemWidget2, or GetComponent returns null and Init
        // throws.
        GameObject go = Instantiate(Resources.Load("Prefabs/UI/Widgets/FriendListItemWidget2")) as GameObject;
        RectTransform rt = go.GetComponent<RectTransform>();
        rt.SetParent(_invitesRt, false);
        FriendListItemWidget2 lwt = go.GetComponent<FriendListItemWidget2>();
        lwt.Init(info);
        float height = UiUtil.GetGridHeight(_invitesRt);
        _invitesRt.sizeDelta = new Vector2(_invitesRt.sizeDelta.x, height);
    }

    void AddRequest1(FriendRequestSrvData info)
    {
        GameObject go = Instantiate(Resources.Load("Prefabs/UI/Widgets/FriendListItemWidget3")) as GameObject;
        RectTransform rt = go.GetComponent<RectTransform>();
        rt.SetParent(_invitesRt, false);
        FriendListItemWidget3 lwt = go.GetComponent<FriendListItemWidget3>();
        lwt.Init(info);
        float height = UiUtil.GetGridHeight(_invitesRt);
        _invitesRt.sizeDelta = new Vector2(_invitesRt.sizeDelta.x, height);
    }


    #endregion


    #region Request

    void SendAddFriend()
    {
        Dictionary<string, string> paramDict = new Dictionary<string, string>();
        // The raw input text is sent as the id; on success an alert is shown and no list is
        // rebuilt.
        paramDict.Add("id", _idInput.text);
        HttpManager.Instance.SendPopError(UIURLDefs.FriendRequest, "post", paramDict, delegate(JsonData data)
        {
            Debug.Log("add friend: " + data.ToJson());
            HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float064"), false);
        });
    }
    #endregion
}
