/*
 * Popup that compares the lansquenet in one slot (left) with a candidate (right). Init reads the
 * slot type, the equipped id and the selected id, then RefreshData loads both records and their
 * current and max attributes once. RefreshUI draws both panels and the per-attribute deltas from
 * that cached data. The current/max buttons only flip a flag and redraw. OK sends a change
 * request; on success it alerts, closes this popup and then goes back one page.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;

public class LansquenetComparePopPage : PopPageBase
{
    [Header("----- Common -----")] 
    public Sprite upSprite;
    public Sprite downSprite;
    public Sprite normalBtnSprite;
    public Sprite lightBtnSprite;
    /// <summary>
    /// Indexed by weapon_type - 1, so weapon type 1 uses the first sprite.
    /// </summary>
    public Sprite[] typeSprites;
    public Button curAttrBtn;
    public Button maxAttrBtn;
    [Header("----- Equiped -----")] 
    public GameObject equipedInfoObj;
    public Label equipedNoLans;
    public Label equipedTitle;
    public Image equipedLansIcon;
    public Text equipedLansLv;
    public Image equipedLansTypeIcon;
    public Label equipedLansName;
    public StarLvWidget equipedStarLvWidget;
    public PropColorBgWidget equipedPropColorBg;
    /// <summary>
    /// Element i shows the attribute whose Attr value is i, so the order in the scene must follow
    /// the Attr enum.
    /// </summary>
    public Text[] equipedAttrLabels;
    
    [Header("----- Selected -----")]
    public Image selectedLansIcon;
    public Text selectedLansLv;
    public Image selectedLansTypeIcon;
    public Label selectedLansName;
    public StarLvWidget selectedStarLvWidget;
    public PropColorBgWidget selectedPropColorBg;
    public Text[] selectedAttrLabels;
    /// <summary>
    /// Parallel to selectedAttrChangeLabels and indexed by Attr. The change loop runs to this
    /// array's length, so the labels array must be at least as long.
    /// </summary>
    public Image[] selectedAttrChangeIcons;
    public Text[] selectedAttrChangeLabels;

    /// <summary>
    /// Values double as indexes into the label arrays and pick the number format in DataShowFormat.
    /// </summary>
    private enum Attr
    {
        Power = 0,
        HP,
        Defence,
        Crit,
        ReloadAcc,
        HitRate,
        HurtVoid,
        AtkInterval,
        SkillVoid
    }

    private enum ChangeState
    {
        Down = 0,
        Same,
        Up
    }
    
    
    private SlotType _slotType;
    private int _equipedId = 0;
    private int _selectedId = 0;    
    private LansquenetRoleInfo _equipedLansInfo;
    private RoleAttribute _equipedLansAttr;
    private RoleAttribute _equipedLansAttrMax;
    private LansquenetRoleInfo _selectedLansInfo;
    private RoleAttribute _selectedLansAttr;
    private RoleAttribute _selectedLansAttrMax;
    private bool _isMaxAttrCompared = false;
    /// <summary>
    /// True only when the equipped id resolves to a record; every use of the equipped fields is
    /// gated on it.
    /// </summary>
    private bool _isEquiped = false;
    public override void Init(params object[] options)
    {
        base.Init(options);
                
        // Options are read by position: slot type, equipped id, selected id. A wrong type or order
        // throws on the cast.
        _slotType = (SlotType)options[0];
        _equipedId = (int)options[1];
        _selectedId = (int)options[2];
        // Each opening starts on current attributes, whatever mode was shown last time.
        _isMaxAttrCompared = false;
        
        RefreshData();
        RefreshUI();
    }

    public void CurAttrBtnClicked()
    {
        // No reload here; RefreshUI just switches between the cached current and max attributes.
        _isMaxAttrCompared = false;
        RefreshUI();
    }

    public void MaxAttrBtnClicked()
    {
        _isMaxAttrCompared = true;
        RefreshUI();
    }

    public void OkBtnClicked()
    {
        // Puts the selected id into the slot. On success the popup closes and PageManager.Back
        // leaves the page below it as well; on failure only the error code and message are shown.
        StorageManager.Instance.ReqLansquenetChange(_slotType, _selectedId, 
            (int selectId) =>
            {                
                HudManager.Instance.PopSimpleAlertView("Replace Lans Success", false);
                Close();
                PageManager.Instance.Back();
            }, 
            (int errCode, string errMsg) =>
            {
                HudManager.Instance.PopSimpleAlertView(errCode + "\n" + errMsg, false);                
            });
    }

    public void CloseBtnClicked()
    {
        Close();
    }

    private void RefreshData()
    {
        // A missing equipped record means an empty slot. The selected record is used without a
        // null check, so the selected id must exist in storage.
        _equipedLansInfo = StorageManager.Instance.GetLansquenetData(_equipedId);
        _selectedLansInfo = StorageManager.Instance.GetLansquenetData(_selectedId);
        if (_equipedLansInfo != null)
        {
            _equipedLansAttr = _equipedLansInfo.roleAttr;
            // Max attributes are computed here once per Init, not on each toggle.
            _equipedLansAttrMax = _equipedLansInfo.GetMaxAttr();
            _isEquiped = true;
        }
        else
        {
            _equipedLansAttr = null;
            _equipedLansAttrMax = null;
            _isEquiped = false;
        }
        
        _selectedLansAttr = _selectedLansInfo.roleAttr;
        _selectedLansAttrMax = _selectedLansInfo.GetMaxAttr();
    }

    private void RefreshUI()
    {
        // The highlighted sprite marks whichever mode is active.
        curAttrBtn.image.overrideSprite = _isMaxAttrCompared ? normalBtnSprite : lightBtnSprite;
        maxAttrBtn.image.overrideSprite = _isMaxAttrCompared ? lightBtnSprite : normalBtnSprite;
        
        RoleAttribute equipedAttr;
        RoleAttribute selectedAttr;
        int equipedLv;
        int selectedLv;
        if (_isMaxAttrCompared)
        {
            equipedAttr = _isEquiped ? _equipedLansAttrMax : null;
            selectedAttr = _selectedLansAttrMax;
            // Level 1 is a placeholder for an empty slot; the left panel is hidden in that case
            // anyway.
            equipedLv = _isEquiped ? _equipedLansInfo.GetMaxLevel() : 1;
            selectedLv = _selectedLansInfo.GetMaxLevel();
        }
        else
        {
            equipedAttr = _isEquiped ? _equipedLansAttr : null;
            selectedAttr = _selectedLansAttr;
            equipedLv = _isEquiped ? _equipedLansInfo.srvData.lv : 1;
            selectedLv = _selectedLansInfo.srvData.lv;
        }
        
        //Left
        equipedTitle.Text = GetTitleWithSlotType(_slotType);

        // With nothing equipped, the "no lansquenet" label replaces the whole left info block.
        if (!_isEquiped)
        {
            equipedInfoObj.SetActive(false);
            equipedNoLans.gameObject.SetActive(true);
        }
        else
        {
            equipedInfoObj.SetActive(true);
            equipedNoLans.gameObject.SetActive(false);
            
            equipedLansIcon.overrideSprite = ResUtil.GetLansLargeById(_equipedLansInfo.srvData.lansq_id);
            equipedLansLv.text = Localization.Instance.GetText("info004") + " " + equipedLv;
            equipedLansTypeIcon.overrideSprite = typeSprites[_equipedLansInfo.lansBaseInfo.weapon_type - 1];
            equipedLansName.Key = _equipedLansInfo.GetName();
            equipedStarLvWidget.SetShowLv(_equipedLansInfo.srvData.star);

            for (int i = 0; i < equipedAttrLabels.Length; i++)
            {
                // The label count bounds the loop. An index beyond the enum would fall to the
                // default branches and show "0".
                equipedAttrLabels[i].text = DataShowFormat(GetAttrDataWithIndex(equipedAttr, (Attr)i), (Attr)i);
            }

            equipedPropColorBg.SetColor((PropColor)_equipedLansInfo.GetLanStarColor());
        }
        
        //Right
        selectedLansIcon.overrideSprite = ResUtil.GetLansLargeById(_selectedLansInfo.srvData.lansq_id);
        selectedLansLv.text = Localization.Instance.GetText("info004") + " " + selectedLv;
        selectedLansTypeIcon.overrideSprite = typeSprites[_selectedLansInfo.lansBaseInfo.weapon_type - 1];
        selectedLansName.Key = _selectedLansInfo.GetName();
        selectedStarLvWidget.SetShowLv(_selectedLansInfo.srvData.star);

        for (int i = 0; i < selectedAttrLabels.Length; i++)
        {
            selectedAttrLabels[i].text = DataShowFormat(GetAttrDataWithIndex(selectedAttr, (Attr)i), (Attr)i);
        }

        selectedPropColorBg.SetColor((PropColor)_selectedLansInfo.GetLanStarColor());
        
        //Changed
        if (_isEquiped)
        {
            for (int i = 0; i < selectedAttrChangeIcons.Length; i++)
            {
                ChangeState state;
                float changedData = GetAttrDataChangedWithIndex(equipedAttr, selectedAttr, (Attr)i);
                // Only an exact zero counts as unchanged, so any float difference shows an arrow.
                if (changedData == 0)
                {
                    state = ChangeState.Same;
                }
                else
                {
                    // For attack interval a smaller value is better, so the sign is read in
                    // reverse. For example, equipped 1.5 and selected 1.2 give -0.3, which shows
                    // as Up in green with text "-0.3".
                    if (i != (int)Attr.AtkInterval)
                    {
                        state = changedData > 0 ? ChangeState.Up : ChangeState.Down;
                    }
                    else
                    {
                        state = changedData > 0 ? ChangeState.Down : ChangeState.Up;
                    }
                }

                if (state == ChangeState.Same)
                {
                    selectedAttrChangeIcons[i].gameObject.SetActive(false);
                    selectedAttrChangeLabels[i].gameObject.SetActive(false);
                    continue;
                }
                
                bool isUp = state == ChangeState.Up;
                selectedAttrChangeIcons[i].gameObject.SetActive(true);
                selectedAttrChangeLabels[i].gameObject.SetActive(true);
                selectedAttrChangeIcons[i].overrideSprite = isUp ? upSprite : downSprite;
                // The signed delta uses the attribute's own format. A Power delta of -2.5 shows as
                // "-2" because CeilToInt rounds toward positive infinity.
                selectedAttrChangeLabels[i].text = DataShowFormat(changedData, (Attr)i);
                selectedAttrChangeLabels[i].color = isUp ? Color.green : Color.red;
            }
        }
        else
        {
            for (int i = 0; i < selectedAttrChangeIcons.Length; i++)
            {
                selectedAttrChangeIcons[i].gameObject.SetActive(false);
                selectedAttrChangeLabels[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Maps an Attr to the matching RoleAttribute field; roleAttr must not be null.
    /// </summary>
    private float GetAttrDataWithIndex(RoleAttribute roleAttr, Attr type)
    {
        switch (type)
        {
            case Attr.Power:
                return roleAttr.battlePower;
            case Attr.HP:
                return roleAttr.maxHp;
            case Attr.Defence:
                return roleAttr.defense;
            case Attr.Crit:
                return roleAttr.critRate;
            case Attr.ReloadAcc:
                return roleAttr.reloadSpeedFactor;            
            case Attr.HitRate:
                return roleAttr.hitRate;            
            case Attr.HurtVoid:
                return roleAttr.hurtAvoid;            
            case Attr.AtkInterval:
                return roleAttr.atkInterval;           
            case Attr.SkillVoid:
                return roleAttr.lans_avoid_skill;
        }

        return 0;
    }

    /// <summary>
    /// Returns selected minus equipped, so a positive value means the candidate's number is larger.
    /// Both arguments must be non-null.
    /// </summary>
    private float GetAttrDataChangedWithIndex(RoleAttribute attrEquiped, RoleAttribute attrSelected, Attr type)
    {
        switch (type)
        {
            case Attr.Power:
                return attrSelected.battlePower - attrEquiped.battlePower;
            case Attr.HP:
                return attrSelected.maxHp - attrEquiped.maxHp;
            case Attr.Defence:
                return attrSelected.defense - attrEquiped.defense;
            case Attr.Crit:
                return attrSelected.critRate - attrEquiped.critRate;
            case Attr.ReloadAcc:
                return attrSelected.reloadSpeedFactor - attrEquiped.reloadSpeedFactor;
            case Attr.HitRate:
                return attrSelected.hitRate - attrEquiped.hitRate;
            case Attr.HurtVoid:
                return attrSelected.hurtAvoid - attrEquiped.hurtAvoid;
            case Attr.AtkInterval:
                return attrSelected.atkInterval - attrEquiped.atkInterval;
            case Attr.SkillVoid:
                return attrSelected.lans_avoid_skill - attrEquiped.lans_avoid_skill;
        }

        return 0;
    }

    /// <summary>
    /// Power, HP and Defence round up to whole numbers; Crit, ReloadAcc, HitRate and SkillVoid are
    /// fractions printed as percent, e.g. 0.125 gives 12.5 %; HurtVoid and AtkInterval keep one
    /// decimal.
    /// </summary>
    private string DataShowFormat(float data, Attr type)
    {
        switch (type)
        {
            case Attr.Power:
            case Attr.HP:
            case Attr.Defence:
                // CeilToInt rounds up, e.g. 99.2 shows as 100.
                return Mathf.CeilToInt(data) + string.Empty;
            case Attr.Crit:
            case Attr.ReloadAcc:
            case Attr.HitRate:
            case Attr.SkillVoid:
                return $"{data:p1}";
            case Attr.HurtVoid:
            case Attr.AtkInterval:
                return $"{data:f1}";
        }

        // Reached only for values outside the Attr enum.
        return "0";
    }

    /// <summary>
    /// Titles exist only for the three lansquenet slots and the vehicle slot; any other slot gives
    /// an empty title.
    /// </summary>
    private string GetTitleWithSlotType(SlotType type)
    {
        switch (type)
        {
            case SlotType.Lans1:
                return Localization.Instance.GetText("al003");
            case SlotType.Lans2:
                return Localization.Instance.GetText("al004");
            case SlotType.Lans3:
                return Localization.Instance.GetText("al005");
            case SlotType.Vehicle:
                return Localization.Instance.GetText("al006");
            default:
                return string.Empty;
        }
    }
}
