using UnityEngine;
using UnityEngine.UI;
using Ixvovik;

public class AwardData
{
    public int id;
    public int count;
    public int rev;
}
/// <summary>
/// Shows one reward: icon, background colour, name and count from an AwardData.
/// </summary>
public class AwardWidget : WidgetBase {

    public Image    triangle;
    public Image    icon;
    public Image    propBg;
    public Label    countLabel;
    public Label    propName;

    //system data
    private AwardData   _awardData;
    private Props       _propInfo;
    private PropsRev    _propRev;

    public override void Init(params object[] options)
    {
        _awardData = options[0] as AwardData;
        RefreshData();
        RefreshUI();
    }

    void RefreshData()
    {
        _propInfo = StorageManager.Instance.GetProps(_awardData.id);
        // rev selects a PropsRev row, whose appraise colours weapon-like props.
        _propRev = DAO<PropsRev>.GetById(_awardData.rev);
    }

    void RefreshUI()
    {
        //if this is not item widget , however is equip or weapon, we will not update the UI, we will update the ui with element widget
        if( _propInfo == null )
        {
            // Props unknown to StorageManager are drawn by another widget, so this one stays
            // untouched.
            return;
        }
        // Types 1 and 12 take their colour from the revision's appraise value and use the special
        // icon. Other types use the prop's own colour and icon.
        bool hasAppraise = _propInfo.type == 1 || _propInfo.type == 12;
        //reset the color of backgroud
        int propColor = hasAppraise ? WeaponData.GetWeaponColorWithStarLv(_propRev.appraise) : _propInfo.color;
        Color color = ResUtil.GetColorByPropColor(propColor);
        propBg.color = hasAppraise ? ResUtil.GetWeaponColorByPropColor(_propRev.appraise) : color;
        //reset the icon of the prop
        icon.overrideSprite = hasAppraise ?
            ResUtil.GetPropIconByIconName(_propInfo.icon_special, true) :
            ResUtil.GetPropIconByIconName(_propInfo.icon, false);
        //reset the name of the prop
        propName.Key = _propInfo.name;
        // The name keeps the plain prop colour even when the background uses the appraise colour.
        propName.OriginalText.color = color;
        //reset the count of the prop
        countLabel.Text = "" + _awardData.count;

    }
}
