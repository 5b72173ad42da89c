/*
 * Shows one weapon's detail page: stats, level progress, stars, description, expiry countdown and
 * the upgrade, sell and lock buttons. Init takes a weapon id and a flag for the operation buttons,
 * loads the weapon record from StorageManager, selects the base-info tab, fills every section
 * through RefreshUI and puts a preview model into the 3D view. Whenever UI_WIP_Refresh fires, the
 * cached record is read again and every section is redrawn. Lock and unlock callbacks write the
 * new lock state into the cached record before redrawing. Button handlers open other pages by name
 * through PageManager or show alerts through HudManager.
 */
using System;
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;
using STD = StorageManager;

public class WeaponInfoPage : PageBase
{
    public Sprite _baseInfoBtnNormal;
    public Sprite _baseInfoBtnLight;
    public Sprite _detailInfoBtnNormal;
    public Sprite _detailInfoBtnLight;
    public Button _baseInfoBtn;
    public Button _detailInfoBtn;

    [Header("----- For Tutorial -----")]
    public Button _upgradeButton;
    public Button _promoteButton;
    public Button back;
    public Button _equipementButton;

    public Player3DShow _3dShow;

    [Header("----- For Base Info -----")]
    public GameObject _baseInfo;
    public Label _fire;
    public Label _damage;
    public Label _lvName;
    public Label _lvValue;
    public ProgressBar _lvProgress;
    public StarLvWidget _currStar;
    public StarLvWidget _nextStar;

    [Header("----- For Detail Info -----")]
    public GameObject _detailInfo;
    public Label _infoTxt;
    public WeaponInfoItem[] _items;
    
    [Header("----- For Weapon Info -----")]
    public Label _weaponType;
    public Label _weaponName;
    public Label _weaponStar;
    public Image _weaponColor;
    public GameObject _masLvSign;
    public Label _weaponSkillDesc;

    [Header("----- For Weapon Limit Desc -----")]
    public GameObject limitDescObj;
    public Label limitDescTip;
    public Label limitDescTime;
    public TimeCountDown timeCountDown;

    [Header("----- For Weapon select button -----")]
    public WeaponSelectButton[] _selectButtons;
    public Label _upgradeTxt;
    public Image _upgradeBtnRed;

    [Header("----- For Weapon Operation -----")]
    public Button sellBtn;
    public Image sellBtnBlack;
    public Button configBtn;
    public Button lockBtn;
    public Label lockBtnTitle;
    public Image lockIcon;

    /// <summary>
    /// Id given to Init; OnRefresh and the upgrade, sell and config handlers reuse it, so Init must
    /// run before any of them.
    /// </summary>
    private Int32 _weaponId;
    private WeaponData _weaponData;

    public Image WeaProperty;

    /// <summary>
    /// Taken from Init's second option; when false, the sell and lock buttons are hidden and their
    /// lock state is not redrawn.
    /// </summary>
    private Boolean _bShowOperationBtns;
    /// <summary>
    /// Set by RefreshBaseInfo to true when the current level equals the weapon's max level.
    /// </summary>
    private Boolean _isFullLevel;

    /// <summary>
    /// WeaponOperationBtnClicked casts an int index to this enum, so the order sets the indexes:
    /// Sell 0, Config 1, Lock 2, Get 3, Decompose 4.
    /// </summary>
    enum WeaponOperation
    {
        Sell,
        Config,
        Lock,
        Get,
        Decompose,
    }

    private void Awake()
    {
        base.OnAwake();
        // Registration here is paired with the removal in OnDestroy, so a destroyed page stops
        // getting refresh calls.
        EventDispatcher.RegEvent(UIEventKeyDef.UI_WIP_Refresh, OnRefresh);
    }

