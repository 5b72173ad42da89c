/*
 * A pager over VIP levels that shows one level's description, number, gift label and reward
 * button. Init must run before Start: it stores the level list, sets _vipId to 1 and decodes
 * per-level flags from module status 1, and Start then draws the first page. Arrow clicks only
 * play a move animation. The level changes when the move-out event sent by VipAniEvent arrives,
 * clamped to 1.._maxVipId. Diamond changes and module status changes with id 1 decode the flags
 * again and redraw.
 */
using System.Collections.Generic;
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;

public class VipWidget : MonoBehaviour
{
    public UIAniAgent _moveAni;

    public Label _title;

    public NumWidget _vipNum;

    public Button _leftBtn;
    public Button _rightBtn;

    public Button _rewardBtn;
    public Image _rewardBtnDis;

    public Label _lbItem;

    private List<VipLevel> _vipLevels;

    private int _vipId;
    private int _maxVipId;

    private int[] _states;

    /// <summary>
    /// OnDestroy removes these same four handlers, so the dispatcher stops calling this widget once
    /// it is destroyed.
    /// </summary>
    void Awake()
    {
        EventDispatcher.RegEvent(UIEventKeyDef.UI_SP_VipMoveLeftOut_Event, OnLeftMoveOut);
        EventDispatcher.RegEvent(UIEventKeyDef.UI_SP_VipMoveRightOut_Event, OnRightMoveOut);
        EventDispatcher.RegEvent(DataEventDef.Data_DiamondChanged, OnDataChanged);
        EventDispatcher.RegEvent(DataEventDef.Data_PlayerModuleStatus_Change, OnStateDataChanged);
    }

    void OnDestroy()
    {
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_SP_VipMoveLeftOut_Event, OnLeftMoveOut);
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_SP_VipMoveRightOut_Event, OnRightMoveOut);
        EventDispatcher.UnRegEvent(DataEventDef.Data_DiamondChanged, OnDataChanged);
        EventDispatcher.UnRegEvent(DataEventDef.Data_PlayerModuleStatus_Change, OnStateDataChanged);
    }

    private object[] OnDataChanged(bool hasCallback, object[] options)
    {
        UpdataData();
        RefreshUI();
        return null;
    }

    private object[] OnStateDataChanged(bool hasCallback, object[] options)
    {

        // Only status id 1 is the one UpdataData decodes, so all other ids are ignored.
        int statusId = (int)options[0];
        if (statusId == 1)
        {
            UpdataData();
            RefreshUI();
        }
        return null;
    }

    private object[] OnLeftMoveOut(bool hasCallback, object[] options)
    {
        _vipId--;
        if (_vipId < 1)
        {
            _vipId = 1;
        }
        RefreshUI();
        return null;
    }

    private object[] OnRightMoveOut(bool hasCallback, object[] options)
    {
        _vipId++;
        if (_vipId > _maxVipId)
        {
            _vipId = _maxVipId;
        }
        RefreshUI();
        return null;
    }

    public void Init(List<VipLevel> levels)
    {
        _vipId = 1;
        _vipLevels = levels;
        // The page count is the last entry's id, and _states is sized to it. Lookups by _vipId - 1
        // expect ids 1..n in list order.
        _maxVipId = _vipLevels[_vipLevels.Count-1].id;
        _states = new int[_maxVipId];

        UpdataData();
    }

    void Start()
    {
        RefreshUI();
    }

    public void UpdataData()
    {
        PlayerModuleStatus status = UserRoleManager.Instance.GetPlayerModuleStatus(1);
        if (status != null)
        {
            int value = status.int1;
            for (int i = 0; i < _states.Length; i++)
            {
                // Bit i holds the flag for level i + 1. For example, int1 = 5 (binary 101) with
                // three levels gives [1,0,1].
                _states[i] = value & 1;
                value >>= 1;
            }
        }
        else
        {

            // With no status record all flags are 0, so every reached level shows its reward
            // button.
            for (int i = 0; i < _states.Length; i++)
            {
                _states[i] = 0;
            }
        
        }
    }

    public void RefreshUI()
    {
        if (_vipId == 1)
        {
            _leftBtn.gameObject.SetActive(false);
            _rightBtn.gameObject.SetActive(true);
        }
        else if (_vipId == _maxVipId)
        {
            _leftBtn.gameObject.SetActive(true);
            _rightBtn.gameObject.SetActive(false);
        }
        else
        {
            _leftBtn.gameObject.SetActive(true);
            _rightBtn.gameObject.SetActive(true);
        }
        _vipNum.SetNum(_vipId);
        _title.Text = Localization.Instance.GetText(_vipLevels[_vipId - 1].desc);

        // A reached level with flag 0 shows the button, and a set flag hides it. An unreached
        // level shows the button with the disabled overlay on top.
        if (UserRoleManager.Instance.userRoleInfo.srvData.vip >= _vipId)
        {
            _rewardBtnDis.gameObject.SetActive(false);
            if (_states[_vipId - 1] == 0)
            {
                _rewardBtn.gameObject.SetActive(true);
            }
            else
            {
                _rewardBtn.gameObject.SetActive(false);
            }
        }
        else
        {
            _rewardBtn.gameObject.SetActive(true);
            _rewardBtnDis.gameObject.SetActive(true);
        }

        _lbItem.gameObject.SetActive(true);

        // Two-digit zero padding: level 7 gives "vipgift007" and level 12 gives "vipgift012".
        _lbItem.Key = string.Format("vipgift0{0:00}", _vipId);


    }

    public void OnClickLeft()
    {
        _moveAni.Play("VipLeftAni");
    }

    public void OnClickRight()
    {
        _moveAni.Play("VipRightAni");
    }

    public void OnClickReward()
    {
        // _vipId becomes options[0], which VipRewardsPopPage.Init reads as the level id.
        PageManager.Instance.PopPage("VipRewardsPopPage",_vipId);
    }


}
