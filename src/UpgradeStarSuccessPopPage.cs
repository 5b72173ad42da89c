/*
 * A popup shown after a star upgrade of either a lansquenet role or a weapon. Init takes the type,
 * the id and the pre-upgrade object, and the refresh methods read the post-upgrade data from
 * StorageManager. The old quality icon goes on _weaponImgIcon, CurQuality gets the new one after
 * an Invoke delay, and a second Invoke hides the old icon half a second later. Tutorial events are
 * sent when the page opens and when it is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;
using DG.Tweening;

public class UpgradeStarSuccessPopPage : PopPageBase
{
    public StarLvWidget _starLv;
    public Image _imgIcon;

    public Image 	  _weaponImgIcon; 	

    public Label    _lbRemark;
    public UnityEngine.UI.Text _click2Continue;
    private UpgradeStarSuccessType _type;
    private int _id;

    public Image CurQuality;
    public Image OldQuality;
    private WeaponData _oldweapondata;
    private LansquenetRoleInfo _oldIri;

    private WeaponData wd;
    LansquenetRoleInfo lri;

    public Label _lbName;

    public enum UpgradeStarSuccessType
    {
        lansquenet,
        weapon,
    }

    public override void Init(params object[] options)
    {
        base.Init(options);

        // options[0] is the enum passed as a boxed int. options[2] must be the old
        // LansquenetRoleInfo or WeaponData matching that type, or the cast below throws.
        _type = (UpgradeStarSuccessType)(int)options[0];
        _id = (int)options[1];

        if (_type == UpgradeStarSuccessType.lansquenet)
        {
            _oldIri = (LansquenetRoleInfo)options[2];
        }
        else if (_type == UpgradeStarSuccessType.weapon)
        {
            _oldweapondata = (WeaponData)options[2];
        }

        RefreshUI();

        EventDispatcher.SendEvent(TutorialUpgradeWeapon.EventType.Tutorial_Show_UpgradeStarSuccess.ToString());
    }


    /// <summary>
    /// Close is overridden to do nothing, so generic close requests leave this popup open. Only
    /// OnClick reaches base.Close.
    /// </summary>
    public override void Close()	
    {
    }

    private void RefreshUI()
    {
        if (_type == UpgradeStarSuccessType.lansquenet)
        {
            RefreshLansquenet();
        }
        else if (_type == UpgradeStarSuccessType.weapon)
        {
            RefreshWeapon();
        }
    }

    private void RefreshWeapon()
    {
         wd = StorageManager.Instance.GetWeaponData(_id);
        if (wd == null)
        {
            Debug.Log(string.Format("UpgradeStarSuccessPopPage getWeaponData={0} is null",_id));
            return;
        }

        _lbName.Key = wd.name;
        _weaponImgIcon.gameObject.SetActive(true);
        // The old icon comes from the pre-upgrade star count, and CurQualityAnimation later uses
        // wd.Star. Weapon timeline: the new icon appears at 1.0 s and the old one is hidden at 1.5
        // s.
        _weaponImgIcon.overrideSprite = ResUtil.GetQualityIcon(_oldweapondata.Star);

        _lbRemark.Text = string.Format(Localization.Instance.GetText("arm014"), wd.weaponStar.weapon_lv_max);
        // Invoke finds the method by its name string, so the string must change whenever the
        // method is renamed.
        Invoke( "CurQualityAnimation",1.0f);
    }

    /// <summary>
    /// Reads the wd field set in RefreshWeapon. RefreshWeapon returns before scheduling this call
    /// when wd is null.
    /// </summary>
    void CurQualityAnimation() 
    {
        CurQuality.gameObject.SetActive(true);
        CurQuality.overrideSprite = ResUtil.GetQualityIcon(wd.Star);
        Invoke("OldQualityCancl", 0.5f);
    }

    void CurLansqQualityAnimation()
    {
        CurQuality.gameObject.SetActive(true);
        CurQuality.overrideSprite = ResUtil.GetQualityIcon(lri.srvData.star);
        Invoke("OldQualityCancl", 0.5f);
    }

    void OldQualityCancl()
    {
        _weaponImgIcon.gameObject.SetActive(false);
    }

    private void RefreshLansquenet()
    {
        lri = StorageManager.Instance.GetLansquenetData(_id);
        if (lri == null)
        {
            Debug.Log(string.Format("UpgradeStarSuccessPopPage getLansquenetData={0} is null",_id));
            return;
        }

        _lbName.Key = lri.GetName();
        // For lansquenets the old icon starts hidden. CurLansqQualityAnimation shows the new icon
        // at 1.5 s, and OldQualityCancl runs at 2.0 s.
        _weaponImgIcon.gameObject.SetActive(false);
        _weaponImgIcon.overrideSprite = ResUtil.GetQualityIcon(_oldIri.srvData.star);

        _imgIcon.overrideSprite = ResUtil.GetLansLargeById(lri.lansProps.id);
        // The "m020" template gets the new star's need_lv_max as {0}.
        _lbRemark.Text = string.Format(Localization.Instance.GetText("m020"), lri.lansStarUpgrade.need_lv_max);

        Invoke("CurLansqQualityAnimation", 1.5f);
    }

    public void OnClick()
    {
        EventDispatcher.SendEvent(TutorialUpgradeWeapon.EventType.Tutorial_Click_UpgradeStarSuccess.ToString());
        base.Close();
    }
}
