/*
 * Popup showing one mercenary's image, name, description and attribute values. Init takes a
 * LansquenetRoleInfo, and RefreshData stores its attribute set in two fields. RefreshUI then
 * writes one value per max label, using the label's index as an Attr to choose both the source
 * field and the number format.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;

public class DetailAidePopPage : PopPageBase
{
    /// <summary>
    /// Order matters: label index i maps to (Attr)i, so selectedAttrMaxLabels must follow this
    /// order from Power to AtkInterval.
    /// </summary>
    enum Attr
    {
        Power,
        HP,
        Defence,
        Crit,
        ReloadAcc,
        HitRate,
        HurtVoid,
        AtkInterval,
    }

    [Header("----- Aide Desc Info -----")]
    public Image icon;
    public Label name;
    public Label desc;
    public Image priceIcon;
    public Label price;
    public PropColorBgWidget propColorBg;

    [Header("----- Aide Attr Info -----")]
    public Label[] selectedAttrLabels;
    public Label[] selectedAttrMaxLabels;

    private RoleAttribute _aideAttr;
    private RoleAttribute _aideAttrMax;
    private LansquenetRoleInfo _lansData;

    public override void Init(params object[] options){
        base.Init(options);

        _lansData = (LansquenetRoleInfo)options[0];

        RefreshData();
        RefreshUI();
    }

    public void CloseBtnClicked(){
        Close();
    }

    private void RefreshData()
	{
        _aideAttr = _lansData.roleAttr;
        // Both fields refer to the same roleAttr object.
        _aideAttrMax = _lansData.roleAttr;
	}

	private void RefreshUI()
    {
        icon.overrideSprite = ResUtil.GetLansLargeById(_lansData.lansProps.id);
        name.Key = _lansData.lansProps.name;
        desc.Text = string.Format("{0}: {1}", Localization.Instance.GetText("pinfo017"), Localization.Instance.GetText(_lansData.lansProps.desc));

        // With more than eight labels, the extra indices fall outside Attr, read 0 and print "0".
        for(int i=0; i<selectedAttrMaxLabels.Length; i++)
        {
            selectedAttrMaxLabels[i].Text = DataShowFormat(GetAttrDataWithIndex(_aideAttrMax, (Attr)i), (Attr)i);
        }
    }

    /// <summary>
    /// Maps an Attr to the matching RoleAttribute field; a value outside the enum returns 0.
    /// </summary>
    private float GetAttrDataWithIndex(RoleAttribute roleAttr, Attr type)
    {
        float result = 0;
        switch (type)
        {
            case Attr.Crit:
                result = roleAttr.critRate;
                break;
            case Attr.Defence:
                result = roleAttr.defense;
                break;
            case Attr.HitRate:
                result = roleAttr.hitRate;
                break;
            case Attr.HP:
                result = roleAttr.maxHp;
                break;
            case Attr.ReloadAcc:
                result = roleAttr.reloadSpeedFactor;
                break;
            case Attr.Power:
                result = roleAttr.battlePower;
                break;
            case Attr.HurtVoid:
                result = roleAttr.hurtAvoid;
                break;
            case Attr.AtkInterval:
                result = roleAttr.atkInterval;
                break;
        }
        return result;
    }

    private string DataShowFormat(float data, Attr type)
    {
        string result = "0";
        switch(type)
        {
            case Attr.Crit:
            case Attr.ReloadAcc:
            case Attr.HitRate:
                // Rate values print as a percentage with one decimal, e.g. 0.125 becomes 12.5 %,
                // with spacing and symbol set by the current culture.
                result = string.Format("{0:p1}", data);
                break;
            case Attr.Defence:
            case Attr.HP:
            case Attr.Power:
                // Whole-number stats round up, e.g. 1203.2 shows 1204.
                result = Mathf.CeilToInt(data) + "";
                break;
            case Attr.HurtVoid:
            case Attr.AtkInterval:
                // One fixed decimal, e.g. 1.24 shows 1.2.
                result = string.Format("{0:f1}", data);
                break;
        }

        return result;
    }
}