    private void OnDestroy()
    {
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_WIP_Refresh, OnRefresh);
    }

    /// <summary>
    /// Reads the record again by _weaponId rather than reusing the cached one, so changes made
    /// elsewhere show up; returns null because the event needs no reply.
    /// </summary>
    private object[] OnRefresh(Boolean hasCallback, object[] options)
    {
        _weaponData = STD.Instance.GetWeaponData(_weaponId);
        RefreshUI();
        return null;
    }

    /// <summary>
    /// options[0] must be a boxed Int32 and options[1] a boxed Boolean, or the casts throw; fewer
    /// than two options throws IndexOutOfRangeException.
    /// </summary>
    public override void Init(params object[] options)
    {
        var weaponId = (Int32) options[0];
        _bShowOperationBtns = (Boolean) options[1];

        Init(weaponId);
    }

    private void Init(Int32 weaponId)
    {
        _weaponId = weaponId;
        _weaponData = STD.Instance.GetWeaponData(_weaponId);

        // Every time the page is opened, it returns to the base-info tab.
        BaseInfoBtnClicked();
        RefreshUI();

        var prefabname = _weaponData.weaponInfo.prefab_name;
        // The path is built from prefab_name, e.g. "ak" gives "PVE/GunsPreview/weapon_ak";
        // Resources.Load returns null when no asset exists there.
        var model = Resources.Load($"PVE/GunsPreview/weapon_{prefabname}");
        _3dShow.UpdateWeapon(model, _weaponData.weaponInfo.type);
    }

    private void RefreshUI()
    {
        RefreshBaseInfo();
        RefreshDetailInfo();
        RefreshWeaponInfo();
        RefreshLimitDesc();

        // The widget select buttons are refreshed only when netStatVersion is 2; in any other case
        // they keep what they last showed.
        if (GameRoot.netStatVersion == 2)
        {
            RefreshWeaponSelectBtn();
        }

        RefreshOpeartionBtns();

        // The two type checks exclude each other, so exactly one runs: skill weapons get the icon
        // by sub type, all others by primary type. SetNativeSize then resizes the image to the
        // sprite's pixel size.
        if (!(_weaponData is WeaponSkillData))
        {
            WeaProperty.sprite =
                ResUtil.GetWeaponPropIconByWeaponPrimaryType(_weaponData);
            WeaProperty.SetNativeSize();
        }
        if (_weaponData is WeaponSkillData)
        {
            WeaProperty.sprite =
                ResUtil.GetWeaponPropIconByWeaponSubType((WeaponSkillData) _weaponData);
            WeaProperty.SetNativeSize();
        }
    }

    /// <summary>
    /// The tabs change appearance through overrideSprite, which replaces the drawn sprite and
    /// leaves Image.sprite as it was.
    /// </summary>
    public void BaseInfoBtnClicked()
    {
        _baseInfoBtn.image.overrideSprite = _baseInfoBtnLight;
        _detailInfoBtn.image.overrideSprite = _detailInfoBtnNormal;

        _baseInfo.SetActive(true);
        _detailInfo.SetActive(false);
    }

    public void DetailInfoBtnClicked()
    {
        _detailInfoBtn.image.overrideSprite = _detailInfoBtnLight;
        _baseInfoBtn.image.overrideSprite = _baseInfoBtnNormal;

        _detailInfo.SetActive(true);
        _baseInfo.SetActive(false);
    }

    /// <summary>
    /// Both upgrade handlers send the same tutorial event and open WeaponUpgradePage; the last
    /// argument is false here and true for the star upgrade.
    /// </summary>
    public void OnClickUpgrade()
    {
        if (_weaponData != null && _weaponData.IsWeaponCanUpgrade())
        {
            EventDispatcher.SendEvent(TutorialUpgradeWeapon.EventType.Tutorial_Click_WeaponInfo_Upgrade
                .ToString());
            PageManager.Instance.GoPage("WeaponUpgradePage", _weaponId, null, false);
        }
        else
        {
            HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float100"));
        }
    }

    public void OnClickStarUpgrade()
    {
        // Star upgrade is allowed in every star state except FullStar.
        if (_weaponData != null && _weaponData.GetStarStateUpgrade() != StarState.FullStar)
        {
            EventDispatcher.SendEvent(TutorialUpgradeWeapon.EventType.Tutorial_Click_WeaponInfo_Upgrade
                .ToString());
            PageManager.Instance.GoPage("WeaponUpgradePage", _weaponId, null, true);
        }
        else
        {
            HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText("float100"));
        }
    }

    public void WeaponOperationBtnClicked(Int32 index)
    {
        // No range check is made: an index outside 0 to 4 matches no case and does nothing.
        var operation = (WeaponOperation) index;

        switch (operation)
        {
            case WeaponOperation.Sell:
                // While gun selling is locked, Booter handles the "gunSell" lock click and nothing
                // else happens.
                if (!Booter.IsGunSellUnlocked)
                {
                    Booter.OnLockClick("gunSell");
                    return;
                }

                // IsCanBeSold returns null when selling is allowed; otherwise it returns a
                // message, which is shown as an alert.
                var sellForbiddenReason = _weaponData.IsCanBeSold();
                if (sellForbiddenReason != null)
                {
                    HudManager.Instance.PopSimpleAlertView(sellForbiddenReason);
                }
                else
                {
                    PageManager.Instance.PopPage("SellWeaponPopPage", _weaponId);
                }

                break;

            case WeaponOperation.Config:
                PageManager.Instance.AddPage("WeaponConfigPopPage", _weaponId);
                break;

            case WeaponOperation.Lock:
                // Unlocking asks for confirmation first, while locking happens at once.
                if (_weaponData.IsLocked())
                {
                    PopUnLockWarning();
                }
                else
                {
                    LockWeapon();
                }
                break;
            case WeaponOperation.Get:
                break;
            case WeaponOperation.Decompose:
                break;
        }
    }

    private void PopUnLockWarning()
    {
        var options = new SimplePopPage.Options();
        options.style = SimplePopPage.Style.TwoBtn;
        options.title = Localization.Instance.GetText("warn001");
        options.content = Localization.Instance.GetText("warn028");
        // UnLockWeapon runs only when the right-hand button of the two-button popup is pressed.
        options.actionRBtn = () => UnLockWeapon();
        HudManager.Instance.PopSimplePopView(options);
    }

    private void LockWeapon()
    {
        // The value comes from weaponType: 0 gives 1, 1 gives 7, and any other value keeps 0.
        // UnLockWeapon uses the same mapping.
        var saveType = 0;
        if (_weaponData.weaponType == 0)
        {
            saveType = 1;
        }
        else if (_weaponData.weaponType == 1)
        {
            saveType = 7;
        }

        // The cached record is marked Locked and redrawn only inside the request callback, so the
        // UI does not change until that callback runs.
        STD.Instance.ReqWeaponLock(_weaponData.props.id, saveType, () =>
        {
            _weaponData.props.locked = (Int32) StorageManager.LockType.Locked;
            RefreshUI();
        });
    }

    private void UnLockWeapon()
    {
        var saveType = 0;
        if (_weaponData.weaponType == 0)
        {
            saveType = 1;
        }
        else if (_weaponData.weaponType == 1)
        {
            saveType = 7;
        }

        STD.Instance.ReqWeaponUnlock(_weaponData.props.id, saveType, () =>
        {
            _weaponData.props.locked = (Int32) StorageManager.LockType.UnLock;
            RefreshUI();
        });
    }

    #region Refresh The UI
    private void RefreshBaseInfo()
    {
        // The fire and damage values are wrapped in rich-text color tags, red for fire and white
        // for damage.
        _fire.Text =
            Localization.Instance.GetText("info017") + " <color=red>" + _weaponData.power.Desc() +
            "</color>";

        _damage.Text =
            Localization.Instance.GetText("info018") + " <color=white>" +
            _weaponData.damage.Desc() + "</color>";

        _lvName.Text = $"{Localization.Instance.GetText("info004")} {_weaponData.Level}";

        _isFullLevel = _weaponData.GetMaxLv() == _weaponData.props.lv;

        // The exp needed for the current level; the label reads "current/needed".
        var upgradeExp = _weaponData.GetExpByLv(_weaponData.props.lv);
        _lvValue.Text = $"{_weaponData.GetLevelExp()}/{upgradeExp}";
        
        if (_isFullLevel)
        {
            _masLvSign.gameObject.SetActive(true);
            _lvProgress.SetProgress(1f);
            _lvValue.gameObject.SetActive(false);
            _upgradeButton.gameObject.SetActive(false);
        }
        else
        {
            _upgradeButton.gameObject.SetActive(true);
            _masLvSign.gameObject.SetActive(false);
            _lvValue.gameObject.SetActive(true);
            // The cast to Single prevents integer division, e.g. 30 of 120 exp gives 0.25 rather
            // than 0.
            _lvProgress.SetProgress((Single) _weaponData.GetLevelExp() / upgradeExp);
        }

        _currStar.SetShowLv(_weaponData.Star);
        // The next-star widget shows TotalStar minus decrease_Maxstar, e.g. 5 - 1 = 4.
        _nextStar.SetShowLv(_weaponData.TotalStar - _weaponData.weaponAppraise.decrease_Maxstar);
    }

    private void RefreshWeaponInfo()
    {
        _weaponType.Key = _weaponData.name;
        _weaponName.Key = _weaponData.typeDesc;
        _weaponStar.Text = _weaponData.appraise;

        // A null description hides the skill text. Otherwise it shows a colored header plus the
        // localized description.
        if (_weaponData.weaponInfo.desc == null)
        {
            _weaponSkillDesc.gameObject.SetActive(false);
        }
        else
        {
            _weaponSkillDesc.gameObject.SetActive(true);
            _weaponSkillDesc.Text =
                $"<color=#FFB303FF>{Localization.Instance.GetText("pinfo017")}</color>:\n{Localization.Instance.GetText(_weaponData.weaponInfo.desc)}";
        }

        // The star label color follows the appraise value, while the color bar uses the weapon's
        // own color.
        _weaponStar.GetComponent<Text>().color =
            ResUtil.GetWeaponColorByPropColor(_weaponData.appraise);

        _weaponColor.color = ResUtil.GetLineColorByPropColor(_weaponData.GetWeaponColor());
    }

    private void RefreshDetailInfo()
    {
        // Each detail item reads what it needs from the weapon record itself.
        _infoTxt.Key = _weaponData.propsCfg.desc;
        for (var i = 0; i < _items.Length; i++)
        {
            _items[i].Init(_weaponData);
        }
    }

    private void RefreshLimitDesc()
    {
        // An expire value of 0 means the weapon has no time limit, so the limit block is hidden.
        if (_weaponData.props.expire == 0)
        {
            limitDescObj.SetActive(false);
            return;
        }

        limitDescObj.SetActive(true);
        // Remaining seconds are expire minus the local timestamp, e.g. 1000 - 400 = 600. Above 10,
        // a day/hour/minute countdown runs and swaps the label to key train003 when it ends. At 10
        // or less, the label is set to that key at once.
        var remainSeconds = _weaponData.props.expire - (Int32) TimeUtil.GetLocalTS();
        if (remainSeconds > 10)
        {
            timeCountDown.ResetWithRemainSec(remainSeconds, TimeDisplayType.d_h_m, () =>
            {
                limitDescTime.Key = "train003";
            });
        }
        else
        {
            limitDescTime.Key = "train003";
        }
    }

    private void RefreshWeaponSelectBtn()
    {
        for (int i = 0; i < _selectButtons.Length; i++)
        {
            _selectButtons[i].Init(_weaponData);
        }

        var oldstarState = _weaponData.GetStarState();
        // Star state 0 shows the upgrade button with key button027, and StarUpgrade hides it. Any
        // other state leaves it as RefreshBaseInfo set it.
        if (oldstarState == 0)
        {
            _upgradeTxt.Text = Localization.Instance.GetText("button027");
            _upgradeButton.gameObject.SetActive(true);
        }
        else if (oldstarState == StarState.StarUpgrade)
        {
            _upgradeButton.gameObject.SetActive(false);
        }

        // The red dot shows only when WeaponUpgradeIsEnough returns Ok.
        var upgradeState = STD.Instance.WeaponUpgradeIsEnough(_weaponData.props.id);
        if (upgradeState == StorageManager.UpgradeErrorCode.Ok)
        {
            _upgradeBtnRed.gameObject.SetActive(true);
        }
        else
        {
            _upgradeBtnRed.gameObject.SetActive(false);
        }
    }

    private void RefreshOpeartionBtns()
    {
        // Both buttons follow the flag; when they are hidden, the lock styling below is skipped.
        sellBtn.gameObject.SetActive(_bShowOperationBtns);
        lockBtn.gameObject.SetActive(_bShowOperationBtns);

        if (!_bShowOperationBtns)
        {
            return;
        }

        // A locked weapon shows the lock icon, the button070 title and the black overlay on the
        // sell button; an unlocked one shows the opposite.
        if (_weaponData.IsLocked())
        {
            lockIcon.gameObject.SetActive(true);
            lockBtnTitle.Key = "button070";
            sellBtnBlack.gameObject.SetActive(true);
        }
        else
        {
            lockIcon.gameObject.SetActive(false);
            lockBtnTitle.Key = "button069";
            sellBtnBlack.gameObject.SetActive(false);
        }
    }
    #endregion The UI Refresh
}
