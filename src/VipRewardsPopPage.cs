/*
 * A popup listing the rewards of one VIP level and letting the player claim them. Init reads the
 * level id from options[0], loads its VipLevel record and builds one VipRewardsItemWidget for each
 * filled reward slot. The claim button is enabled only once the player's VIP level reaches this
 * one. Claiming posts the id, and the popup closes when the reply callback runs.
 */
using System.Collections.Generic;
using UnityEngine;
using Ixvovik;
using DG.Tweening;
using LitJson;
using UnityEngine.UI;

public class VipRewardsPopPage : PopPageBase
{

    public RectTransform _vipItems;
    public GameObject _itemObj;
    public Label _lbTitle;
    public Button _btnClaim;
    public Image _btnDisable;
    private int _vipId;
    private VipLevel _vipLevel;

    public override void Init(params object[] options)
    {
        base.Init(options);
        _vipId = (int)options[0];
        _vipLevel = DAO<VipLevel>.GetById(_vipId);
        RefreshUI();
    }

    public void OnClickClose()
    {
        base.Close();
    }



    public void OnClickClaim()
    {
        SendPlayerVip();
    }


    private void RefreshUI()
    {
        _lbTitle.Text = string.Format(Localization.Instance.GetText("charge007"), _vipId);
        // For example, a player at VIP 3 gets an enabled button on level 3, but level 4 is
        // disabled and shows the overlay.
        if (UserRoleManager.Instance.userRoleInfo.srvData.vip >= _vipId)
        {
            _btnClaim.interactable = true;
            _btnDisable.gameObject.SetActive(false);
        }
        else
        {
            _btnClaim.interactable = false;
            _btnDisable.gameObject.SetActive(true);
        }
        if (_vipLevel != null)
        {

            // There are five fixed reward slots, and an item id of 0 or less marks a slot as
            // empty. If only item1 and item2 are set, two widgets are built.
            if (_vipLevel.item1_id > 0)
            {
                Add(_vipLevel.item1_id, _vipLevel.item1_rev_id, _vipLevel.item1_num);
            }

            if (_vipLevel.item2_id > 0)
            {
                Add(_vipLevel.item2_id, _vipLevel.item2_rev_id, _vipLevel.item2_num);
            }

            if (_vipLevel.item3_id > 0)
            {
                Add(_vipLevel.item3_id, _vipLevel.item3_rev_id, _vipLevel.item3_num);
            }

            if (_vipLevel.item4_id > 0)
            {
                Add(_vipLevel.item4_id, _vipLevel.item4_rev_id, _vipLevel.item4_num);
            }

            if (_vipLevel.item5_id > 0)
            {
                Add(_vipLevel.item5_id, _vipLevel.item5_rev_id, _vipLevel.item5_num);
            }
        }
    }


    private void Add(int id,int revId, int num)
    {
        GameObject tempObj = GameObject.Instantiate(_itemObj);
        RectTransform rect = tempObj.GetComponent<RectTransform>();
        // With worldPositionStays set to false, the copy keeps the prefab's local layout values
        // under _vipItems.
        rect.SetParent(_vipItems, false);
        VipRewardsItemWidget tempItem = tempObj.GetComponent<VipRewardsItemWidget>();
        tempItem.Init(id,revId, num);
    }


    private void SendPlayerVip()
    {
        Dictionary<string, string> header = new Dictionary<string, string>();
        header.Add("id", _vipId.ToString());
        // The callback closes the popup without inspecting the reply.
        HttpManager.Instance.SendPopError(UIURLDefs.PlayerVip, "post", header, (JsonData jd) =>
        {
            OnClickClose();
        });
    }

}
