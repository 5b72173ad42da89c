/*
 * Equips a chosen weapon into a slot the user picks. Init takes the id of the weapon to equip,
 * loads its data and passes the id to each WeaponItemConfig. The slot choice comes back through
 * the UI_WIC_ItemConfiged event, which sets the weapon already in that slot, the role label and
 * the slot type. The compare and change buttons both need that choice: they turn the slot type
 * into an owner id and a position, then open the comparison page or ask StorageManager to change
 * the equipped weapon.
 */
using Ixvovik;
using UnityEngine;

public class WeaponConfigPopPage : PageBase {
    public Label upWeaponName;
    public Label upWeaponPower;
    public Label selectWeaponRole;
    public Label selectWeaponName;
    public Label selectWeaponPower;
    /// <summary>
    /// Each one is given the weapon id in Init, and reports its selection back through the event.
    /// </summary>
    public WeaponItemConfig[] weaponItemConfigs;

    private int _weaponIdToEquip;
    private int _weaponIdEquiped;
    private WeaponData _weaponDataToEquip;
    /// <summary>
    /// Set only by OnWeaponEquiped. Null means no slot is chosen, which blocks both compare and
    /// change.
    /// </summary>
    private WeaponData _weaponDataEquiped;

    private string _roleStr;
    /// <summary>
    /// The slot picked through the event, read by GetWeaponOwner and GetWeaponPosType.
    /// </summary>
    private WeaponItemType _weaponItemTypeToEquip;

    /// <summary>
    /// Registered in Start and removed in OnDestroy, so the page listens for its whole lifetime.
    /// </summary>
    private void Start() {
        AttachEvent();
    }

    private void OnDestroy() {
        DetachEvent();
    }

    /// <summary>
    /// options[0] is the id of the weapon to equip. Its data loads before the configs receive the
    /// id and before the labels are drawn.
    /// </summary>
    public override void Init(params object[] options) {
        _weaponIdToEquip = (int)options[0];
        RefreshData();

        for(int i = 0; i < weaponItemConfigs.Length; ++i) {
            weaponItemConfigs[i].Init(_weaponIdToEquip);
        }

        RefreshUI();
    }

    public void CompareBtnClicked() {
        if(_weaponDataEquiped == null) {
            HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float052"), false);
            return;
        }

        // Owner and position come from the chosen slot. The comparison page receives them along
        // with the new weapon's id.
        int ownerId = GetWeaponOwner();
        WeaponPosType posType = GetWeaponPosType();
        int weaponId = _weaponIdToEquip;
        PageManager.Instance.PopPage("WeaponComparePopPage", ownerId, posType, weaponId);
    }

    public void ChangeBtnClicked() {
        if(_weaponDataEquiped == null) {
            HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float052"), false);
            return;
        }
        int ownerId = GetWeaponOwner();
        WeaponPosType posType = GetWeaponPosType();
        int weaponId = _weaponIdToEquip;
        // On success this shows an alert, goes back one page, then sends UI_WIP_Refresh for other
        // listeners. On failure it shows the error code and message on two lines.
        StorageManager.Instance.ReqEquipWeaponChange(ownerId, posType, weaponId, 
            () => {
                HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float051"), false);
                PageManager.Instance.Back();
                EventDispatcher.SendEvent(UIEventKeyDef.UI_WIP_Refresh);
            },
            (ec, em) => {
                HudManager.Instance.PopSimpleAlertView(ec + "\n" + em, false);
            });
    }

    public void CloseBtnClicked() {
        PageManager.Instance.Back();
    }

