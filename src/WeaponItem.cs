/*
 * Draws one storage weapon in a table cell, looked up by id, and reacts to taps according to its
 * mode. Refresh takes the id, fetches the weapon and works out whether the player or a lansquenet
 * holds it, then RefreshUI draws the owner tag, stats, letter grade, icons, selection mark and the
 * days left on a time-limited weapon. In Commando mode a tap toggles selection and broadcasts
 * UI_SWP_WeaponSelected. Every started cell listens for that event and clears its own mark when
 * another id is selected, so selecting one cell deselects the others that are listening.
 */
using Ixvovik;
using UnityEngine;
using UnityEngine.UI;

public class WeaponItem : UITableCell
{
    public enum Mode
    {
        None,
        Storage,
        Commando
    }

    [Header("----- Weapon Sign -----")]
    public GameObject sign;
    public Label signName;
    public Image signLine;
    /// <summary>
    /// linePlayerPri is used for both the player's primary and secondary tags; lineLansPri for
    /// every lansquenet slot.
    /// </summary>
    public Sprite linePlayerPri;
    public Sprite linePlayerSec;
    public Sprite lineLansPri;

    [Header("----- Weapon Info -----")]
    public Image weaponIcon;
    public Image weaponSign;
    public Label rateLabel;
    public Label fireLabel;
    public Label lvLabel;
    public Label weaponNameLabel;

    public StarLvWidget starLvWidget;
    public PropColorBgWidget propColorBg;
    public Image gun_frame;

    public Image selectSign;
    public Image Property;
    public Label levelLb;

    /// <summary>
    /// Holds a child Label that RefreshUI fills with the owner text; the object stays hidden unless
    /// the weapon has an owner.
    /// </summary>
    public GameObject _ownerIcon;

    [Header("----- Limit Desc -----")]
    public GameObject limitDescObj;
    public Label limitDescTip;
    public Label limitDescTime;

    /// <summary>
    /// Key into StorageManager.weaponDict, supplied as the first Refresh option.
    /// </summary>
    private int _id;
    private WeaponData _weapondata;
    /// <summary>
    /// Kept across Refresh calls; only ItemClicked and OnOtherWeaponSelected change it.
    /// </summary>
    private bool _isSelected;

    private Mode _mode = Mode.Commando;
    private WeaponItemType _type = WeaponItemType.Normal;

    #region MonoBehaviour

    /// <summary>
    /// The listener is added in Start and removed in OnDestroy, so the cell hears selection events
    /// from its first frame until it is destroyed.
    /// </summary>
    void Start()
    {
        AttachEvent();
    }

    void OnDestroy()
    {
        DetachEvent();
    }

    #endregion

    #region Delegate

    public override void Init()
    {
    }

    /// <summary>
    /// options[0] must be a boxed int weapon id; data is refreshed before the UI because RefreshUI
    /// reads _weapondata and _type.
    /// </summary>
    public override void Refresh(params object[] options)
    {
        base.Refresh(options);
        _id = (int)options[0];
        RefreshData();
        RefreshUI();
    }

    #endregion

    //刷新点击按钮状态
    public void SetMode(Mode m)
    {
        _mode = m;
    }

    public void ItemClicked()
    {
        switch (_mode)
        {
            case Mode.Storage:
                // Opening the info page requires StageManager to report stage 11030 as played;
                // otherwise a fixed alert is shown.
                if (!StageManager.Instance.IsStageLevelPlayed(11030))
                {
                    HudManager.Instance.PopSimpleAlertView(">>Need Stage Locked 1-3<<", false);
                }
                else
                {
                    PageManager.Instance.GoPage("WeaponInfoPage", _id,true);
                }
            
                break;

            case Mode.Commando:
                // The event carries the new state and this id; other cells react only when the new
                // state is selected, so deselecting leaves them unchanged.
                _isSelected = !_isSelected;
                EventDispatcher.SendEvent(TutorialWeaponSelect.EventType.Tutorial_Click_SelectWeapon.ToString());
                EventDispatcher.SendEvent(UIEventKeyDef.UI_SWP_WeaponSelected, _isSelected, _id);
                RefreshUI();
                break;

            default:
                Debug.LogError("[LansquenetItem] ItemClicked Error Mode = " + _mode);
                break;
        }
    }

