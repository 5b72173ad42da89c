/*
 * Drives the popup for levelling up one weapon part: part buttons along the top, the selected
 * part's stats now and at the next level, the gold or diamond cost, the needed materials and where
 * the selected material drops. Init takes the starting part index and the WeaponData, binds every
 * part and material widget to its click handler, then selects the part. Selecting a part refreshes
 * red dots, highlight, stats and cost, and may select the first material, which rebuilds the drop
 * list. Both upgrade buttons post a request after a local storage check, and a successful reply
 * re-runs Init with fresh data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Ixvovik;
using UnityEngine.UI;

public class WeaponEquipUpgradePage : PopPageBase {

    /// <summary>
    /// Only the x of this arrow is moved, so that it sits under the selected part button.
    /// </summary>
    public RectTransform _arrowRt;
    public Text _consumeText;
    public Image _consumeIcon;
    public Text _dropText;
    public Text _dropDepot;
    public RectTransform _scrollContent;
    public AccoutreWidget _dropAccout;
    /// <summary>
    /// One red dot per part, indexed like _accoutres; InitAccoutre reads _redPoint[i] for every
    /// part widget, so this array must be at least as long as _accoutres.
    /// </summary>
    public Image[] _redPoint;
    /// <summary>
    /// Next-value arrows in the stats panel: index 0 level, 1 power, 2 damage, 3 the part-specific
    /// attribute row.
    /// </summary>
    public Image[] _arrowList;

    /// <summary>
    /// Played after a successful upgrade, indexed by part; a part index past the end of the array
    /// plays nothing.
    /// </summary>
    public ParticleSystem[] equipParticles;
    public ParticleSystem lightParticle;


    private AccoutreWidget[] _accoutres;
    /// <summary>
    /// Zero-based index of the selected part; the database query, the storage check and the server
    /// request all use _equipIdx + 1.
    /// </summary>
    private int _equipIdx;
    /// <summary>
    /// Index into _materials of the material whose drop info and stage list are shown.
    /// </summary>
    private int _matIdx;
    private UIListUtil _uiList;
    /// <summary>
    /// Material slots; ChangeMaterial addresses slots 0 to 4 by fixed index, so at least five must
    /// exist under BgImg/InfoWidget.
    /// </summary>
    private AccoutreWidget[] _materials;
    private WeaponData _weaponData;

    public Button OneClickUpgrade;
    public Button CloseBtn;

    private void Awake()
    {
        // Widgets are collected in hierarchy order, so a widget's place among them is its part or
        // material index.
        _accoutres = transform.Find("BgImg/TopWidget").gameObject.GetComponentsInChildren<AccoutreWidget>();
        _materials = transform.Find("BgImg/InfoWidget").gameObject.GetComponentsInChildren<AccoutreWidget>();
        _uiList = transform.Find("BgImg/InfoWidget").gameObject.GetComponent<UIListUtil>();
    }

    private void OnDestroy() {
        _accoutres = null;
        _materials = null;
    }

    /// <summary>
    /// options[0] must be the boxed int part index and options[1] the WeaponData, or the casts
    /// throw. OnUpradeSucc also calls this again, which rebinds every widget and reselects the same
    /// part.
    /// </summary>
    public override void Init(params object[] options)
    {
		base.Init (options);

        _equipIdx = (int)options[0];
        _weaponData = (WeaponData)options[1];
        InitAccoutre();
        // The stats, cost and materials are only filled in by this selection call.
        OnClickByAccoutre(_equipIdx);

        if (GlobalMiscData.TutorialPhase == TutorialPhase.Weapon_Upgrade)
            EventDispatcher.SendEvent( TutorialUpgradeWeapon.EventType.Tutorial_Click_UpgradeEquipOK.ToString() );
    }

    void InitAccoutre()
    {
        for (int i = 0; i < _accoutres.Length; ++i)
        {
            // Each widget gets its index and the callback, so a click reports that index back to
            // OnClickByAccoutre.
            _accoutres[i].Init(i, OnClickByAccoutre, new object[] { _weaponData.type });
            _redPoint[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < _materials.Length; ++i)
        {
            _materials[i].Init(i, OnClickByMaterial, new object[] { _weaponData.type });
        }
    }

    void SwicthStateAllAccoutre()
    {
        for (int i = 0; i < _accoutres.Length; ++i)
        {
            if (_equipIdx != i)
            {
                _accoutres[i].SwitchState(false);
            }
            else
            {
                _accoutres[i].SwitchState(true);
                // Only x follows the selected button; y and z keep the arrow's own height and
                // depth.
                _arrowRt.position = new Vector3(_accoutres[i].gameObject.GetComponent<RectTransform>().position.x, _arrowRt.position.y, _arrowRt.position.z);
            }
        }
    }

    // 获取部件类型描述
    string GetTypeText(int type)
    {
        // The argument is one-based (ChangeInfo passes _equipIdx + 1); any value outside 1 to 6
        // yields the literal "Error".
        if (type == 1)
        {
            return Ixvovik.Localization.Instance.GetText("acc009");
        }
        else if (type == 2)
        {
            return Ixvovik.Localization.Instance.GetText("acc007");
        }
        else if (type == 3)
        {
            return Ixvovik.Localization.Instance.GetText("acc008");
        }
        else if (type == 4)
        {
            return Ixvovik.Localization.Instance.GetText("acc006");
        }
        else if (type == 5)
        {
            return Ixvovik.Localization.Instance.GetText("acc010");
        }
        else if (type == 6)
        {
            return Ixvovik.Localization.Instance.GetText("acc011");
        }
        return "Error";
    }

    void ChangeInfo()
    {
        // Current level of the selected part; every next value on the page is computed for level +
        // 1, e.g. level 3 shows 3 and 4 and the power the weapon would have with this part at 4.
        int level = _weaponData.props.widgets[_equipIdx];

        Text TypeText = (Text)_uiList.GetObjWithString("TypeText");
        TypeText.text = GetTypeText(_equipIdx + 1);

        Text LvValue = (Text)_uiList.GetObjWithString("LvValue");
        LvValue.text = level.ToString();

        Text LvValue1 = (Text)_uiList.GetObjWithString("LvValue1");
        LvValue1.gameObject.SetActive(true);
        LvValue1.text = (level + 1).ToString();
        _arrowList[0].gameObject.SetActive(true);

        Text FPValue = (Text)_uiList.GetObjWithString("FPValue");
        FPValue.text = _weaponData.power.Desc();

        Text FPValue1 = (Text)_uiList.GetObjWithString("FPValue1");
        int power = _weaponData.GetPowerOnPartLvUpTo(_equipIdx, level + 1);

        // The next power and its arrow appear only when the next level strictly raises power;
        // equal or lower power hides both.
        if (power - _weaponData.power.Value > 0)
        {
            FPValue1.gameObject.SetActive(true);
            FPValue1.text = power.ToString();
            _arrowList[1].gameObject.SetActive(true);
        }
        else
        {
            FPValue1.gameObject.SetActive(false);
            _arrowList[1].gameObject.SetActive(false);
        }

        Text DamageValue = (Text)_uiList.GetObjWithString("DamageValue");
        DamageValue.text = _weaponData.damage.Value.ToString();

        Text DamageValue1 = (Text)_uiList.GetObjWithString("DamageValue1");
        // Damage has no next-level preview here: its next value and arrow are always hidden.
        DamageValue1.gameObject.SetActive(false);
        _arrowList[2].gameObject.SetActive(false);
               
        // The Crit labels form a generic attribute row whose title and value depend on the
        // selected part, not only on crit.
        Text CritText = (Text)_uiList.GetObjWithString("CritText");


        Text CritValue = (Text)_uiList.GetObjWithString("CritValue");

        Text CritValue1 = (Text)_uiList.GetObjWithString("CritValue1");
        CritValue1.gameObject.SetActive(false);
        _arrowList[3].gameObject.SetActive(false);


        // The selected part's attribute at level + 1, or null; on null the next value and arrow
        // stay hidden as set above.
        object nextLevelAttrValue = _weaponData.GetValueOnPartLvUpTp(_equipIdx, level + 1);


        // Each part index pairs with one attribute and one attribute class: 0 crit and 4 penetrate
        // are percent, 1 fire rate, 3 accuracy and 5 recoil are float, 2 ammo is int. The cast in
        // each branch must match what GetValueOnPartLvUpTp returns for that index, or it throws
        // InvalidCastException. An index above 5 leaves the row's title and value from the
        // previous selection.
        if ( _equipIdx == 0)
        {
            CritText.text = Ixvovik.Localization.Instance.GetText("info009");
            CritValue.text = _weaponData.crit.Desc();

            if (nextLevelAttrValue != null)
            {
                var power1 = (WeaponData.WeaponPercentAttr)nextLevelAttrValue;
                CritValue1.gameObject.SetActive(true);
                CritValue1.text = power1.Desc();
                _arrowList[3].gameObject.SetActive(true);                
            }

        }
        else if (_equipIdx == 1)
        {
            CritText.text = Ixvovik.Localization.Instance.GetText("info020");
            CritValue.text = _weaponData.shotsPerSec.Desc();

            if (nextLevelAttrValue != null)
            {
                var power1 = (WeaponData.WeaponFloatAttr)nextLevelAttrValue;
                CritValue1.gameObject.SetActive(true);
                CritValue1.text = power1.Desc();
                _arrowList[3].gameObject.SetActive(true);
            }
        }
        else if (_equipIdx == 2)
        {
            CritText.text = Ixvovik.Localization.Instance.GetText("info021");
            CritValue.text = _weaponData.ammo.Desc();

            if (nextLevelAttrValue != null)
            {
                var power1 = (WeaponData.WeaponIntAttr)nextLevelAttrValue;
                CritValue1.gameObject.SetActive(true);
                CritValue1.text = power1.Desc();
                _arrowList[3].gameObject.SetActive(true);
            }
        }
        else if (_equipIdx == 3)
        {
            CritText.text = Ixvovik.Localization.Instance.GetText("info022");
            CritValue.text = _weaponData.accuracy.Desc();

            if (nextLevelAttrValue != null)
            {
                var power1 = (WeaponData.WeaponFloatAttr)nextLevelAttrValue;
                CritValue1.gameObject.SetActive(true);
                CritValue1.text = power1.Desc();
                _arrowList[3].gameObject.SetActive(true);
            }
        }
        else if (_equipIdx == 4)
        {
            CritText.text = Ixvovik.Localization.Instance.GetText("info023");
            CritValue.text = _weaponData.penetrate.Desc();

            if (nextLevelAttrValue != null)
            {
                var power1 = (WeaponData.WeaponPercentAttr)nextLevelAttrValue;
                CritValue1.gameObject.SetActive(true);
                CritValue1.text = power1.Desc();
                _arrowList[3].gameObject.SetActive(true);
            }
        }
        else if (_equipIdx == 5)
        {
            CritText.text = Ixvovik.Localization.Instance.GetText("info024");
            CritValue.text = _weaponData.recoil.Desc();

            if (nextLevelAttrValue != null)
            {
                var power1 = (WeaponData.WeaponFloatAttr)nextLevelAttrValue;
                CritValue1.gameObject.SetActive(true);
                CritValue1.text = power1.Desc();
                _arrowList[3].gameObject.SetActive(true);
            }
        }      
    }

    void ChangeMaterial()
    {
        int lv = _weaponData.props.widgets[_equipIdx];
        // Looks up the cost row for this weapon type, the one-based part and the part's current
        // level, e.g. part index 2 at level 3 queries wtype=3 and lv=3; only the first row is
        // used.
        List<WeaponWidgetUpgrade> upgrades = DAO<WeaponWidgetUpgrade>.GetInfosWithSqlPrepare("select * from WeaponWidgetUpgrade where type=? and wtype=? and lv=? order by lv",
            new object[]{ _weaponData.type, _equipIdx + 1, lv });
        // With no matching row the cost and material slots keep whatever the previously selected
        // part showed.
        if (upgrades.Count < 1)
            return;
        var upinfo = upgrades[0];

        // A diamond cost takes precedence; gold is shown only when cost_diamond is zero or less.
        if (upinfo.cost_diamond > 0)
        {
            // The diamond sprite is set here as an override; a gold cost clears it so the Image's
            // own sprite from the prefab shows again.
            _consumeIcon.overrideSprite = Resources.Load("Textures/MainPage/zuanshi", typeof(Sprite)) as Sprite;
            _consumeText.text = upinfo.cost_diamond.ToString();
        }
        else
        {
            _consumeIcon.overrideSprite = null;
            _consumeText.text = upinfo.cost_gold.ToString();
        }

        // 材料
        var wMat = _materials[0];
        // Each of the five slots is shown only when its need count is positive; slot order follows
        // the fields suffixed w, g, b, p, o.
        if (upinfo.need_w <= 0)
            wMat.gameObject.SetActive(false);
        else
        {
            wMat.gameObject.SetActive(true);
            wMat.Refresh(upinfo.mat_id_w, upinfo.need_w);
            // Only slot 0 triggers a material selection; when slot 0 is hidden this method leaves
            // _matIdx unchanged, so the drop panel keeps its previous material.
            OnClickByMaterial(0);
        }
        var gMat = _materials[1];
        if (upinfo.need_g <= 0)
            gMat.gameObject.SetActive(false);
        else
        {
            gMat.gameObject.SetActive(true);
            gMat.Refresh(upinfo.mat_id_g, upinfo.need_g);
        }
        var bMat = _materials[2];
        if (upinfo.need_b <= 0)
            bMat.gameObject.SetActive(false);
        else
        {
            bMat.gameObject.SetActive(true);
            bMat.Refresh(upinfo.mat_id_b, upinfo.need_b);
        }
        var pMat = _materials[3];
        if (upinfo.need_p <= 0)
            pMat.gameObject.SetActive(false);
        else
        {
            pMat.gameObject.SetActive(true);
            pMat.Refresh(upinfo.mat_id_p, upinfo.need_p);
        }
        var oMat = _materials[4];
        if (upinfo.need_o <= 0)
            oMat.gameObject.SetActive(false);
        else
        {
            oMat.gameObject.SetActive(true);
            oMat.Refresh(upinfo.mat_id_o, upinfo.need_o);
        }
    }

    void OnClickByAccoutre(int id)
    {
        // Every part's red dot is recomputed with the one-based part type; a dot shows only when
        // storage reports enough for that part's upgrade.
        for (int i = 0; i < _redPoint.Length; i++ )
        {
            StorageManager.EquipmentErrorCode checkCode = StorageManager.Instance.WeaponEquipmentIsEnough(_weaponData.props.id, i + 1);
            if (checkCode == StorageManager.EquipmentErrorCode.enough)
                _redPoint[i].gameObject.SetActive(true);
            else
                _redPoint[i].gameObject.SetActive(false);
        }

        // _equipIdx must be set before the three refreshes below, which all read it.
        _equipIdx = id;
        SwicthStateAllAccoutre();
        ChangeInfo();
        ChangeMaterial();
    }

    void SwicthStateAllMaterial()
    {
        for (int i = 0; i < _materials.Length; ++i)
        {
            if (_matIdx != i)
            {
                _materials[i].SwitchState(false);
            }
            else
            {
                _materials[i].SwitchState(true);                
            }
        }
    }

    void OnClickByMaterial(int id)
    {
        // _matIdx must be set first, since the highlight, drop info and stage list all read it.
        _matIdx = id;
        SwicthStateAllMaterial();
        ChangeDropInfo();
        ChangeScroll();
    }

    void ChangeDropInfo()
    {
        AccoutreWidget widget = _materials[_matIdx];

        // The material's name field is used as a localization key.
        _dropText.text = Ixvovik.Localization.Instance.GetText(widget.PropData.name);
        // A localized label followed by the widget's MaterialCount.
        _dropDepot.text = string.Format("{0} {1}", Localization.Instance.GetText("p010"), widget.MaterialCount.ToString());

        _dropAccout.Refresh(widget.PropData.id);
    }

    void AddTollgateInfo(int tollgateId)
    {
        GameObject go = Instantiate(Resources.Load("Prefabs/UI/NewWidget/TollgateInfoWidget")) as GameObject;
        // worldPositionStays false keeps the prefab's local layout inside the scroll content.
        go.transform.SetParent(_scrollContent, false);
        TollgateInfoWidget widget = go.GetComponent<TollgateInfoWidget>();
        // OnClickTollgate closes the page whatever stage id it receives.
        widget.Init(tollgateId, OnClickTollgate);
    }

    void OnClickTollgate(int id)
    {
        OnClose();
    }

    void ClearTollgateInfo()
    {
        // Destroy only takes effect at the end of the frame, so the children still exist during
        // this loop and childCount stays fixed.
        for (int i = 0; i < _scrollContent.childCount; ++i)
        {
            Destroy(_scrollContent.GetChild(i).gameObject);
        }
        // DetachChildren removes them from the hierarchy at once, so the grid height measured in
        // ChangeScroll counts only the entries added afterwards.
        _scrollContent.DetachChildren();
        // Scrolls the list back to the top for the new material.
        _scrollContent.anchoredPosition = new Vector2(_scrollContent.anchoredPosition.x, 0);
    }

    void ChangeScroll()
    {
        ClearTollgateInfo();

        AccoutreWidget widget = _materials[_matIdx];
        // The drop guide is keyed by the material's prop id; its six stage slots are checked in
        // order, and zero or less means empty.
        DropGuide dropGuid = DAO<DropGuide>.GetById(widget.PropData.id);
        if (dropGuid.sl1 > 0)
            AddTollgateInfo(dropGuid.sl1);
        if (dropGuid.sl2 > 0)
            AddTollgateInfo(dropGuid.sl2);
        if (dropGuid.sl3 > 0)
            AddTollgateInfo(dropGuid.sl3);
        if (dropGuid.sl4 > 0)
            AddTollgateInfo(dropGuid.sl4);
        if (dropGuid.sl5 > 0)
            AddTollgateInfo(dropGuid.sl5);
        if (dropGuid.sl6 > 0)
            AddTollgateInfo(dropGuid.sl6);

        // Resizes the content to the new entries so the scroll range matches them.
        float height = UiUtil.GetGridHeight(_scrollContent);
        _scrollContent.sizeDelta = new Vector2(_scrollContent.sizeDelta.x, height);
    }

    public void OnClose()
    {
        // If the weapon stands at the cap for its current star, closing during the upgrade
        // tutorial sends the star-promotion tutorial event.
        if (_weaponData.Level == _weaponData.GetCurStarMaxLv() && GlobalMiscData.TutorialPhase == TutorialPhase.Weapon_Upgrade)
            EventDispatcher.SendEvent( TutorialUpgradeWeapon.EventType.Tutorial_Click_UpgradeStarPromote .ToString());
        
        // Destroy is deferred to the end of the frame, so base.Close still runs on a live object.
        Destroy(gameObject);
        base.Close();
    }

    /// <summary>
    /// Both upgrade buttons share SendUprade and differ only in the op value sent: 0 here, 1 from
    /// OnClickLFull.
    /// </summary>
    public void OnClickUprade()
    {
        SendUprade(0);
    }

    public void OnClickLFull()
    {
        SendUprade(1);
    }

    bool Check()
    {
        // Checks the selected one-based part against storage; each failure code opens its own
        // popup and blocks the request.
        StorageManager.EquipmentErrorCode checkCode = StorageManager.Instance.WeaponEquipmentIsEnough(_weaponData.props.id, _equipIdx + 1);
        if (checkCode == StorageManager.EquipmentErrorCode.levelError)
        {
            //优先检测等级限制
            HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float019"));
            return false;
        }
        else if (checkCode == StorageManager.EquipmentErrorCode.materialNoEnough)
        {
            //其次检测材料
            HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float020"));
            return false;
        }
        else if (checkCode == StorageManager.EquipmentErrorCode.diamondNoEnough)
        {
            HudManager.Instance.PopDiamondPopView();
            return false;
        }
        else if (checkCode == StorageManager.EquipmentErrorCode.goldNoEnough)
        {
            HudManager.Instance.PopGoldPopView();
            return false;
        }
        else if (checkCode == StorageManager.EquipmentErrorCode.configNoExist)
        {
            HudManager.Instance.PopSimpleAlertView("local data error");
            return false;
        }
        // Any code not listed above, including enough, lets the request go out.
        return true;
    }

    void SendUprade(int op)
    {
        if (!Check())
            return;

        Dictionary<string, string> args = new Dictionary<string, string>();

        args.Add("id", _weaponData.props.id.ToString());
        // The server receives the same one-based part type used in the local check.
        args.Add("type", (_equipIdx + 1).ToString());
        args.Add("op", op.ToString());
        args.Add("weapon_type", _weaponData.weaponType.ToString());

        HttpManager.Instance.SendPopError(UIURLDefs.Weapon_WidgetUpgrade, "post", args, OnUpradeSucc);
    }

    void OnUpradeSucc(LitJson.JsonData data)
    {
        UIAudioManager.Instance.PlayEffect(UIAudioDefs.Ef_Gun_Part_LvUp, 1, false);

        int id = _weaponData.props.id;
        // Re-reads the weapon from StorageManager by id and re-runs Init with the same part index,
        // so levels, costs and red dots are recomputed; Init also sends its own tutorial event
        // before the one below.
        Init(_equipIdx, StorageManager.Instance.GetWeaponData(id));
        // Broadcast only after this page has been rebuilt from the new data.
        EventDispatcher.SendEvent(UIEventKeyDef.UI_WIP_Refresh);

        if (_equipIdx < equipParticles.Length)
        {
            equipParticles[_equipIdx].Play();
        }

        if (GlobalMiscData.TutorialPhase == TutorialPhase.Weapon_Upgrade)
            EventDispatcher.SendEvent(TutorialUpgradeWeapon.EventType.Tutorial_Click_UpgradeEquipClose.ToString());     
    }   

    void OnUpradeFail(string msg)
    {           
        // Shows the given message as a simple alert.
        HudManager.Instance.PopSimpleAlertView(msg);
    }

    
}
