/*
 * Shows one team weapon slot, the player's primary or secondary or a lansquenet's primary in slot
 * 1 to 3, chosen by wType, and lets the user mark it for a candidate weapon passed to Init.
 * RefreshData reads the slot's current weapon, the candidate and the slot state, and RefreshUI
 * draws either the weapon's info or a tip. A click checks the slot state and whether the candidate
 * fits, toggles selection, and broadcasts UI_WIC_ItemConfiged. Every instance listens for that
 * event and drops its own selection when another type announces, so selecting one slot clears the
 * others.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;

public class WeaponItemConfig : WidgetBase {

    [Header("----- Weapon Sign -----")]
    //sign
    public GameObject sign;
    public Label      signName;
    public Image      signLine;
    public Sprite     linePlayerPri;
    public Sprite     linePlayerSec;
    public Sprite     lineLansPri;
    //Tip 
    public Label      tipLabel;

    [Header("----- Weapon Info -----")]
    //Weapon info
    public GameObject infoObj;
    public Image      weaponIcon;
    public Image      weaponSign;
    public Label      rateLabel;
    public Label      fireLabel;
    public Label      lvLabel;
    public Label      weaponNameLabel;
    public StarLvWidget  starLvWidget;
    public PropColorBgWidget   propColorBg;
    //Selected sign
    public Image      selectSign;

    //type of weapon item
    public WeaponItemType  wType = WeaponItemType.Normal;

    //system data
    private WeaponData      _weaponDataEquiped;
    /// <summary>
    /// _weaponDataToEquip is the candidate from Init. _weaponDataEquiped is what the card shows:
    /// the team's weapon or, when the slot is empty and selected, the candidate.
    /// </summary>
    private WeaponData      _weaponDataToEquip;
    private int             _weaponIdToEquip;
    //item is seleted or not
    private bool            _isSelected;
    //your team deploy info
    private SlotState       _slotState;
    //weapon info
    private bool            _isWeaponEquiped;

    private void Start () {
        // Registration happens in Start and removal in OnDestroy, so disabled instances still
        // receive other items' broadcasts.
        AttachEvent();
    }

    protected void OnDestroy()
    {
        DetachEvent();
    }
    public override void Init(params object[] options)
    {
        // options[0] must be a boxed int weapon id. RefreshData reads the team state before
        // RefreshUI draws it.
        _weaponIdToEquip = (int)options[0];
        RefreshData();
        RefreshUI();
    }

    public void ItemClicked()
    {
        //if the slot of the weapon is not exist on user, do nothing
        if (_slotState != SlotState.Exist)
        {
            // Clicks on lans slots that are not Exist do nothing. Player slots always report
            // Exist, so they pass this check.
            return;
        }
        //if the wanting-to-deploy weapon is not suitable, do nothing
        if (!IsWeaponCanBeEquiped(wType, _weaponDataToEquip))
        {
            // A missing or unsuitable candidate shows the float075 alert and leaves the selection
            // unchanged.
            HudManager.Instance.PopSimpleAlertView(Ixvovik.Localization.Instance.GetText("float075"), false);
            return;
        }
        _isSelected = !_isSelected;
        //if the weapon on the same pos is exist, we can not change to wanting-to-deploy weapon
        if (!_isWeaponEquiped)
        {
            // Only an empty slot previews the candidate: selecting shows it and deselecting clears
            // it. A slot that already holds a weapon keeps showing that weapon.
            if (_isSelected)
            {
                _weaponDataEquiped = _weaponDataToEquip;
            }
            else
            {
                _weaponDataEquiped = null;
            }
        }
        RefreshUI();
        // The broadcast id is the equipped weapon's props id, or 0 when the slot held no weapon,
        // even while the candidate is being previewed.
        int weaponId = 0;
        if (_isWeaponEquiped)
        {
            weaponId = _weaponDataEquiped.props.id;
        }

        // Every registered instance receives this event, including this one, which ignores it
        // because the type matches its own.
        EventDispatcher.SendEvent(UIEventKeyDef.UI_WIC_ItemConfiged
              , wType, weaponId, _isSelected);

    }

    #region define private method
    //load data
    private void RefreshData()
    {
        _weaponDataEquiped = GetWeaponDataWithType(wType);
        // Records whether the team slot held a weapon at load time. ItemClicked and
        // OnOtherWeaponSelected use it to tell a real weapon from a preview they may clear.
        _isWeaponEquiped = _weaponDataEquiped == null ? false : true;
        _weaponDataToEquip = StorageManager.Instance.GetWeaponData(_weaponIdToEquip);
        _slotState = GetSlotState(wType);
    }

    //get the weapon data of the team
    WeaponData GetWeaponDataWithType(WeaponItemType type)
    {
        WeaponData weaponData = null;
        LansquenetRoleInfo lansRoleInfo = null;

        // Player types read the user's primary or secondary weapon. Lans types read the weapon of
        // the lansquenet in that slot and stay null when the slot is empty. Any other type returns
        // null.
        switch (type)
        {
            case WeaponItemType.PlayerPrimary:
                weaponData = UserRoleManager.Instance.GetUserRoleWeapon(WeaponPosType.Primary);
                break;
            case WeaponItemType.PlayerSecondary:
                weaponData = UserRoleManager.Instance.GetUserRoleWeapon(WeaponPosType.Secondary);
                break;
            case WeaponItemType.LansPrimary1:
                lansRoleInfo = UserRoleManager.Instance.GetLansBySlotType(SlotType.Lans1);
                if (lansRoleInfo != null)
                {
                    weaponData = lansRoleInfo.GetWeapon();
                }
                break;
            case WeaponItemType.LansPrimary2:
                lansRoleInfo = UserRoleManager.Instance.GetLansBySlotType(SlotType.Lans2);
                if (lansRoleInfo != null)
                {
                    weaponData = lansRoleInfo.GetWeapon();
                }
                break;
            case WeaponItemType.LansPrimary3:
                lansRoleInfo = UserRoleManager.Instance.GetLansBySlotType(SlotType.Lans3);
                if (lansRoleInfo != null)
                {
                    weaponData = lansRoleInfo.GetWeapon();
                }
                break;
            default:
                break;
        }
        return weaponData;
    }

    //get slot state of what your team has
    SlotState GetSlotState(WeaponItemType type)
    {
        SlotState slotState = SlotState.None;
        // Both player types are Exist without asking UserRoleManager, and any other type such as
        // Normal stays None.
        switch (type)
        {
            case WeaponItemType.PlayerPrimary:
            case WeaponItemType.PlayerSecondary:
                slotState = SlotState.Exist;
                break;
            case WeaponItemType.LansPrimary1:
                slotState = UserRoleManager.Instance.GetSlotStateByType(SlotType.Lans1);
                break;
            case WeaponItemType.LansPrimary2:
                slotState = UserRoleManager.Instance.GetSlotStateByType(SlotType.Lans2);
                break;
            case WeaponItemType.LansPrimary3:
                slotState = UserRoleManager.Instance.GetSlotStateByType(SlotType.Lans3);
                break;
            default:
                break;
        }
        return slotState;
    }

    //get tips string
    string GetTips(WeaponItemType type)
    {
        string tipString = string.Empty;
        bool hasWpnType = true;
        //if this is player's weapon, there is no need to judge the weapon type
        if ( type == WeaponItemType.PlayerPrimary ||
            type == WeaponItemType.PlayerSecondary)
        {
            hasWpnType = false;
        }
        //if this is not player's weapon, we have to judge it
        if (hasWpnType)
        {
            // For lans slots, Exist with no weapon gives depot006, Add gives depot004, Lock gives
            // depot005, and any other state gives an empty tip.
            switch (_slotState)
            {
                case SlotState.Exist:
                    if (_weaponDataEquiped == null)
                    {
                        tipString = Localization.Instance.GetText("depot006");
                    }
                    else
                    {
                        tipString = string.Empty;
                    }
                    break;
                case SlotState.Add:
                    tipString = Localization.Instance.GetText("depot004");
                    break;
                case SlotState.Lock:
                    tipString = Localization.Instance.GetText("depot005");
                    break;
                default:
                    tipString = string.Empty;
                    break;
            }
        }//if this is player' weapon, we just use SlotState.Exit as a flag, no event like add platform, no platfrom, locked
        else
        {
            // Player slots show depot006 only when their state is not Exist.
            if (_slotState != SlotState.Exist)
            {
                tipString = Localization.Instance.GetText("depot006");
            }
            else
            {
                tipString = string.Empty;
            }
        }
        return tipString;
    }

    //can weapon is can be equip weapon
    bool IsWeaponCanBeEquiped(WeaponItemType type, WeaponData weapon)
    {
        if (weapon == null)
        {
            // A null candidate, for example an id StorageManager could not resolve, is never
            // equippable.
            return false;
        }
        bool isCanBeEquiped = false;
        bool hasWpnType = true;
        LansquenetRoleInfo lansInfo = null;
        switch (type)
        {
            //player' weapon has any type, so we can equip it
            case WeaponItemType.PlayerPrimary:
            case WeaponItemType.PlayerSecondary:
                // Player slots accept any weapon type, and clearing hasWpnType skips the type
                // comparison below.
                isCanBeEquiped = true;
                hasWpnType = false;
                break;
            case WeaponItemType.LansPrimary1:
                
                lansInfo = UserRoleManager.Instance.GetLansBySlotType(SlotType.Lans1);
                
                break;
            case WeaponItemType.LansPrimary2:
                
                lansInfo = UserRoleManager.Instance.GetLansBySlotType(SlotType.Lans2);
                
                break;
            case WeaponItemType.LansPrimary3:
                
                lansInfo = UserRoleManager.Instance.GetLansBySlotType(SlotType.Lans3);
                
                break;
            default:
                break;
        }
        // Lans slots accept the weapon only if a lansquenet fills the slot and its weapon type
        // equals the weapon's propsCfg.sub_type. Types outside the switch stay false.
        if (hasWpnType && lansInfo != null && lansInfo.GetWeaponType() == weapon.propsCfg.sub_type)
        {
            isCanBeEquiped = true;
        }
        return isCanBeEquiped;
    }


    //refresh ui
    void RefreshUI()
    {
        //if the weapon is not exist...
        if (_weaponDataEquiped == null)
        {
            //active tip object and disactive weapon info object
            tipLabel.gameObject.SetActive(true);
            // With nothing to show, the tip replaces the info block, and the method returns before
            // the sign and selection marker are updated.
            tipLabel.Text = GetTips(wType);
            infoObj.SetActive(false);
            return;
        }
            //if weapon is exist...
        else
        {
        //active weapon info object and disactive tip object
            tipLabel.gameObject.SetActive(false);
            infoObj.SetActive(true);
        }
        //info about weapon sign
        string key = null;
        Sprite signLineSprite = null;
        // Each known type picks a localization key and line sprite. Any other type leaves key
        // null, which hides the sign.
        switch (wType)
        {
            case WeaponItemType.PlayerPrimary:
                key = "team012";
                signLineSprite = linePlayerPri;
                break;
            case WeaponItemType.PlayerSecondary:
                key = "team013";
                signLineSprite = linePlayerPri;
                break;
            case WeaponItemType.LansPrimary1:
                key = "team003";
                signLineSprite = lineLansPri;
                break;
            case WeaponItemType.LansPrimary2:
                key = "team004";
                signLineSprite = lineLansPri;
                break;
            case WeaponItemType.LansPrimary3:
                key = "team005";
                signLineSprite = lineLansPri;
                break;
            default:
                break;
        }      
        if (key != null)
        {
            sign.SetActive(true);
            signName.Key = key;
            signLine.overrideSprite = signLineSprite;
        }
        else
        {
            sign.SetActive(false);
        }
        //info about weapon

        rateLabel.Text = _weaponDataEquiped.appraise;
        // The power value is shown after the green-tinted info017 label, and the level after
        // info004.
        fireLabel.Text = "<color=#0bda66>" + Localization.Instance.GetText("info017") + "</color> " + _weaponDataEquiped.power.Value;
        lvLabel.Text = Localization.Instance.GetText("info004") + " " + _weaponDataEquiped.props.lv;
        weaponNameLabel.Key = _weaponDataEquiped.name;
        starLvWidget.SetShowLv(_weaponDataEquiped.props.star);
        propColorBg.SetColor((PropColor)_weaponDataEquiped.GetWeaponColor());
        weaponIcon.sprite = StorageManager.Instance.GetPropIconByPropId(_weaponDataEquiped.weaponInfo.id);
        weaponSign.sprite = ResUtil.GetWeaponTypeSign(_weaponDataEquiped.weaponInfo.type);

        // The marker reflects the selection only when a weapon is shown, because an empty slot
        // returns earlier.
        selectSign.gameObject.SetActive(_isSelected);
    }
    #endregion

    #region define private event
    //event binds
    void AttachEvent()
    {
        EventDispatcher.RegEvent(UIEventKeyDef.UI_WIC_ItemConfiged, OnOtherWeaponSelected);
    }

    //events removes
    void DetachEvent()
    {
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_WIC_ItemConfiged, OnOtherWeaponSelected);
    }

    object[] OnOtherWeaponSelected(bool hasCallback, object[] options)
    {
        // The options are read in the order ItemClicked sends them: item type, weapon id, then the
        // selected flag.
        WeaponItemType   type = (WeaponItemType)((int)options[0]);
        int    weaponId = (int)options[1];
        bool   isSelected = (bool)options[2];
        // Any broadcast from another type deselects this item, whether that item became selected
        // or deselected. A previewed candidate is cleared, while an equipped weapon stays shown.
        if (type != wType && _isSelected)
        {
            _isSelected = !_isSelected;
            if (!_isWeaponEquiped)
            {
                _weaponDataEquiped = null;
            }
            RefreshUI();
        }
        return null;
    }
    #endregion
}