    #region UIRefresh

    private void RefreshData()
    {
        // A missing id makes TryGetValue set _weapondata to null, and RefreshUI then returns
        // early, leaving the cell's earlier contents on screen.
        StorageManager.Instance.weaponDict.TryGetValue(_id, out _weapondata);
        CheckType();
    }

    private void RefreshUI()
    {
        if (_weapondata == null)
        {
            return;
        }

        string signKey = null;
        Sprite signLienPic = null;
        // guardian icon
        var ownerIconLabel = _ownerIcon.GetComponentInChildren<Label>(true);
        // The owner icon starts hidden and each owner case turns it back on, so a weapon without
        // an owner shows no owner icon.
        _ownerIcon.SetActive(false);

        switch (_type)
        {
            // The two player cases differ only in the tag key; both use the player line sprite and
            // the same label text.
            case WeaponItemType.PlayerPrimary:
                signKey = "team012";
                signLienPic = linePlayerPri;
                ownerIconLabel.Text = Localization.Instance.GetText("button026");
                _ownerIcon.gameObject.SetActive(true);
                break;

            case WeaponItemType.PlayerSecondary:
                signKey = "team013";
                signLienPic = linePlayerPri;
                ownerIconLabel.Text = Localization.Instance.GetText("button026");
                _ownerIcon.gameObject.SetActive(true);
                break;

            case WeaponItemType.LansPrimary1:
                signKey = "team003";
                signLienPic = lineLansPri;
                ownerIconLabel.Text = Localization.Instance.GetText("team003");
                _ownerIcon.gameObject.SetActive(true);
                break;

            case WeaponItemType.LansPrimary2:
                signKey = "team004";
                signLienPic = lineLansPri;
                ownerIconLabel.Text = Localization.Instance.GetText("team004");
                _ownerIcon.gameObject.SetActive(true);
                break;

            case WeaponItemType.LansPrimary3:
                signKey = "team005";
                signLienPic = lineLansPri;
                ownerIconLabel.Text = Localization.Instance.GetText("team005");
                _ownerIcon.gameObject.SetActive(true);
                break;

            default:
                break;
        }

        //显示带有标识的武器
        if (null != signKey)
        {
            // An owned weapon shows the tag with its name key and line sprite, and hides
            // weaponSign.
            sign.SetActive(true);
            weaponSign.gameObject.SetActive(false);
            signName.Key = signKey;
            signLine.overrideSprite = signLienPic;
        }
        else
        {
            sign.SetActive(false);
        }

        //evaluation
        rateLabel.Text = _weapondata.appraise;
        rateLabel.GetComponent<Text>().color = ResUtil.GetWeaponColorByPropColor(_weapondata.appraise);
        gun_frame.color = ResUtil.GetWeaponColorByPropColor(_weapondata.appraise);
        fireLabel.Text = "<color=#E2D8CD><size=18>" + Localization.Instance.GetText("info017") + "</size></color> " + _weapondata.power.Value;
        lvLabel.Text = Localization.Instance.GetText("info004") + " " + _weapondata.props.lv;
        weaponNameLabel.Key = _weapondata.name;
            
        // The star count is shown as a letter grade from SwitchStar, so a star count of 7 shows A.
        levelLb.Text = SwitchStar(_weapondata.props.star);
        propColorBg.SetColor((PropColor)_weapondata.GetWeaponColor());

        weaponIcon.sprite = StorageManager.Instance.GetPropIconByPropId(_weapondata.weaponInfo.id);
        // Starts with the primary-type icon and replaces it with the sub-type icon when the data
        // is WeaponSkillData, then sizes it natively and scales it to 80 percent.
        Property.sprite = ResUtil.GetWeaponPropIconByWeaponPrimaryType(_weapondata, false);
        if (_weapondata is WeaponSkillData)
        {
            Property.sprite = ResUtil.GetWeaponPropIconByWeaponSubType((WeaponSkillData)_weapondata, false);
        }
        Property.SetNativeSize();
        Property.rectTransform.localScale = new Vector3(0.8f, 0.8f, 1);

        if (_mode == Mode.Commando)
        {
            selectSign.gameObject.SetActive(_isSelected);
        }
        else if (_mode == Mode.Storage)
        {
            selectSign.gameObject.SetActive(false);
        }

        // An expire value of 0 is treated as no time limit, and the limit panel is hidden.
        if (0 == _weapondata.props.expire)
        {
            limitDescObj.SetActive(false);
        }
        else
        {
            limitDescObj.SetActive(true);
            // Days left are expire minus the local timestamp in seconds, rounded up to whole days:
            // 90000 seconds gives ceil(90000 / 86400) = 2; zero or less shows the text under key
            // train003 instead.
            var lt = (int)(TimeUtil.GetLocalTS());
            var delaySec = _weapondata.props.expire - lt;
            if (delaySec > 0)
            {
                var cday = Mathf.CeilToInt(delaySec * 1f / (24 * 3600));
                limitDescTime.Text = string.Format(Localization.Instance.GetText("shop031"), cday);
            }
            else
            {
                limitDescTime.Key = "train003";
            }
        }
    }

