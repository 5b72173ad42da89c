/*
 * Page for choosing the lansquenet for one slot. Init takes the slot type, fills the list widget
 * with every lansquenet and loads the record now in that slot. List cells broadcast selection
 * events; the page keeps the latest selected id and record, and shows the replace button only
 * while a selection is active. Compare opens LansquenetComparePopPage with the slot, the equipped
 * id and the selected id in that order. Replace checks the lansquenet slots for a duplicate and
 * then requests the change.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;

public class SelectLansquenetPage : PageBase
{
    public Button compareBtn;
    public Button replaceBtn;
    
    public Label equipedName;
    public Label selectedName;
    public Text equipedPower;
    public Text selectedPower;
    
    public LansListWidget lansListWidget;

    private SlotType _slotType = SlotType.Lans1;
    private int _selectedId;
    /// <summary>
    /// Mirrors the flag of the last selection event, so it is false after a deselect.
    /// </summary>
    private bool _isSelected;
    private LansquenetRoleInfo _equipedLansInfo;
    private LansquenetRoleInfo _selectedLansInfo;

    private void Start () {
		AttachEvent();
    }

    private void OnDestroy()
    {
        DetachEvent();
    }

    public override void Init(params object[] options)
    {
        _slotType = (SlotType)options[0];
        lansListWidget.Init(UILansquenetType.All);
        RefreshData();
        RefreshUI();
    }
    
    public void CompareBtnClicked()
    {
        // The equipped id is read fresh from UserRoleManager, not from _equipedLansInfo.
        PageManager.Instance.PopPage("LansquenetComparePopPage", _slotType, UserRoleManager.Instance.GetIdBySlotType(_slotType), _selectedId);
    }

    public void ReplaceBtnClicked()
    {
        // When the selected lansquenet is the same kind as the one in this slot, the duplicate
        // check is skipped. Otherwise a match with any of the three lansquenet slots blocks the
        // change with the float013 alert.
        if (_equipedLansInfo == null || _equipedLansInfo.lansBaseInfo.id != _selectedLansInfo.srvData.lansq_id)
        {
            LansquenetRoleInfo lansquenetRoleInfo = UserRoleManager.Instance.GetLansBySlotType(SlotType.Lans1);
            if (lansquenetRoleInfo != null && 
                _selectedLansInfo.srvData.lansq_id == lansquenetRoleInfo.srvData.lansq_id)
            {
                HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float013"), false);
                return;
            }

            lansquenetRoleInfo = UserRoleManager.Instance.GetLansBySlotType(SlotType.Lans2);
            if (lansquenetRoleInfo != null && _selectedLansInfo.srvData.lansq_id == lansquenetRoleInfo.srvData.lansq_id)
            {
                HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float013"), false);
                return;
            }
            
            lansquenetRoleInfo = UserRoleManager.Instance.GetLansBySlotType(SlotType.Lans3);
            if (lansquenetRoleInfo != null && _selectedLansInfo.srvData.lansq_id == lansquenetRoleInfo.srvData.lansq_id)
            {
                HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float013"), false);
                return;
            }
        }

        StorageManager.Instance.ReqLansquenetChange(_slotType, _selectedId, 
            (int selectId) =>
            {                
                HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float004"), false);
                // The selected kind speaks after the change; then the page closes back.
                LansquenetRoleInfo.LansSayUp(_selectedLansInfo.srvData.lansq_id);
                PageManager.Instance.Back();
            }, 
            (int errCode, string errMsg) =>
            {
                HudManager.Instance.PopSimpleAlertView(errCode + "\n" + errMsg, false);                
            });
    }

    private void AttachEvent()
    {
        EventDispatcher.RegEvent(UIEventKeyDef.UI_SLP_LansquenetSelected, OnLansquenetSelected);
    }

    private void DetachEvent()
    {
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_SLP_LansquenetSelected, OnLansquenetSelected);
    }

    private object[] OnLansquenetSelected(bool hasCallback, object[] options)
    {
        // Payload order is the selected flag, then the id, as sent by LansquenetItem.
        _isSelected = (bool)options[0];
        _selectedId = (int)options[1];

        if (_isSelected)
        {
            _selectedLansInfo = StorageManager.Instance.GetLansquenetData(_selectedId);
        }
        else
        {
            // A deselect clears the record but keeps the last _selectedId.
            _selectedLansInfo = null;
        }
        
        RefreshUI();
        return null;
    }

    private void RefreshData()
    {
        // Loaded only in Init, so the left side does not update while this page stays open.
        _equipedLansInfo = StorageManager.Instance.GetLansquenetData(UserRoleManager.Instance.GetIdBySlotType(_slotType));
    }
    
    private void RefreshUI()
    {
        if (_isSelected)
        {
            replaceBtn.gameObject.SetActive(true);
        }
        else
        {
            replaceBtn.gameObject.SetActive(false);
        }

        if (_equipedLansInfo != null)
        {
            equipedName.Key = _equipedLansInfo.GetName();
            equipedPower.text = _equipedLansInfo.GetBattlePower() + string.Empty;
        }
        else
        {
            // An empty side shows the "arm004" name key with power 0.
            equipedName.Key = "arm004";
            equipedPower.text = "0";
        }
        
        if (_selectedLansInfo != null)
        {
            selectedName.Key = _selectedLansInfo.GetName();
            selectedPower.text = _selectedLansInfo.GetBattlePower() + string.Empty;
        }
        else
        {
            selectedName.Key = "arm004";
            selectedPower.text = "0";
        }
    }
}
