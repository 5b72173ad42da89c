/*
 * Shows a popup for one weapon found by its server id: Init reads the id from options[0],
 * RefreshData fetches the weapon from StorageManager, and RefreshUI fills the type, the name, the
 * name colour from its appraise value and the star level, doing nothing if the weapon is not
 * found.
 */
using UnityEngine;
using Ixvovik;
using UnityEngine.UI;

public class ExchangeWeaponSuccPopPage : PopPageBase
{
    public Label congraturationWord;
    public Label weaponTypeName;
    public Label weaponName;
    public StarLvWidget _starLvWidget;

    private int _weaponSrvId;
    private WeaponData _weaponData;

    public override void Init(params object[] options)
    {
        base.Init(options);

        _weaponSrvId = (int)options[0];

        RefreshData();
        RefreshUI();
    }

    /// <summary>
    /// Left empty, so general close requests do not dismiss this popup; only OKBtnClicked closes
    /// it, through the base class.
    /// </summary>
    public override void Close()
    {
        
    }

    public void OKBtnClicked()
    {
        base.Close();
    }

    private void RefreshData()
    {
        _weaponData = StorageManager.Instance.GetWeaponData(_weaponSrvId);
    }

    private void RefreshUI()
    {
        if (_weaponData == null)
            return;

        weaponTypeName.Key = _weaponData.typeDesc;
        weaponName.Key = _weaponData.name;
        weaponName.OriginalText.color = ResUtil.GetWeaponColorByPropColor(_weaponData.appraise);

        _starLvWidget.SetShowLv(_weaponData.Star);
    }

}
