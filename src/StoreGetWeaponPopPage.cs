/*
 * Shows a weapon that was just obtained and lets the player equip it at once. Init takes the
 * weapon props id, a revision id and an optional mail flag, then loads the props, revision and
 * weapon info records. A star level of 6 or more requests a broadcast update. EquipBtnClicked
 * finds the owned weapon whose config matches the props id and asks to equip it in the primary
 * slot; success shows an alert, and both outcomes go to the main page.
 */
#region Namespaces

using UnityEngine;
using UnityEngine.UI;
using Ixvovik;
using LitJson;
using DG.Tweening;

#endregion
/// <summary>
/// 购买武器（3D卡牌）界面
/// </summary>
public class StoreGetWeaponPopPage : PopPageBase
{
    #region Fields
    public Image weaponIcon;
    public Image frame;
    public Label weaponType;
    public Label weaponName;
    public StarLvWidget starLvWidget;

    private int _weaponId;
    private int _revId;

    private Props _props;
    private PropsRev _propsRev;
    /// <summary>
    /// True only when Init gets a third option set to true; it makes OK also send the mail popup
    /// close event.
    /// </summary>
    bool _isMailReciver;
    public Button _ok;
    public Button _equip;
    public Text startQuality;
    private Ixvovik.WeaponInfo _weaponinfo;
    #endregion

    #region UnityMB

    void Start()
    {
        UIAudioManager.Instance.PlayEffect(UIAudioDefs.Ef_Obtain_Gun);
    }
    #endregion

    #region Interface
    public override void Init(params object[] options)
    {
        base.Init(options);
        _weaponId = (int)options[0];
        _revId = (int) options[1];
        // The third option is optional; two options are enough.
        if (options.Length > 2)
        {
            _isMailReciver = (bool)options[2];
        }
        RefreshData();
        RefreshUI();
        // Sends this page instance as the event argument.
        EventDispatcher.SendEvent("StoreGetWeaponPopPageShow", this);
    }

    public override void Close()
    {

    }

    public void OkBtnClicked()
    {
        EventDispatcher.SendEvent(UIEventKeyDef.UI_DAW_AchiveAward_Close);
        EventDispatcher.SendEvent(TutorialMainUI.EventType.ReStart_Tutorial.ToString());
        // The mail popup close event is sent after this page closes.
        base.Close();
        if (_isMailReciver)
            EventDispatcher.SendEvent(UIEventKeyDef.UI_MP_PopPage_Close);
    }
    #endregion

    #region Interface

    private void EquipSuccess()
    {
        HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float003"));
        PageManager.Instance.GoPage("GameMainPage");
    }

    /// <summary>
    /// The error code and message are not shown; the game goes to the main page the same way as on
    /// success.
    /// </summary>
    private void EquipFailed(int code, string msg)
    {
       
        PageManager.Instance.GoPage("GameMainPage");

    }
    #endregion
    public void EquipBtnClicked()
    {
        var weapon = StorageManager.Instance.weaponDict;
        var id = 0;
        // Takes the first dictionary key whose weapon config id matches; a key of 0 is treated the
        // same as not found.
        foreach (var key in weapon.Keys)
        {
            if (weapon[key].propsCfg.id == _weaponId)
            {
                id = key;
                break;
            }
        }
        Debug.Log("*************" + id);
        if (id == 0)
        {
            PageManager.Instance.GoPage("GameMainPage");
        }
        else
        {
            // Asks to equip the found weapon in the primary slot, with 0 as the first argument.
            StorageManager.Instance.ReqEquipWeaponChange(0, WeaponPosType.Primary, id, EquipSuccess, EquipFailed);
        }
        // The page closes right after the request is sent, before any response arrives.
        base.Close();
    }

    #region Refresh

    private void RefreshData()
    {
        _props = StorageManager.Instance.GetProps(_weaponId);
        _propsRev = DAO<PropsRev>.GetById(_revId);
        // The weapon info record is looked up by the props id.
        _weaponinfo = DAO<WeaponInfo>.GetById(_props.id);
        if (_propsRev.star >= 6)
        {
            BroadcastManager.Instance.ReqUpdateBroadcastMsg();
        }
    }

    private void RefreshUI()
    {
        weaponIcon.overrideSprite = ResUtil.GetPropIconByIconName(_props.icon, true);
        weaponType.Key = _weaponinfo.type_desc;
        weaponName.Key = _props.name;
        // The name text and the frame both take their colour from the revision's appraise value.
        weaponName.gameObject.GetComponent<Text>().color = ResUtil.GetWeaponColorByPropColor(_propsRev.appraise);
        starLvWidget.SetShowLv(_propsRev.star);
        frame.color = ResUtil.GetWeaponColorByPropColor(_propsRev.appraise);

    }
    #endregion
}
