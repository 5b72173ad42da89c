/*
 * A table cell for one achievement. Refresh takes a player id and an Achivement from options 0 and
 * 1, then shows the title and icon and decides whether to show the new marker.
 */
using System.Collections.Generic;
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;

public class MedalHallItem : UITableCell
{
    public Image _icon;
    public Label _lbName;
    public Image _imgNew;
    public Label _lbNew;
    
    private int _playerId;
    private Achivement _data;
    
    public override void Init()
    {
     
    }

    public override void Refresh(params object[] options)
    {
        _playerId = (int) options[0];
        _data = (Achivement) options[1];
        RefreshUI();
    }

    void RefreshUI()
    {
        if (_data != null)
        {
            _lbName.Key = _data.title;
            _icon.overrideSprite = ResUtil.GetAchievementIcon(_data.icon);
            _imgNew.gameObject.SetActive(false);
            // The new marker appears only when IsPlayerId accepts the id and the achievement id is
            // a key in NewMedallArray. For any other id it stays hidden.
            if (UserRoleManager.Instance.IsPlayerId(_playerId))
            {
                Dictionary<int, int> newMedallDic = UserRoleManager.Instance.userRoleInfo.NewMedallArray;
                if (newMedallDic.ContainsKey(_data.id))
                {
                    _imgNew.gameObject.SetActive(true);
                }
            }
        }
    }
}
