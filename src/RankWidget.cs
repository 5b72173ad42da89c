/*
 * Hosts the ranking screen with two table views over the same RankManager data: a top list of
 * RankItemWidget cells and a detail list of RankItem1Widget cells. The area tab sets the rank type
 * and the mode tab sets the list mode. Each tab change, enable, friend change or login rebuilds
 * both tables. Playing RankShow or RankHide switches between the views and tells the owning
 * MainPage to show or hide the rank award.
 */
using DG.Tweening;
using Ixvovik;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class RankWidget : MonoBehaviour
{
    public MainPage _owner;

    [Header( "----- top -----" )]
    public UITableView _topTableView;

    [Header("----- Detail -----")]
    public UITableView _detaiTableView;

    [Header("----- Ani -----")]
    public UIAniAgent _aniAgent;

    public TapBarWidget _modeTapbar;
    public TapBarWidget _areaTapbar;

    public TimeCountDown _timeCountDown;

    RankType _type;
    RankListMode _subType;

    /// <summary>
    /// Listeners are added here and removed only in OnDestroy, so they keep firing while the widget
    /// is disabled; OnEnable refreshes again as well.
    /// </summary>
    void Awake()
    {
        EventDispatcher.RegEvent(UIEventKeyDef.UI_RW_Friend_Change, OnFriendChange);
        EventDispatcher.RegEvent(UIEventKeyDef.UI_RW_ShowDetail, OnShowDetail);
        EventDispatcher.RegEvent(UIEventKeyDef.UI_Login_Finish, OnLoginFinish);
        Refresh();
    }

    void OnDestroy()
    {
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_RW_Friend_Change, OnFriendChange);
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_RW_ShowDetail, OnShowDetail);
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_Login_Finish, OnLoginFinish);
    }

    object[] OnFriendChange(bool hasCallback, object[] options)
    {
        if (_type == RankType.friend)
        {
            Refresh();
        }

        return null;
    }

    object[] OnShowDetail(bool hasCallback, object[] options)
    {
        OnClickShowDetail();

        return null;
    }

    /// <summary>
    /// Resets to the friend list in challenge mode and moves both tab bars to their first tab
    /// before reloading.
    /// </summary>
    object[] OnLoginFinish(bool hasCallback, object[] options)
    {
        _type = RankType.friend;
        _subType = RankListMode.challenge;
        _modeTapbar.SetIndex(0);
        _areaTapbar.SetIndex(0);
        Refresh();

        return null;
    }

    void OnEnable()
    {
        Refresh();
    }

    void OnDisable()
    {
    }

    public void OnClickShowDetail()
    {
        PlayShowDetailAni();
        _owner.OnPlayShowRankAward();
    }

    public void OnClickShowTop()
    {
        PlayShowTopAni();
        _owner.OnPlayHideRankAward();
    }

    /// <summary>
    /// The tab index is cast straight to RankType, so tab order must match that enum. For the zone
    /// type, the tables reload only after the rank zone sync and the zone friend list request
    /// complete, whatever error code the latter returns.
    /// </summary>
    public void OnClickTapBarArea(int idx, Button target)
    {
        _type = (RankType)idx;

        if(_type == RankType.zone)
        {
            RankManager.Instance.SyncRankZone(()=>
            {
                FriendManager.Instance.SendGetListRankZone((ec) =>
                {
                    Refresh();
                });

            }, false);
        }
        else
        {
            Refresh();
        }
    }

    public void OnClickTapBarType(int idx, Button target)
    {
        _subType = (RankListMode)idx;
        Refresh();
    }

    public void OnAniEvent()
    {
    }

    private void PlayShowDetailAni()
    {
        _aniAgent.Play( "RankShow" );
    }

    private void PlayShowTopAni()
    {
        _aniAgent.Play( "RankHide" );
    }

    private void Refresh()
    {
        RefreshTop();
        RefreshDetail();
    }

    private void RefreshTop()
    {
        RankList l = RankManager.Instance.GetRankListData(_type, _subType);
        if (l == null)
            return;

        // Current-week entries come first, and friend lists then append previous-week, old and
        // recommended entries. The rank is position plus one, so with 8 current and 2
        // previous-week entries the first previous-week row gets rank 9.
        List<RankItem> tmpList = new List<RankItem>();

        for (int i = 0; i < l.currWeekList.Count; i++)
        {
            tmpList.Add(l.currWeekList[i]);
        }

        if (_type == RankType.friend)
        {
            for (int i = 0; i < l.prevWeekList.Count; i++)
            {
                tmpList.Add(l.prevWeekList[i]);
            }

            for (int i = 0; i < l.oldList.Count; i++)
            {
                tmpList.Add(l.oldList[i]);
            }

            for (int i = 0; i < l.recommendList.Count; i++)
            {
                tmpList.Add(l.recommendList[i]);
            }
        }


        // The callbacks keep this call's tmpList, so the table reads the list built here until the
        // next refresh; _type is read each time a cell is refreshed.
        _topTableView.CellTotalOfTable = () => { return tmpList.Count; };
        _topTableView.CellRefreshWithIndex = (cell, index) =>
        {
            RankItem item = tmpList[index];
            int rank = index + 1;
            cell.Refresh(_type, item, rank);
        };

        _topTableView.Reload();
    }

    private void RefreshDetail()
    {
        RankList l = RankManager.Instance.GetRankListData(_type, _subType );
        if (l == null)
            return;

        List<RankItem> tmpList = new List<RankItem>();

        for (int i = 0; i < l.currWeekList.Count; i++)
        {
            tmpList.Add(l.currWeekList[i]);
        }

        if (_type == RankType.friend)
        {
            for (int i = 0; i < l.prevWeekList.Count; i++)
            {
                tmpList.Add(l.prevWeekList[i]);
            }

            for (int i = 0; i < l.oldList.Count; i++)
            {
                tmpList.Add(l.oldList[i]);
            }

            for (int i = 0; i < l.recommendList.Count; i++)
            {
                tmpList.Add(l.recommendList[i]);
            }
        }


        _detaiTableView.CellTotalOfTable = () => { return tmpList.Count; };
        _detaiTableView.CellRefreshWithIndex = (cell, index) =>
        {
            RankItem item = tmpList[index];
            int rank = index + 1;
            // Detail cells also receive the list mode, matching the four options
            // RankItem1Widget.Refresh expects.
            cell.Refresh(_type, _subType, item, rank);
        };

        _detaiTableView.Reload();

        // The countdown restarts from the list's time on each refresh, and its end callback does
        // nothing.
        _timeCountDown.Init(l.time, 604800, TimeDisplayType.d_h_m_s, ()=>{
        });
    }
}
