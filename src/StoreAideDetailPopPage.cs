/*
 * Shows a store goods item that sells an aide, with its picture, description, price and stats.
 * Init takes the goods id. RefreshData resolves that id to a purchase record, the item's props and
 * a revision row, then builds role server data from the revision so LansquenetRoleInfo can compute
 * both current and maximum attributes. RefreshUI writes these into labels, and each label's array
 * index picks the attribute it shows. Buying sends the goods id out as an event and closes the
 * page.
 */
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;

public class StoreAideDetailPopPage : PopPageBase {
    [Header("----- Aide Desc Info -----")]
    public Image icon;
    public Label desc;

    public Image priceIcon;
    public Image skillIcon;
    public Label price;

    public PropColorBgWidget propColorBg;

    [Header("----- Aide Attr Info -----")]
    public Label[] selectedAttrLabels;
    public Label[] selectedAttrMaxLabels;

    int _goodsId;

    Props _props;
    PropsRev _propsRev;
    LansquenetRoleInfo lri;
    RoleAttribute _aideAttr;
    RoleAttribute _aideAttrMax;
    PurchaseItem _purchaseItem;

    public override void Init(params object[] options) {
        base.Init(options);

        _goodsId = (int)options[0];
        RefreshData();
        RefreshUI();
    }

    public void BuyBtnClicked() {
        // Sends the goods id with a second argument of 1 and closes at once, without waiting for
        // the purchase result.
        EventDispatcher.SendEvent(UIEventKeyDef.UI_SP_BuyGoods, _goodsId, 1);
        Close();
    }

    public void CloseBtnClicked() {
        Close();
    }

    private void RefreshData() {
        _purchaseItem = DAO<PurchaseItem>.GetById(_goodsId);

        // Only the first item slot of the purchase record is read.
        int propsId = _purchaseItem.item1_id;
        int propsRevId = _purchaseItem.item1_rev_id;
        _props = StorageManager.Instance.GetProps(propsId);
        _propsRev = DAO<PropsRev>.GetById(propsRevId);

        // The role id is 0. lansq_id, level and star come from the props and the revision, and all
        // five equip slots take the revision's widget level, so the stats reflect that preset
        // build.
        LansquenetRoleSrvData aideData = new LansquenetRoleSrvData();
        aideData.id = 0;
        aideData.lansq_id = _props.id;
        aideData.lv = _propsRev.level;
        aideData.star = _propsRev.star;
        aideData.equips = new int[5];
        for(int i = 0; i < 5; ++i) {
            aideData.equips[i] = _propsRev.widget_level;
        }

        lri = new LansquenetRoleInfo();
        // Init must run before roleAttr and GetMaxAttr are read.
        lri.Init(aideData);

        _aideAttr = lri.roleAttr;
        _aideAttrMax = lri.GetMaxAttr();
    }

    private void RefreshUI() {
        icon.overrideSprite = ResUtil.GetLansLargeById(_props.id);

        string skillParamDesc = lri.GetSkillParam1Desc();
        // The localized props text carries a {0} slot for the first skill parameter. The result is
        // then prefixed by the localized shop022 heading and a line break.
        string lansqDesc = string.Format(Localization.Instance.GetText(_props.desc), skillParamDesc);
        desc.Text = string.Format("{0}: \n{1}", Localization.Instance.GetText("shop022"), lansqDesc);

        priceIcon.overrideSprite = ResUtil.GetMoneyIconByType(_purchaseItem.price_type);
        skillIcon.overrideSprite = ResUtil.GetLansSkillById(lri.lansBaseInfo.id);
        price.Text = _purchaseItem.price + string.Empty;

        // Label i shows Attr i, so both arrays must follow the Attr enum order. Any index past
        // SkillAvoid reads 0 and shows "0".
        for(int i = 0; i < selectedAttrLabels.Length; ++i) {
            selectedAttrLabels[i].Text = DataShowFormat(GetAttrDataWithIndex(_aideAttr, (Attr)i), (Attr)i);
        }

        for(int i = 0; i < selectedAttrMaxLabels.Length; ++i) {
            selectedAttrMaxLabels[i].Text = DataShowFormat(GetAttrDataWithIndex(_aideAttrMax, (Attr)i), (Attr)i);
        }
    }

    /// <summary>
    /// Values outside the listed cases give 0.
    /// </summary>
    private float GetAttrDataWithIndex(RoleAttribute roleAttr, Attr type) {
        float data;
        switch(type) {
            case Attr.Power:
                data = roleAttr.battlePower;
                break;
            case Attr.HP:
                data = roleAttr.maxHp;
                break;
            case Attr.Defence:
                data = roleAttr.defense;
                break;
            case Attr.Crit:
                data = roleAttr.critRate;
                break;
            case Attr.ReloadAcc:
                data = roleAttr.reloadSpeedFactor;
                break;
            case Attr.HitRate:
                data = roleAttr.hitRate;
                break;
            case Attr.HurtVoid:
                data = roleAttr.hurtAvoid;
                break;
            case Attr.AtkInterval:
                data = roleAttr.atkInterval;
                break;
            case Attr.SkillAvoid:
                data = roleAttr.lans_avoid_skill;
                break;
            default:
                data = 0;
                break;
        }
        return data;
    }

    /// <summary>
    /// Power, HP and Defence round up to whole numbers. Crit, reload, hit rate and skill avoid show
    /// as percents, so 0.125 gives "12.5 %" in the invariant culture.
    /// </summary>
    private string DataShowFormat(float data, Attr type) {
        string format;
        switch(type) {
            case Attr.Power:
            case Attr.HP:
            case Attr.Defence:
                format = Mathf.CeilToInt(data) + string.Empty;
                break;
            case Attr.Crit:
            case Attr.ReloadAcc:
            case Attr.HitRate:
            case Attr.SkillAvoid:
                format = string.Format("{0:p1}", data);
                break;
            // These two show one decimal place, so 0.84 gives "0.8".
            case Attr.HurtVoid:
            case Attr.AtkInterval:
                format = string.Format("{0:f1}", data);
                break;
            default:
                format = "0";
                break;
        }
        return format;
    }

    /// <summary>
    /// Order matters: these values are the indices into selectedAttrLabels and
    /// selectedAttrMaxLabels.
    /// </summary>
    private enum Attr {
        Power,
        HP,
        Defence,
        Crit,
        ReloadAcc,
        HitRate,
        HurtVoid,
        AtkInterval,
        SkillAvoid
    }
}
