/*
 * Displays one server's name and state icon, and forwards clicks to clickCallback, which the owner
 * assigns after Init.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Ixvovik;

public class ServerSelectWidget : WidgetBase
{
    public Image serverStateSign;
    public Label serverName;
    public Sprite[] stateIcons;

    public Action<ServerInfo> clickCallback;

    private ServerInfo _serverInfo;

    public override void Init(params object[] options)
    {
        _serverInfo = (ServerInfo)options[0];

        RefreshUI();
    }

    //ui callback
    public void WidgetClicked()
    {
        // State 0 shows a stopped-server alert instead of calling back; with a null callback the
        // click does nothing.
        if (_serverInfo.serverState == 0)
        {
            HudManager.Instance.PopSimpleAlertView("Server was stopped, Please select other server.", false);
        }
        else
        {
            if (clickCallback != null)
            {
                clickCallback(_serverInfo);
            }
        }
    }

    public int GetServerId()
    {
        if (_serverInfo != null)
        {
            return _serverInfo.serverId;
        }
        return 0;
    }

    /// <summary>
    /// Returns 0 when Init has not set a server, as GetServerId does.
    /// </summary>
    public int GetRegionId()
    {
        if (_serverInfo != null)
        {
            return _serverInfo.regionId;
        }
        return 0;
    }

    private void RefreshUI()
    {
        serverName.Text = _serverInfo.serverName;
        Debug.Log("serverState = " + _serverInfo.serverState);
        // serverState indexes stateIcons directly, so the array needs an entry for every state
        // value.
        serverStateSign.overrideSprite = stateIcons[_serverInfo.serverState];
    }
}
