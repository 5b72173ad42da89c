/*
 * Shows the equipped primary and secondary weapon of the player (_who 0) or of a lansquenet, and
 * manages the bag panels used to pick replacements. Init stores who to show and which slots to
 * load; RefreshData reads the equipped ids and weapon records, and RefreshUI draws them. Bag cells
 * report picks through events that fill _selectWeapon, weapondata and _selectSubWeapon. OnConfirm
 * sends the equip request for whichever bag is open and reloads on success. Opening or closing a
 * bag sends an animation event that this widget handles itself by sliding WeaponBagInfo from
 * OutPsition to InPsition.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Ixvovik;

public class WeaponReplaceWidget : WidgetBase
{

    public GameObject WeaponPanel;
    public GameObject MaskFram;
    public RectTransform WeaponBagInfo;
    public Vector2 OutPsition, InPsition;
    public GameObject levelIntroduce;
    private IEnumerator _moveAni;
    private bool isWeaponBag = false;
    private bool isIntroduce = false;
    private float _elapse;
    public float duration;


    public GameObject WeaponBag;
    public WidgetScrollRect _widgetSrollRect;
    public Label weaponFireLabel;
    public Image weaponIcon;
    public Image primaryPorperty;
    public Label weaponLv;
    public Label weaponName;
    public Image weaponFrame;

    //副武器信息
    [Header("-------------------------subweapon-----------------------")]
    public GameObject subWeaponBag;
    public SubWeaponWidgetScrollRect sub_widgetSrollRect;
    public Label subweaponFireLabel;
    public Image subweaponIcon;
    public Label subweaponLv;
    public Label subweaponName;
    public Image subweaponFrame;
    public Image subweaponProperty;

    private WeaponData _weaponData;
    private WeaponData _selectWeapon;
    private WeaponSkillData _selectSubWeapon;
    private WeaponSkillData _subwepaondata;
    /// <summary>
    /// _id and _subid are the equipped primary and secondary ids loaded by RefreshData and passed
    /// to WeaponInfoPage.
    /// </summary>
    private int _id;
    private int _subid;

    //准备发送到服务接收的数据数据
    Dictionary<string, object> weapondata = new Dictionary<string, object>();

    [Header("-------------------------LevelInfo-----------------------")]
    private Ixvovik.StageLevel _stagename;
    /// <summary>
    /// Any other value is used as a key into StorageManager's lansquenetDict.
    /// </summary>
    int _who = -1;  // 0-player
    private WeaponPosType _weaponPosType = WeaponPosType.Primary;
    private WeaponPosType _subweaponPosType = WeaponPosType.Secondary;

    /// <summary>
    /// Static, so the value outlives this widget: it is set to 1 on entering the primary store and
    /// to 2 on entering the secondary store.
    /// </summary>
    public static int index = 0;
    /// <summary>
    /// Handlers are added each time the widget is enabled and removed in OnDestroy.
    /// </summary>
    void OnEnable()
    {
        AttachEvent();
    }

    void AttachEvent()
    {
        EventDispatcher.RegEvent(UIEventKeyDef.UI_ChangeWeapon_Animation, OnEnterAni);
        //把数据传过来
        EventDispatcher.RegEvent(UIEventKeyDef.UI_ChangeWeapon_info, WeaponChange);
        EventDispatcher.RegEvent(UIEventKeyDef.UI_CWE_ChangeSecondWeapon, WeaponSecondaryChange);

    }
    void OnDestroy()
    {
        DetachEvent();
    }

    void DetachEvent()
    {       
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_ChangeWeapon_Animation, OnEnterAni);
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_ChangeWeapon_info, WeaponChange);
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_CWE_ChangeSecondWeapon, WeaponSecondaryChange);
    }
    public override void Init(params object[] options)
    {
        // options must be (who, primary slot type, secondary slot type) in that order.
        _who = (int)options[0];
        isWeaponBag = false;
        _weaponPosType = (WeaponPosType)options[1];
        _subweaponPosType = (WeaponPosType)options[2];
        RefreshData();
        RefreshUI();
    }

    /// <summary>
    /// Takes the weapon id from options[1], reloads that weapon and rebuilds the bag list.
    /// </summary>
    object[] OnReplaceWeapon(bool hasCallback, object[] options)
    {
        _id = (int)options[1];
        _weaponData = StorageManager.Instance.GetWeaponData(_id);
        RefreshUI();
        _widgetSrollRect.Init();
        return null;

    }

    public void OnWeaponBag(Button btn)
    {
        // If the level introduction shows but the weapon panel does not, this opens the panel and
        // its mask first, so the check below sees the panel active.
        if (levelIntroduce.activeSelf && !WeaponPanel.activeSelf)
        {
            levelIntroduce.SetActive(true);
            WeaponPanel.SetActive(true);
            MaskFram.SetActive(true);
        }
        if (WeaponPanel.activeSelf)
        {
            // The pressed button's GameObject name picks which bag opens. Each branch shows one
            // bag, hides the other, and sends the animation event that this widget's OnEnterAni
            // turns into a slide.
            if (btn.name == "Replace")
            {
                WeaponBag.SetActive(true);
                subWeaponBag.SetActive(false);
                RefreshUI();
                _widgetSrollRect.Init();
                EventDispatcher.SendEvent(UIEventKeyDef.UI_ChangeWeapon_Animation);
                isWeaponBag = true;
            }
            if (btn.name == "SubReplace")
            {
                subWeaponBag.SetActive(true);
                WeaponBag.SetActive(false);
                sub_widgetSrollRect.Init();
                EventDispatcher.SendEvent(UIEventKeyDef.UI_ChangeWeapon_Animation);
                RefreshUI();
            }
        }

    }
    public void OnUpgradeWeapon(Button btn)
    {
        // Upgrading is blocked until stage level 11020 is won. Otherwise both panels close and
        // WeaponInfoPage opens for the equipped primary or secondary id, chosen by button name.
        if (!StageManager.Instance.IsStageLevelWin(11020))
        {
            HudManager.Instance.PopSimpleAlertView(">>Need Stage UnLocked 1-2<<", false);
            return;
        }
        WeaponPanel.SetActive(false);
        MaskFram.SetActive(false);
        if (btn.name == "Strengthen")
        {
            PageManager.Instance.GoPage("WeaponInfoPage", _id, false);
        }
        if (btn.name == "SubStrengthen")
        {
            PageManager.Instance.GoPage("WeaponInfoPage", _subid, false);
        }
    }

    public void OnConfirm()
    {
        // The visible bag decides the slot; nothing is sent when that bag has no pick or when
        // neither bag is open.
        if (WeaponBag.activeSelf)
        {
            if (_selectWeapon == null) return;

            // The primary id comes from the picked row's "id" key, which WeaponChange stores
            // together with _selectWeapon.
            StorageManager.Instance.ReqEquipWeaponChange(_who, WeaponPosType.Primary, (int)weapondata["id"],
                succ: delegate ()
                {
                    HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float003"), false);
                    // On success the equipped ids are read again and redrawn; on failure the
                    // display stays as it was and a fixed alert shows.
                    RefreshData();
                    RefreshUI();
                },
                err: delegate (int ec, string em)
                {
                    HudManager.Instance.PopSimpleAlertView("WeaponTypeError", false);
                });

        }
        else if (subWeaponBag.activeSelf)
        {
            if (_selectSubWeapon == null) return;
            StorageManager.Instance.ReqEquipWeaponChange(_who, WeaponPosType.Secondary, _selectSubWeapon.props.id,
            succ: delegate ()
            {
                HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float003"), false);
                RefreshData();
                RefreshUI();
            },
                err: delegate (int ec, string em)
                {
                    HudManager.Instance.PopSimpleAlertView("WeaponTypeError", false);
                });
        }
        
    }
    public void OncloseBag()
    {
        // Closes only when both the weapon panel and the level introduction are active, and
        // destroys both lists' cells so the next open rebuilds them.
        if (WeaponPanel.activeSelf && levelIntroduce.activeSelf)
        {
            levelIntroduce.SetActive(true);
            _widgetSrollRect.DestroyWeapon();
            sub_widgetSrollRect.DestroyWeapon();
            WeaponPanel.SetActive(false);
            MaskFram.SetActive(false);
            isIntroduce = true;
            isWeaponBag = false;
            EventDispatcher.SendEvent(UIEventKeyDef.UI_ChangeWeapon_Animation);
        }
    }
    /// <summary>
    /// With no primary weapon, only the primary power and level are reset before returning. The
    /// secondary part is skipped when _subwepaondata is not loaded.
    /// </summary>
    void RefreshUI()
    {
        if (_weaponData == null)
        {
            weaponFireLabel.Text = "0";
            weaponLv.Text = "0";
            return;
        }
        weaponIcon.overrideSprite = ResUtil.GetPropIconByIconName(_weaponData.propsCfg.icon, true);
        primaryPorperty.overrideSprite = ResUtil.GetWeaponPropIconByWeaponPrimaryType(_weaponData);
        primaryPorperty.SetNativeSize();
        weaponFrame.color = ResUtil.GetWeaponColorByPropColor(_weaponData.appraise);
        weaponName.Key = _weaponData.weaponInfo.name;

        weaponFireLabel.Text = string.Empty + _weaponData.power.Desc(true);
        weaponLv.Text = "LV." + _weaponData.Level;


        //副武器
        if (_subwepaondata == null) return;
        subweaponIcon.overrideSprite = ResUtil.GetWeaponSmallIconById(_subwepaondata.weaponInfo.id);
        subweaponFrame.color = ResUtil.GetWeaponColorByPropColor(_subwepaondata.appraise);
        subweaponName.Key = _subwepaondata.weaponInfo.name;

        subweaponFireLabel.Text = string.Empty + _subwepaondata.power.Desc(true);

        subweaponLv.Text = "LV." + _subwepaondata.Level;

        subweaponProperty.overrideSprite = ResUtil.GetWeaponPropIconByWeaponSubType(_subwepaondata);
        subweaponProperty.SetNativeSize();
        // Applied after SetNativeSize, so the property icon shows at 60 percent of its sprite
        // size.
        subweaponProperty.rectTransform.localScale = new Vector3(0.6f, 0.6f, 1f);

    }

    void RefreshUIsub()
    {

    }

    void RefreshData()
    {
        // For the player, each slot loads only when Init passed the matching slot type. For a
        // lansquenet only the primary loads, and _subwepaondata keeps its earlier value.
        if (_who == 0)
        {
            if (_weaponPosType == WeaponPosType.Primary)
            {
                _id = UserRoleManager.Instance.userRoleInfo.srvData.primary;
                // TryGetValue sets _weaponData to null when the id is missing, and RefreshUI then
                // shows zero power and level.
                StorageManager.Instance.weaponDict.TryGetValue(_id, out _weaponData);
            }

            if (_subweaponPosType == WeaponPosType.Secondary)
            {
                _subid = UserRoleManager.Instance.userRoleInfo.srvData.secondary;
                StorageManager.Instance.weaponSkillDict.TryGetValue(_subid, out _subwepaondata);
            }
        }
        else
        {
            // A _who that is missing from lansquenetDict leaves _id and _weaponData unchanged.
            LansquenetRoleInfo lqd = null;
            StorageManager.Instance.lansquenetDict.TryGetValue(_who, out lqd);
            if (lqd != null)
            {
                _id = lqd.srvData.primary;
                StorageManager.Instance.weaponDict.TryGetValue(_id, out _weaponData);
            }
        }


    }
    object[] OnEnterAni(bool hasCallback, object[] options)
    {
        EnterPlay();
        return null;
    }

    void EnterPlay()
    {

        // Each call restarts the slide from OutPsition and stops any slide still running.
        WeaponBagInfo.anchoredPosition = OutPsition;

        if (_moveAni != null)
        {
            StopCoroutine(_moveAni);
        }

        _elapse = 0;
        _moveAni = StartMoveAni();
        StartCoroutine(_moveAni);
    }

    IEnumerator StartMoveAni()
    {
        _elapse = 0;
        while (_elapse < duration)
        {
            // The slide is linear: with duration 1 and _elapse 0.5 the panel sits midway, and the
            // assignment after the loop sets the exact end point.
            WeaponBagInfo.anchoredPosition = OutPsition + (InPsition - OutPsition) * _elapse / duration;
            _elapse += Time.deltaTime;
            yield return null;
        }

        WeaponBagInfo.anchoredPosition = InPsition;
    }
    IEnumerator EndMoveAni()
    {
        _elapse = 0;
        while (_elapse < duration)
        {
            // Reverse of StartMoveAni, moving from InPsition toward OutPsition and logging each
            // interpolated position.
            WeaponBagInfo.anchoredPosition = InPsition + (OutPsition - InPsition) * _elapse / duration;
            Debug.Log(InPsition + (OutPsition - InPsition) * _elapse / duration);
            _elapse += Time.deltaTime;
            yield return null;
        }
        
    }

    object[] WeaponChange(bool hasCallback, object[] options)
    {
        // options are (WeaponData, row dictionary) as sent by WeponInBag.WeaponChangeOKClick, and
        // OnConfirm reads the id from that row.
        _selectWeapon = ((WeaponData)options[0]);
        weapondata = (Dictionary<string, object>)options[1];

        return null;
    }

    object[] WeaponSecondaryChange(bool hasCallback, object[] options)
    {
        // Stores the secondary pick, whose props.id OnConfirm sends.
        _selectSubWeapon = ((WeaponSkillData)options[0]);
        return null;
    }

    public void OnEnterPriStore()
    {
        // The tutorial click event goes out before the page changes.
        EventDispatcher.SendEvent(TutorialWeaponSelect.EventType.Tutorial_Click_WeaponType.ToString());
        // Opens SelectWeaponPage on the Weapon sub-page with UIWeaponType.Assault; OnEnterSubStore
        // does the same with subWeapon and Sniper.
        PageManager.Instance.GoPage("SelectWeaponPage", _who, StoragePage.SubPageType.Weapon, UIWeaponType.Assault);
        index = 1;
    }

    public void OnEnterSubStore()
    {
        PageManager.Instance.GoPage("SelectWeaponPage", _who, StoragePage.SubPageType.subWeapon, UIWeaponType.Sniper);
        index = 2;
    }

}
