/*
 * Confirms selling one weapon by id. Init loads its WeaponData from storage, and Start fills the
 * icon, power, name, sell price, grade letter and colours. Selling asks storage to sell that id,
 * then returns to the storage page and closes on success. With no weapon data, nothing is shown or
 * sent.
 */
using UnityEngine;
using Ixvovik;
using UnityEngine.UI;

public class SellWeaponPopPage : PopPageBase
{
    public Image weaponIcon;

    public Image frame;
    public Text apprise;

    public Label weaponFF;
    public Label weaponName;

    public StarLvWidget starLvWidget;
    public PropColorBgWidget colorBg;

    public Label tip;
    public Label price;

    private int _id;
    private WeaponData _weaponData;

    void Start()
    {
        RefreshUI();
    }

    public override void Init(params object[] options)
    {
        base.Init(options);
        // options[0] is the weapon id, unboxed as int.
        _id = (int)options[0];

        RefreshData();
    }

    public void CloseBtnClicked()
    {
        Close();
    }

    public void SellBtnClicked()
    {
        if (_weaponData == null)
        {
            return;
        }

        // No failure callback is passed, so only success gets a response here.
        StorageManager.Instance.ReqWeaponSell(_id, () => {
            PageManager.Instance.BackToPage("StoragePage");
            Close();
        }, null);
    }

    void RefreshData()
    {
        _weaponData = StorageManager.Instance.GetWeaponData(_id);
    }

    void RefreshUI()
    {
        if (_weaponData == null)
        {
            return;
        }

        weaponIcon.overrideSprite = ResUtil.GetPropIconByIconName(_weaponData.propsCfg.icon, true);
        // The power value follows a localized prefix and is wrapped in a white colour tag.
        weaponFF.Text = Localization.Instance.GetText("info017") + " <color=white>" + _weaponData.power.Value + "</color>";
        weaponName.Key = _weaponData.name;
        price.Text = _weaponData.GetSellPrice() + string.Empty;
        apprise.text = SwitchStar(_weaponData.Star);

        // The frame colour comes from the props' appraise value, and the background comes from the
        // revision's appraise value mapped through the star-level colour.
        frame.color = ResUtil.GetWeaponColorByPropColor(_weaponData.props.appraise);
        colorBg.SetColor((PropColor)WeaponData.GetWeaponColorWithStarLv(_weaponData.propsRev.appraise));
    }

    /// <summary>
    /// Maps star counts 1 to 10 to grades G, F, E, D, C, B, A, S, SS and SSS, so 8 gives "S". Any
    /// other value gives an empty string.
    /// </summary>
    private string SwitchStar(int startCount)
    {
        string returnString = string.Empty;
        switch (startCount)
        {
            case 1:
                returnString = "G";
                break;
            case 2:
                returnString = "F";

                break;
            case 3:
                returnString = "E";

                break;
            case 4:
                returnString = "D";

                break;
            case 5:
                returnString = "C";

                break;
            case 6:
                returnString = "B";

                break;
            case 7:
                returnString = "A";

                break;
            case 8:
                returnString = "S";

                break;
            case 9:
                returnString = "SS";

                break;
            case 10:
                returnString = "SSS";

                break;
        }
        return returnString;
    }

}
