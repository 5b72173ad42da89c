/*
 * Popup listing preview weapons for one color group, chosen by the WeaponPreviewType passed to
 * Init. RefreshData builds level-1 WeaponData for each StoreWeaponPreview row of that color. The
 * table view reads the count and the rows from that list through its callbacks.
 */
using UnityEngine;
using Ixvovik;
using System.Collections.Generic;

public class StoreWeaponPreViewPopPage : PopPageBase
{
    public Label title;
    public UITableView weaponTableView;

    WeaponPreviewType _previewType = WeaponPreviewType.Blue;

    List<WeaponData> _showWeaponList = new List<WeaponData>();

    public override void Init(params object[] options)
    {
        base.Init(options);
        _previewType = (WeaponPreviewType)options[0];
        RefreshData();
        RefreshUI();
    }

    public override void Close()
    {
        base.Close();
    }

    public void CloseBtnClicked()
    {
        Close();
    }

    void RefreshData()
    {
        _showWeaponList.Clear();
        // Blue selects color 3; any other preview type selects color 6.
        int colorId = _previewType == WeaponPreviewType.Blue ? 3 : 6;
        var weaponPreviewGroup = DAO<StoreWeaponPreview>.GetInfosWithCondition("StoreWeaponPreview", "color", colorId);
        for (int i = 0; i < weaponPreviewGroup.Count; i++)
        {
            // Each row becomes a server record with id 0, level 1, star equal to the row's color,
            // rev id 1011 and six widget slots set to 1, and WeaponData.Init builds the shown data
            // from it.
            var weaponSrvData = new WeaponSrvData();
            weaponSrvData.id = 0;
            weaponSrvData.weapon_id = weaponPreviewGroup[i].weapon_id;
            weaponSrvData.lv = 1;
            weaponSrvData.star = weaponPreviewGroup[i].color;
            weaponSrvData.rev_id = 1011;
            weaponSrvData.widgets = new int[] { 1, 1, 1, 1, 1, 1 };
            WeaponData weaponData = new WeaponData();
            weaponData.Init(weaponSrvData);
            _showWeaponList.Add(weaponData);
        }
    }

    void RefreshUI()
    {
        title.Key = _previewType == WeaponPreviewType.Blue ? "shop046" : "shop045";
        RefreshWeaponTableView();
    }

    void RefreshWeaponTableView()
    {
        if(weaponTableView == null)
        {
            return;
        }
        // The callbacks read _showWeaponList whenever the table asks, so the list must be filled
        // before Reload.
        weaponTableView.CellTotalOfTable = () =>
        {
            return _showWeaponList.Count;
        };

        weaponTableView.CellRefreshWithIndex = (cell, index) =>
        {
            cell.Refresh(_showWeaponList[index]);
        };

        weaponTableView.Reload();
    }
}
