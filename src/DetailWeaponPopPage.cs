/*
 * A popup that shows one weapon's description and attributes. Init takes the WeaponData as option
 * 0 and draws it at once; CloseBtnClicked closes the page. RefreshUI fills the icon, name,
 * description and star-based colour. For each label in selectedAttrMaxLabels, it treats the index
 * as an Attr, reads that stat with GetAttrDataWithIndex and formats it with DataShowFormat.
 */
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;

public class DetailWeaponPopPage : PopPageBase
{
    /// <summary>
    /// Values double as positions in selectedAttrMaxLabels: label i shows attribute (Attr)i, so the
    /// label order must run from Fire to Recoil.
    /// </summary>
    private enum Attr
    {
        Fire = 0,
        Damage = 1,
        AP = 2,
        Crit = 3,
        FireRate = 4,
        Clip = 5,
        Reload = 6,
        Precision = 7,
        Recoil = 8
    }
    
    [Header("----- Weapon Desc Info -----")] 
    public Image icon;
    public Label name;
    public Label desc;
    public Image priceIcon;
    public Label price;
    public PropColorBgWidget propColorBg;
    
    [Header("----- Weapon Attr Info -----")] 
    public Label[] selectedAttrLabels;
    public Label[] selectedAttrMaxLabels;

    private WeaponData _weaponCurData;
    private WeaponData _weaponMaxData;
    private PurchaseItem _purchaseItem = null;
    private WeaponData _wdData ;
    public override void Init(params object[] options)
    {
        base.Init(options);
        _wdData = (WeaponData) options[0];
        RefreshUI();
    }
    
    public void CloseBtnClicked()
    {
        Close();
    }

    #region priveFun

    private void RefreshUI()
    {
         icon.overrideSprite = StorageManager.Instance.GetPropIconByPropId(_wdData.propsCfg.id);
        name.Key = _wdData.propsCfg.name;
        desc.Text = $"{Localization.Instance.GetText("pinfo017")}: {Localization.Instance.GetText(_wdData.propsCfg.desc)}";
        propColorBg.SetColor((PropColor) WeaponData.GetWeaponColorWithStarLv(_wdData.props.star));
        // Any label past the ninth gets an Attr outside the enum, which falls to both defaults and
        // shows "0".
        for (int i = 0; i < selectedAttrMaxLabels.Length; i++)
        {
            selectedAttrMaxLabels[i].Text = DataShowFormat(GetAttrDataWithIndex(_wdData, (Attr) i), (Attr) i);
        }
    }
    
    /// <summary>
    /// Maps an Attr to the Value of the matching stat on the given weapon. Values outside the enum
    /// yield 0.
    /// </summary>
    private float GetAttrDataWithIndex(WeaponData weaponData, Attr type)
    {
        float attrData;
        switch (type)
        {
            case Attr.Fire:
                attrData = weaponData.power.Value;
                break;
            case Attr.Damage:
                attrData = weaponData.damage.Value;
                break;
            case Attr.AP:
                attrData = weaponData.penetrate.Value;
                break;
            case Attr.Crit:
                attrData = weaponData.crit.Value;
                break;
            case Attr.FireRate:
                attrData = weaponData.shotsPerSec.Value;
                break;
            case Attr.Clip:
                attrData = weaponData.ammo.Value;
                break;
            case Attr.Reload:
                attrData = weaponData.reload.Value;
                break;
            case Attr.Precision:
                attrData = weaponData.accuracy.Value;
                break;
            case Attr.Recoil:
                attrData = weaponData.recoil.Value;
                break;
            default:
                attrData = 0;
                break;
        }

        return attrData;
    }

    /// <summary>
    /// Counts (fire, damage, fire rate, clip) are rounded up, so 12.1 becomes "13". AP and Crit use
    /// the percent format with one decimal, so 0.255 shows as 25.5 with a percent sign. Reload,
    /// precision and recoil keep two decimals, so 1.5 becomes "1.50".
    /// </summary>
    private string DataShowFormat(float data, Attr type)
    {
        string dataShow;
        switch (type)
        {
            case Attr.Fire:
            case Attr.Damage:
            case Attr.FireRate:
            case Attr.Clip:
                dataShow = Mathf.CeilToInt(data) + string.Empty;
                break;
            case Attr.AP:
            case Attr.Crit:
                dataShow = data.ToString("p1");
                break;
            case Attr.Reload:
            case Attr.Precision:
            case Attr.Recoil:
                dataShow = data.ToString("f2");
                break;
            default:
                dataShow = "0";
                break;
        }

        return dataShow;
    }
    #endregion
}
