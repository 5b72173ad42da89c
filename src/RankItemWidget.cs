/*
 * Draws the player icon, VIP label and rank badge for one ranking entry. Refresh takes the rank
 * type, entry and rank number. RefreshUI then looks up the icon and VIP level from the player's
 * own data, the friend or recommend cache, or the zone cache, and RefreshInfo renders them. A
 * click raises UI_RW_ShowDetail, which RankWidget answers by showing the detailed list.
 */
using DG.Tweening;
using Ixvovik;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class RankItemWidget : UITableCell
{
    public PlayerIconWidget _playerIconWidget;
    public Text _topNum;
    public Image _topBg;

    public Text _topNum1;

    public Text _vipTxt;
    public Image _vipBgImg;

    public Sprite _top1;
    public Sprite _top2;
    public Sprite _top3;
    public Sprite _topOther;

    RankType _type;
    RankItem _data;
    int _rank;
    public override void Init()
    {
    }
    /// <summary>
    /// options are, in order, RankType, RankItem and the int rank, as both RankWidget.RefreshTop
    /// and RankItem1Widget pass them.
    /// </summary>
    public override void Refresh(params object[] options)
    {
        base.Refresh(options);
        _type = (RankType)options[0];
        _data = (RankItem)options[1];
        _rank = (int)options[2];

        RefreshUI();

    }

    public void OnClick()
    {
        EventDispatcher.SendEvent(UIEventKeyDef.UI_RW_ShowDetail);
    }

    public void RefreshUI()
    {
        if(_data!=null)
        {
            if(_type == RankType.friend)
            {
                bool isPlayer = UserRoleManager.Instance.IsPlayerId(_data.id);

                if(!isPlayer)
                {
                    FriendInfo fi = null;

                    if (_data._rankScoreType != RankScoreType.recommend)
                    {
                        fi = FriendManager.Instance.GetFriendInfo(_data.id);
                    }
                    else
                    {
                        fi = FriendManager.Instance.GetRecommendFriendInfo(_data.id);
                    }

                    // An entry missing from the cache still gets a badge, with an empty icon name
                    // and no VIP label.
                    if (fi != null)
                    {
                        RefreshInfo(_rank, fi.InfoData.icon, fi.InfoData.vip);
                    }
                    else
                    {
                        RefreshInfo(_rank, string.Empty, 0);
                    }
                }
                else
                {
                    UserRoleSrvData data = UserRoleManager.Instance.userRoleInfo.srvData;
                    RefreshInfo(_rank, data.icon, data.vip);
                }
                
            }
            else
            {
                RankItem item = _data as RankItem;
                FriendInfo fi = FriendManager.Instance.GetRankZoneFriendInfo(_data.id);

                if (fi != null)
                {
                    RefreshInfo(_rank, fi.InfoData.icon, fi.InfoData.vip);
                }
                else
                {
                    RefreshInfo(_rank, string.Empty, 0);
                }
            }
        }
       
    }

    /// <summary>
    /// A lv above 0 shows the charge008 text formatted with the level. Ranks above 3 show the
    /// number in _topNum1 over _topOther, and ranks 1 to 3 show it in _topNum over the matching
    /// medal sprite. A rank of 0 or below takes the second path but leaves the current sprite in
    /// place.
    /// </summary>
    private void RefreshInfo(int rank, string icon, int lv)
    {
        _playerIconWidget.Refresh(icon, -1);
        if (lv > 0)
        {
            _vipTxt.gameObject.SetActive(true);
            _vipBgImg.gameObject.SetActive(true);
            _vipTxt.text = string.Format(Localization.Instance.GetText("charge008"), lv);
        }
        else
        {
            _vipTxt.gameObject.SetActive(false);
            _vipBgImg.gameObject.SetActive(false);
        }

        if (rank > 3)
        {
            _topBg.gameObject.SetActive(true);
            _topNum1.gameObject.SetActive(true);
            if (_topOther != null)
            {
                _topBg.overrideSprite = _topOther;
            }

            _topNum1.text = rank.ToString();
           
        }
        else
        {
            _topBg.gameObject.SetActive(true);
            _topNum1.gameObject.SetActive(false);
            _topNum.text = rank.ToString();
            Sprite sp = null;
            if (rank == 1) sp = _top1;
            if (rank == 2) sp = _top2;
            if (rank == 3) sp = _top3;

            if (sp != null)
            {
                _topBg.overrideSprite = sp;
            }
        }
    }
}