    /// <summary>
    /// Player slots map to owner 0, aide slots ask UserRoleManager for the role in the matching
    /// slot, and other types give -1.
    /// </summary>
    private int GetWeaponOwner() {
        int ownerId = -1;
        switch(_weaponItemTypeToEquip) {
            case WeaponItemType.PlayerPrimary:
            case WeaponItemType.PlayerSecondary:
                ownerId = 0;
                break;
            case WeaponItemType.LansPrimary1:
                ownerId = UserRoleManager.Instance.GetIdBySlotType(SlotType.Lans1);
                break;
            case WeaponItemType.LansPrimary2:
                ownerId = UserRoleManager.Instance.GetIdBySlotType(SlotType.Lans2);
                break;
            case WeaponItemType.LansPrimary3:
                ownerId = UserRoleManager.Instance.GetIdBySlotType(SlotType.Lans3);
                break;
            default:
                ownerId = -1;
                break;
        }
        return ownerId;
    }

    /// <summary>
    /// Every aide slot counts as a primary slot; only the player has a secondary slot.
    /// </summary>
    private WeaponPosType GetWeaponPosType() {
        WeaponPosType type = WeaponPosType.None;
        switch(_weaponItemTypeToEquip) {
            case WeaponItemType.PlayerPrimary:
                type = WeaponPosType.Primary;
                break;
            case WeaponItemType.PlayerSecondary:
                type = WeaponPosType.Secondary;
                break;
            case WeaponItemType.LansPrimary1:
            case WeaponItemType.LansPrimary2:
            case WeaponItemType.LansPrimary3:
                type = WeaponPosType.Primary;
                break;
            default:
                type = WeaponPosType.None;
                break;
        }
        return type;
    }

    private void RefreshData() {
        _weaponDataToEquip = StorageManager.Instance.GetWeaponData(_weaponIdToEquip);
    }

    private void RefreshUI() {
        // With no slot chosen, the role shows the m026 text, the name is blank and the power is 0.
        if(_weaponDataEquiped == null) {
            selectWeaponRole.Text = Localization.Instance.GetText("m026");
            selectWeaponName.Text = string.Empty;
            selectWeaponPower.Text = "0";
        } else {
            selectWeaponRole.Text = _roleStr;
            selectWeaponName.Text = Localization.Instance.GetText(_weaponDataEquiped.name);
            selectWeaponPower.Text = string.Empty + _weaponDataEquiped.power.Value;
        }

        upWeaponName.Key = _weaponDataToEquip.name;
        upWeaponPower.Text = string.Empty + _weaponDataToEquip.power.Value;
    }

    private void AttachEvent() {
        EventDispatcher.RegEvent(UIEventKeyDef.UI_WIC_ItemConfiged, OnWeaponEquiped);
    }

    private void DetachEvent() {
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_WIC_ItemConfiged, OnWeaponEquiped);
    }

    /// <summary>
    /// options hold the slot type as an int, the weapon id, and whether the slot is equipped. An
    /// unequipped slot clears the selection, so both buttons then show the float052 alert.
    /// </summary>
    private object[] OnWeaponEquiped(bool hasCallback, object[] options) {
        WeaponItemType type = (WeaponItemType)((int)options[0]);
        int id = (int)options[1];
        bool isEquiped = (bool)options[2];
        if(isEquiped) {
            _roleStr = GetRoleStrByWeaponItemType(type);
            _weaponDataEquiped = StorageManager.Instance.GetWeaponData(id);
            _weaponItemTypeToEquip = type;
        } else {
            _roleStr = string.Empty;
            _weaponDataEquiped = null;
            _weaponItemTypeToEquip = WeaponItemType.None;
        }

        RefreshUI();
        return null;
    }

    /// <summary>
    /// Picks a localization key for each slot type, with both player slots sharing one key, and
    /// returns its text.
    /// </summary>
    private string GetRoleStrByWeaponItemType(WeaponItemType type) {
        string roleStr = string.Empty;
        switch(type) {
            case WeaponItemType.PlayerPrimary:
            case WeaponItemType.PlayerSecondary:
                roleStr = "team002";
                break;
            case WeaponItemType.LansPrimary1:
                roleStr = "team003";
                break;
            case WeaponItemType.LansPrimary2:
                roleStr = "team004";
                break;
            case WeaponItemType.LansPrimary3:
                roleStr = "team005";
                break;
            default:
                break;
        }

        return Localization.Instance.GetText(roleStr);
    }
}
