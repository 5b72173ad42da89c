/*
 * Shows the player's level, name, battle power, fire value and level progress. When a slot flag is
 * set, it instead shows a localized name with that slot's battle power and fire value from the
 * storage dictionary. Btn_ChangePower picks which view applies, and ShowUI draws it. Every redraw
 * after the first goes through _isDirty, which LateUpdate consumes, so several changes in one
 * frame cost a single redraw.
 */
using UnityEngine;
using Ixvovik;
using UnityEngine.UI;


public class UserInforWidget : MonoBehaviour
{

    [SerializeField]
    private Text _lvLabel;

    [SerializeField]
    private Text _nameLabel;

    [SerializeField]
    private Text _battlePowerLabel;

    [SerializeField]
    private Text _fireLabel;

    [SerializeField]
    private ProgressBar _lvProgress;

    [SerializeField]
    private PlayerIconWidget _playerIcon;

    private int _lansquenetId;
    private int _id;

    private WeaponData _weaponData;

    /// <summary>
    /// Public, so Unity serializes them and an Inspector value shapes the first draw from Start.
    /// ShowUI tests them in the order 1, 2, 3 and the first true one wins.
    /// </summary>
    public bool _islansquenet1 = false;

    public bool _islansquenet2 = false;

    public bool _islansquenet3 = false;

    private bool _isDirty = false;

    /// <summary>
    /// The first draw happens on Start; later redraws come only through the dirty flag set in
    /// OnDisable and Btn_ChangePower.
    /// </summary>
    private void Start()
    {
        ShowUI();
    }

    private object[] OnReplaceWeapon(bool hasCallback, params object[] options)
    {

        // Only options[1] is read, and it must hold a boxed int or the cast throws; hasCallback
        // and options[0] are ignored.
        _id = (int)options[1];
        _weaponData = StorageManager.Instance.GetWeaponData(_id);
        return null;
    }



    /// <summary>
    /// Index 0 selects the player; 1 to 3 each select one slot flag and clear the other two, so at
    /// most one flag is ever true. Any other index leaves the flags as they were. The redraw is
    /// left to LateUpdate through the dirty flag.
    /// </summary>
    public void Btn_ChangePower(int index)
    {
        switch (index)
        {
            case 0:
                _islansquenet1 = false;
                _islansquenet2 = false;
                _islansquenet3 = false;
                break;
            case 1:
                _islansquenet1 = true;
                _islansquenet2 = false;
                _islansquenet3 = false;
                break;
            case 2:
                _islansquenet1 = false;
                _islansquenet2 = true;
                _islansquenet3 = false;
                break;
            case 3:
                _islansquenet1 = false;
                _islansquenet2 = false;
                _islansquenet3 = true;
                break;
        }
        _isDirty = true;
    }

    private void ShowUI()
    {
        if (_islansquenet1)
        {
            LansquenetRoleInfo lansquenetRoleInfo1 = null;
            // If the slot id is not in the dictionary the info stays null and only the name label
            // changes, so battle power and fire keep their previous text. Slot views never touch
            // the level label or progress bar, which keep the player's values.
            StorageManager.Instance.lansquenetDict.TryGetValue(UserRoleManager.Instance.userRoleInfo.srvData.slots[0], out lansquenetRoleInfo1);

            _nameLabel.text = Localization.Instance.GetText("mname007");
            if (lansquenetRoleInfo1 != null)
            {
                // The value is cast to int before display; for a fractional value such as 1234.9
                // that gives 1234.
                _battlePowerLabel.text = "" + (int)lansquenetRoleInfo1.roleAttr.battlePower;
                _fireLabel.text = "" + lansquenetRoleInfo1.GetRoleFire();
            }
        }
        else if (_islansquenet2)
        {
            LansquenetRoleInfo lansquenetRoleInfo2 = null;
            StorageManager.Instance.lansquenetDict.TryGetValue(UserRoleManager.Instance.userRoleInfo.srvData.slots[2], out lansquenetRoleInfo2);

            _nameLabel.text = Localization.Instance.GetText("mname007");
            if (lansquenetRoleInfo2 != null)
            {
                _battlePowerLabel.text = "" + (int)lansquenetRoleInfo2.roleAttr.battlePower;
                _fireLabel.text = "" + lansquenetRoleInfo2.GetRoleFire();
            }
        }
        else if (_islansquenet3)
        {
            LansquenetRoleInfo lansquenetRoleInfo3 = null;
            StorageManager.Instance.lansquenetDict.TryGetValue(UserRoleManager.Instance.userRoleInfo.srvData.slots[3], out lansquenetRoleInfo3);

            _nameLabel.text = Localization.Instance.GetText("mname007");
            if (lansquenetRoleInfo3 != null)
            {
                _battlePowerLabel.text = "" + (int)lansquenetRoleInfo3.roleAttr.battlePower;
                _fireLabel.text = "" + lansquenetRoleInfo3.GetRoleFire();
            }
        }
        else
        {
            UserRoleInfo userRoleInfo = UserRoleManager.Instance.userRoleInfo;

            // The label is the localized prefix followed directly by the level number.
            _lvLabel.text = Localization.Instance.GetText("info004") + "" + userRoleInfo.srvData.lv;
            _nameLabel.text = userRoleInfo.srvData.name;
            _battlePowerLabel.text = "" + userRoleInfo.roleAttr.battlePower;
            _fireLabel.text = "" + userRoleInfo.GetRoleFire();

            _lvProgress.SetProgress(userRoleInfo.GetLvProgress());
        }

    }

    private void OnDisable()
    {
        // LateUpdate does not run while the component is disabled, so the flag waits until it is
        // enabled again and the widget then redraws with current data.
        _isDirty = true;
    }

    private void LateUpdate()
    {
        if (_isDirty)
        {
            // The flag is cleared before drawing, so each dirty period causes exactly one redraw
            // in that frame's LateUpdate.
            _isDirty = false;
            ShowUI();
        }
    }



}
