/*
 * Server selection popup with a row of tab buttons. Button 0 shows the last login server and the
 * player's own servers; every other button shows the servers whose region id equals the button
 * index. Init builds all server widgets once, and tab switches only change the button highlight
 * and which widgets are active. Picking a running server sends UI_EP_ServerSelected with its id
 * and closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;
using System.Collections.Generic;

public class SelectServerPopPage : PopPageBase
{
    [Header("----- Common -----")]
    public Button[] regionServerBtns;
    public Sprite normalBtnSprite;
    public Sprite lightBtnSprite;

    public GameObject serverSelectWidgetPrefab;

    [Header("----- My Server Info -----")]
    public GameObject myServerInfoObj;
    public ServerSelectWidget myLastLoginServer;
    public RectTransform myServersContent;
    public GridLayoutGroup myServersGrid;
    public Label recommendTip;
    private List<ServerSelectWidget> _myServerWidgetList = new List<ServerSelectWidget>();

    [Header("----- Region Server Info -----")]
    public GameObject regionServerInfoObj;
    public RectTransform regionServersContent;
    public GridLayoutGroup regionServersGrid;
    private List<ServerSelectWidget> _regionServerWidgetList = new List<ServerSelectWidget>();

    /// <summary>
    /// -1 means there is no earlier tab to un-highlight; tags index regionServerBtns directly.
    /// </summary>
    private int _preSelectBtnTag;
    private int _curSelectBtnTag;
    private bool _isFirstLogin = true;

    public override void Init(params object[] options)
    {
        base.Init(options);

        // Set before RefreshData, because RefreshData moves a first-login player to tab 1 and that
        // change must not be overwritten.
        _preSelectBtnTag = -1;
        _curSelectBtnTag = 0;

        RefreshData();
        RefreshUI();
    }

    /// <summary>
    /// index is the button tag, from 0 to regionServerBtns.Length - 1; clicking the current tab
    /// makes both tags equal, and the tab still ends up highlighted because the light sprite is set
    /// last.
    /// </summary>
    public void RegionBtnClicked(int index)
    {
        _preSelectBtnTag = _curSelectBtnTag;
        _curSelectBtnTag = index;

        RefreshUI();
    }

    public void CloseBtnClicked()
    {
        Close();
    }

    private void OnServerWidgetSelected(ServerInfo sInfo)
    {
        Debug.Log(sInfo.serverName);

        EventDispatcher.SendEvent(UIEventKeyDef.UI_EP_ServerSelected, sInfo.serverId);
        this.Close();
    }

    private void RefreshData()
    {
        ServerInfo myLastLoginServerInfo = LoginManager.Instance.GetLastLoginServer();
        // With no last login server, the player is treated as first-login and starts on the first
        // region tab.
        if (myLastLoginServerInfo != null)
        {
            myLastLoginServer.Init(myLastLoginServerInfo);
            myLastLoginServer.clickCallback = OnServerWidgetSelected;
            _isFirstLogin = false;
        }
        else
        {
            _isFirstLogin = true;
            _curSelectBtnTag = 1;
        }

        List<int> myServerList = LoginManager.Instance.GetMyServerList();
        for (int i = 0; i < myServerList.Count; ++i)
        {
            ServerInfo serverInfo = LoginManager.Instance.GetServerInfoById(myServerList[i]);
            // Ids with no known server info are skipped.
            if (serverInfo == null)
                continue;

            GameObject tempGo = GameObject.Instantiate(serverSelectWidgetPrefab);
            tempGo.transform.SetParent(myServersContent, false);

            ServerSelectWidget widget = tempGo.GetComponent<ServerSelectWidget>();
            widget.Init(serverInfo);
            widget.clickCallback = OnServerWidgetSelected;
            _myServerWidgetList.Add(widget);
        }

        Dictionary<int, ServerInfo> allServerInfos = LoginManager.Instance.GetAllServerInfos();
        foreach (KeyValuePair<int, ServerInfo> info in allServerInfos)
        {
            GameObject tempGo = GameObject.Instantiate(serverSelectWidgetPrefab);
            tempGo.transform.SetParent(regionServersContent, false);
            
            ServerSelectWidget widget = tempGo.GetComponent<ServerSelectWidget>();
            widget.Init(info.Value);
            widget.clickCallback = OnServerWidgetSelected;
            _regionServerWidgetList.Add(widget);
        }
    }

    private void RefreshUI()
    {
        if (_preSelectBtnTag != -1)
        {
            regionServerBtns[_preSelectBtnTag].image.overrideSprite = normalBtnSprite;
        }
        regionServerBtns[_curSelectBtnTag].image.overrideSprite = lightBtnSprite;

        if (_curSelectBtnTag == 0)
        {
            myServerInfoObj.SetActive(true);
            // The last-login widget and the recommend tip stay hidden for first-login players.
            myLastLoginServer.gameObject.SetActive(!_isFirstLogin);
            recommendTip.gameObject.SetActive(!_isFirstLogin);

            regionServerInfoObj.SetActive(false);

            // Rows are half the count rounded up, so 5 servers give 3 rows.
            ResetContentRect(myServersContent, myServersGrid, Mathf.CeilToInt(_myServerWidgetList.Count / 2f));
        }
        else
        {
            
            myServerInfoObj.SetActive(false);

            regionServerInfoObj.SetActive(true);

            int index = GetRegionIdBySelectBtnTag(_curSelectBtnTag);
            int count = 0;
            // Widgets outside the chosen region are hidden, and only the visible ones count toward
            // the height.
            for (int i = 0; i < _regionServerWidgetList.Count; ++i)
            {
                if (_regionServerWidgetList[i].GetRegionId() == index)
                {
                    _regionServerWidgetList[i].gameObject.SetActive(true);
                    count++;
                }
                else
                {
                    _regionServerWidgetList[i].gameObject.SetActive(false);
                }
            }

            ResetContentRect(regionServersContent, regionServersGrid, Mathf.CeilToInt(count / 2f));
        }
    }

    //Tag值和RegionId一样
    private int GetRegionIdBySelectBtnTag(int tag)
    {
        return tag;
    }

    /// <summary>
    /// Keeps the current width and sets the height to rows times cell height plus spacing; for
    /// example, 3 rows at 80 plus 10 give 270.
    /// </summary>
    private void ResetContentRect(RectTransform content, GridLayoutGroup grid, int count)
    {
        float width = content.rect.width;
        float height = count * (grid.cellSize.y + grid.spacing.y);
        content.sizeDelta = new Vector2(width, height);
    }
}