    /// <summary>
    /// Maps star counts 1 to 10 to grades from G up to SSS; any other count gives an empty string.
    /// </summary>
    private string SwitchStar(int startCount)
    {
        string star = string.Empty;
        switch (startCount)
        {
            case 1:
                star = "G";
                break;
            case 2:
                star = "F";
                break;
            case 3:
                star = "E";
                break;
            case 4:
                star = "D";
                break;
            case 5:
                star = "C";
                break;
            case 6:
                star = "B";
                break;
            case 7:
                star = "A";
                break;
            case 8:
                star = "S";
                break;
            case 9:
                star = "SS";
                break;
            case 10:
                star = "SSS";
                break;
        }
        return star;
    }

    #endregion

    #region Data Check

    /// <summary>
    /// Checks the player's primary, then the player's secondary, then each lansquenet slot in
    /// order, and the first match wins. A slot value of 0 is skipped; any other slot value is used
    /// as a key into lansquenetDict to read that lansquenet's primary weapon.
    /// </summary>
    private void CheckType()
    {
        _type = WeaponItemType.Normal;

        if (_id == UserRoleManager.Instance.userRoleInfo.srvData.primary)
        {
            _type = WeaponItemType.PlayerPrimary;
        }
        else if (_id == UserRoleManager.Instance.userRoleInfo.srvData.secondary)
        {
            _type = WeaponItemType.PlayerSecondary;
        }
        else
        {
            var temp = UserRoleManager.Instance.userRoleInfo.srvData;

            for (var i = 0; i < temp.slots.Length; i++)
            {
                if (temp.slots[i] != 0
                    && _id == StorageManager.Instance.lansquenetDict[temp.slots[i]].srvData.primary)
                {
                    // The slot index is added to LansPrimary1, so a match in slots[2] gives the
                    // enum value two above LansPrimary1.
                    _type = (WeaponItemType)((int)WeaponItemType.LansPrimary1 + i);
                    break;
                }
            }
        }
    }

    #endregion

    #region Event

    void AttachEvent()
    {
        EventDispatcher.RegEvent(UIEventKeyDef.UI_SWP_WeaponSelected, OnOtherWeaponSelected);
    }

    void DetachEvent()
    {
        EventDispatcher.UnRegEvent(UIEventKeyDef.UI_SWP_WeaponSelected, OnOtherWeaponSelected);
    }

    /// <summary>
    /// options hold the selection flag and the weapon id, in the order ItemClicked sends them; a
    /// cell ignores its own id and every deselection. Always returns null.
    /// </summary>
    object[] OnOtherWeaponSelected(bool hasCallback, object[] options)
    {
        var isSelected = (bool)options[0];
        var id = (int)options[1];

        if (isSelected && id != _id)
        {
            _isSelected = false;
            RefreshUI();
        }

        return null;
    }

    #endregion
}
