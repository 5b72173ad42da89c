/*
 * One cell of a lansquenet list. Refresh takes an id, looks the record up in storage and draws it;
 * SetMode picks what a click does and which extras show. In Commando mode a click toggles
 * selection and broadcasts the flag and id. Every cell listens for that event and clears its own
 * selection when the event carries a different id. Storage mode opens the role page on click and
 * shows which slot the lansquenet occupies.
 */
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;

public class LansquenetItem : UITableCell
{
    public enum Mode
    {
        None = 0,
        Storage = 1,
        Commando = 2,
    }
    
    [Header("----- Common -----")] 
    public Image icon;
    public Image typeSign;
    public Label fightingLabel;
    public Label name;
    public Label level;
    public StarLvWidget starLvWidget;
    public Sprite[] typeSprites;
    public PropColorBgWidget propColorBg;
    public Image Frame;
    [Header("----- Commando Mode -----")] 
    public Image selectSign;
    [Header("----- Storage Mode -----")]
    public GameObject slotTypeBgObj;
    public Label slotTypeLabel;
    private bool _isSelected;
    private int _id;
    private LansquenetRoleInfo _lansInfo;
    /// <summary>
    /// Commando behavior applies until SetMode says otherwise.
    /// </summary>
    private Mode _mode = Mode.Commando;
	/// <summary>
	/// Listening starts on the first frame and ends on destroy, so cells of a list share the
	/// selection event.
	/// </summary>
	private void Start () {
        AttachEvent();
    }

    private void OnDestroy()
    {
        DetachEvent();
    }

    public override void Init()
    {
        base.Init();
    }

    public override void Refresh(params object[] options)
    {
        base.Refresh(options);
        
        // options[0] must be an int lansquenet id.
        _id = (int)options[0];
        RefreshData();
        RefreshUI();
    }

    /// <summary>
    /// Does not redraw, so call it before Refresh for the mode to show.
    /// </summary>
    public void SetMode(Mode m)
    {
        _mode = m;
    }
    
    public void ItemClicked()
    {
        Debug.Log("ItemClicked");
        // Cells whose id was not found in storage ignore clicks.
        if (_lansInfo == null)
        {
            return;
        }
        
        // The tutorial event fires on every click of a filled cell, before the mode branch.
        EventDispatcher.SendEvent(TutorialUpgradePlayer.EventType.Tutorial_Click_LansquenetChange.ToString());
        switch (_mode)
        {
            case Mode.Storage:
                PageManager.Instance.GoPage("LansquenetRolePage", _id);
                break;
            case Mode.Commando:
                _isSelected = !_isSelected;
                // The payload is the selected flag, then the id. OnOtherItemSelected and
                // SelectLansquenetPage read them at positions 0 and 1.
                EventDispatcher.SendEvent(UIEventKeyDef.UI_SLP_LansquenetSelected, _isSelected, _id);
                RefreshUI();
                break;
            default:
                Debug.LogError("[LansquenetItem] ItemClicked Error Mode = " + _mode);
                break;      
        }
    }    

    private void RefreshData()
    {
        // TryGetValue sets _lansInfo to null for an unknown id; RefreshUI then returns early and
        // leaves the old contents on screen.
        StorageManager.Instance.lansquenetDict.TryGetValue(_id, out _lansInfo);
    }

    private void RefreshUI()
    {
        if (_lansInfo == null)
        {
            return;
        }
        
        //slotType显示：是否显示出战slotType
        fightingLabel.Text = Localization.Instance.GetText("info001") + "    <color=#FE810DFF>" + Mathf.CeilToInt(_lansInfo.roleAttr.battlePower) + "</color>";
        name.Key = _lansInfo.GetName();
        level.Text = Localization.Instance.GetText("info004") + " " + _lansInfo.srvData.lv;
        typeSign.overrideSprite = typeSprites[_lansInfo.lansBaseInfo.weapon_type - 1];
        selectSign.gameObject.SetActive(_isSelected);
        starLvWidget.SetShowLv(_lansInfo.srvData.star);
        Frame.color = ResUtil.GetColorByPropColor(_lansInfo.GetLansColor());
        icon.overrideSprite = ResUtil.GetLansLargeById(_lansInfo.srvData.lansq_id);
        
        if (_mode == Mode.Commando)
        {
            slotTypeBgObj.SetActive(false);
            selectSign.gameObject.SetActive(_isSelected);
        }
        else if (_mode == Mode.Storage)
        {
            if (_lansInfo.slotType == SlotType.None)
            {
                slotTypeBgObj.SetActive(false);
            }
            else
            {
                slotTypeBgObj.SetActive(true);
                // The label is "Aide" followed by the slot's numeric enum value.
                slotTypeLabel.Text = "Aide" + (int)_lansInfo.slotType;
            }
        }
    }

    private void AttachEvent()
    {
        EventDispatcher.RegEvent(UIEventKeyDef.UI_SLP_LansquenetSelected, OnOtherItemSelected);
    }

    private void DetachEvent()
    {
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_SLP_LansquenetSelected, OnOtherItemSelected);
    }

    /// <summary>
    /// Only the id is read, not the flag, so a select or deselect from any other cell clears this
    /// one. The cell's own broadcast is ignored because the id matches.
    /// </summary>
    private object[] OnOtherItemSelected(bool hasCallback, object[] options)
    {
        int id = (int)options[1];
        
        if (_isSelected && _id != id)
        {
            _isSelected = false;
            RefreshUI();
        }
        
        return null;
    }
}
