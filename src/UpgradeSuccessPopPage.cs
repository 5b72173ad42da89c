/*
 * A popup comparing stats before and after a level-up of a lansquenet role or a weapon. Init
 * receives the type, the id and the previous-state object. The matching refresh method then shows
 * its panel, reads the current state from StorageManager and hands each old/new pair to an
 * UpgradeLabelExt. Closing a weapon popup can switch the game into the weapon-upgrade tutorial
 * before the page closes, and OnClose routes through Close so button presses get the same check.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;
using DG.Tweening;

public class UpgradeSuccessPopPage : PopPageBase
{
    public UpgradeLabelExt _lv;
    public Label _lbTitle;

    [Header(" ---- lansquenet ---- ")]
    public GameObject _lansInfo;
    public UpgradeLabelExt _power;
    public UpgradeLabelExt _hp;
    public UpgradeLabelExt _crit;
    public UpgradeLabelExt _accuracy;
    public UpgradeLabelExt _atkInterval;
    public UpgradeLabelExt _armor;
    public UpgradeLabelExt _fastReload;
    public UpgradeLabelExt _hitDodge;

    [Header(" ---- weapon ---- ")]
    public GameObject _weaponInfo;
    public UpgradeLabelExt _powerW;
    public UpgradeLabelExt _damageW;
    public UpgradeLabelExt _critW;
    public UpgradeLabelExt _clipW;
    public UpgradeLabelExt _piercingW;
    public UpgradeLabelExt _reloadW;
    public UpgradeLabelExt _fireRateW;
    public UpgradeLabelExt _precisionW;
    public UpgradeLabelExt _recoilW;

    public enum UpgradeSuccessType
    {
        lansquenet,
        weapon,
    }

    private UpgradeSuccessType _type;
    private int _id;
    /// <summary>
    /// Holds a LansquenetRoleInfo or a WeaponData, depending on _type. The refresh methods cast it
    /// directly.
    /// </summary>
    private object _prevObj;

    public override void Init(params object[] options)
    {
        base.Init(options);

        _type = (UpgradeSuccessType)(int)options[0];
        _id = (int)options[1];
        _prevObj = options[2];

        RefreshUI();
    }

    public override void Close()
    {
        if (_type == UpgradeSuccessType.weapon)
        {
            WeaponData wd = StorageManager.Instance.GetWeaponData(_id);

            // Hands control to the weapon tutorial only while the tutorials are not over (End is 60)
            // and the weapon has just reached its current star's level cap.
            if ((int)GlobalMiscData.TutorialPhase < 60 && wd.Level == wd.GetCurStarMaxLv())
            {
                // The tutorial UI is created and the phase is set before Back pops this popup and
                // before the event below is sent. Any handler of that event therefore already
                // finds TutorialPhase at Weapon_Upgrade.
                TutorialManager.CreateUITutorial();
                GlobalMiscData.TutorialPhase = TutorialPhase.Weapon_Upgrade;
                PageManager.Instance.Back();//UpgradeSuccessPopPage

                // Version 1 networking sends the equip-click tutorial event. Other versions send
                // the star-promote event when the level cap and the phase both match.
                if ( GameRoot.netStatVersion == 1 )
                {
                    EventDispatcher.SendEvent(TutorialUpgradeWeapon.EventType.Tutorial_Click_UpgradeWeaponEquip.ToString());
                }
                else if (wd.Level == wd.GetCurStarMaxLv() && GlobalMiscData.TutorialPhase == TutorialPhase.Weapon_Upgrade)
                {
                    EventDispatcher.SendEvent(TutorialUpgradeWeapon.EventType.Tutorial_Click_UpgradeStarPromote.ToString());
                }
            }
        }

        // Runs in every case, including after PageManager.Back in the tutorial branch.
        base.Close();
    }

    private void RefreshUI()
    {
        // Any type other than lansquenet takes the weapon branch.
        if (_type == UpgradeSuccessType.lansquenet)
        {
            RefreshLansInfo();
        }
        else
        {
            RefreshWeaponInfo();
        }
    }

    private void RefreshLansInfo()
    {
        // Panels are toggled before the null checks, so the right panel shows even when comparison
        // data is missing. The early returns leave the labels as they were.
        _lansInfo.gameObject.SetActive(true);
        _weaponInfo.gameObject.SetActive(false);

        if (_prevObj == null)
        {
            Debug.Log("UpgradeSuccessPopPage prevRoleInfo is null");
            return;
        }

        LansquenetRoleInfo oriIri = (LansquenetRoleInfo)_prevObj;

        LansquenetRoleInfo newIri = StorageManager.Instance.GetLansquenetData(_id);
        if (newIri == null)
        {
            Debug.Log(string.Format("UpgradeSuccessPopPage newRoleInfo={0} is null",_id));
            return;
        }

        _lbTitle.Text = Localization.Instance.GetText("button014");
        // Each call gets the old value first, then the new one. Crit, hit and reload-speed rates
        // use the percent variant, attack interval and dodge use floats, and the rest use ints.
        _lv.RefreshInt(oriIri.srvData.lv, newIri.srvData.lv);
        _hp.RefreshInt(oriIri.roleAttr.maxHp, newIri.roleAttr.maxHp);
        _power.RefreshInt(oriIri.roleAttr.battlePower, newIri.roleAttr.battlePower);
        _crit.RefreshPercentMultiply100(oriIri.roleAttr.critRate, newIri.roleAttr.critRate);
        _accuracy.RefreshPercentMultiply100(oriIri.roleAttr.hitRate, newIri.roleAttr.hitRate);
        _atkInterval.RefreshFloat(oriIri.roleAttr.atkInterval, newIri.roleAttr.atkInterval);
        _armor.RefreshInt(oriIri.roleAttr.defense, newIri.roleAttr.defense);
        _fastReload.RefreshPercentMultiply100(oriIri.roleAttr.reloadSpeedFactor, newIri.roleAttr.reloadSpeedFactor);
        _hitDodge.RefreshFloat(oriIri.roleAttr.hurtAvoid, newIri.roleAttr.hurtAvoid);

    }

    private void RefreshWeaponInfo()
    {
        _lansInfo.gameObject.SetActive(false);
        _weaponInfo.gameObject.SetActive(true);

        if (_prevObj == null)
        {
            Debug.Log("UpgradeSuccessPopPage weaponData is null");
            return;
        }

        WeaponData oriWd = (WeaponData)_prevObj;

        WeaponData newWd = StorageManager.Instance.GetWeaponData(_id);
        if (newWd == null)
        {
            Debug.Log(string.Format("UpgradeSuccessPopPage new weaponData={0} is null",_id));
            return;
        }

        _lbTitle.Text = Localization.Instance.GetText("button027");
        // The weapon level comes from props.lv, while every other weapon stat is read through its
        // .Value.
        _lv.RefreshInt(oriWd.props.lv, newWd.props.lv);
        _powerW.RefreshInt(oriWd.power.Value, newWd.power.Value);
        _damageW.RefreshInt(oriWd.damage.Value, newWd.damage.Value);
        _critW.RefreshPercentMultiply100(oriWd.crit.Value, newWd.crit.Value);
        _clipW.RefreshInt(oriWd.ammo.Value, newWd.ammo.Value);
        _piercingW.RefreshPercentMultiply100(oriWd.penetrate.Value, newWd.penetrate.Value);
        _reloadW.RefreshFloat(oriWd.reload.Value, newWd.reload.Value);
        _fireRateW.RefreshFloat(oriWd.shotsPerSec.Value, newWd.shotsPerSec.Value);
        _precisionW.RefreshFloat(oriWd.accuracy.Value, newWd.accuracy.Value);
        _recoilW.RefreshFloat(oriWd.recoil.Value, newWd.recoil.Value);
    }

    /// <summary>
    /// Goes through Close rather than base.Close, so the tutorial hand-off check also runs for this
    /// button.
    /// </summary>
    public void OnClose()
    {
        Close();
    }
}
