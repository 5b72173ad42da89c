/*
 * Shows one weapon's upgrade screen: stats, level or star progress, a detail tab, a header, and
 * the UpgradeWidget holding the chosen materials. Init reads the weapon id, the preselected items
 * and a star-mode flag, then Refresh reloads the weapon from StorageManager and repaints the
 * visible tab. Selections from the material pages arrive through EventDispatcher and become
 * UpgradeItemData arrays for the widget. OnEvent previews exp gains and, after an upgrade,
 * animates the progress bars and refreshes.
 */
using System.Collections.Generic;
using Ixvovik;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;



public class WeaponUpgradePage : PageBase 
{
    public Sprite _baseInfoBtnNormal;
    public Sprite _baseInfoBtnLight;
    public Sprite _detailInfoBtnNormal;
    public Sprite _detailInfoBtnLight;
    public Button _baseInfoBtn;
    public Button _detailInfoBtn;
    public UpgradeWidget _upgradeWidget;
	public Button skipLvAniButton;
    public Button autoAddButton;
    public Button upgradeButton;
    public Button upgradeStarButton;
    public Button AddMaterialButton;
	public Button back;
    [Header("----- For Base Info -----")]
    public GameObject _baseInfo;
    public Text _fire;//火力
    public Text _damage;//伤害
    public Text _lvName;//强化至{0}级
    public Text _lvValue;//1500/2000
    public Ixvovik.ProgressBar _lvProgress;
    public Ixvovik.ProgressBar _StarProgress;
    public StarLvWidget _currStar;//当前武器等级
    public StarLvWidget _nextStar;//升到下一级
    public Text _currExp; //预计增加经验值
    public Text _fullexp; //距离下级，还需要XXX经验值
    public GameObject _starUpgradeObj;
    public GameObject _qualityObj;
    public StarLvWidget _currStarUp;
    public StarLvWidget _nextStarUp;
    public GameObject Upgradeing;
    public Text HighestUpgrade;
	public Text _StarTotalExp;
	public Text _StarCurExp;
	public Text _StarNeedExp;

    [Header("----- For Detail Info -----")]
    public GameObject _detailInfo;
    public WeaponInfoItem[] _items;

    [Header("----- For Weapon Info -----")]
    public Label _weaponType;

    public Label _weaponName;

    public Label _weaponStar;
    public Image _weaponColorImg;

    public Player3DShow _player3D;

    public Image _WeapProperty;

    [Header("----- For Weapon select button -----")]
    public WeaponSelectButton[] _selectButtons;

    private int _weaponId;
    private WeaponData _weaponData;
    /// <summary>
    /// Snapshot taken in Init. RefreshBaseInfo compares its Star with the current one to tell
    /// whether the star changed since the page opened.
    /// </summary>
    private WeaponData _oldWeaponData;

    private bool _isFullLevel = false;
    private bool _isFullStart = false;

	/// <summary>
	/// Cached from MainUIRoot in Start. It stays null when no TutorialMaskPanel is found, and every
	/// use checks for that.
	/// </summary>
	GameObject _tutorialMaskPanel = null;

	/// <summary>
	/// Set from Init's third option. It picks the star panel over the level panel and is passed to
	/// the upgrade widget.
	/// </summary>
	bool _isNeedStarUpgrade = false;

    void Start()
    {
        AttachEvent();
		if(null != skipLvAniButton) skipLvAniButton.gameObject.SetActive(false);
		GameObject mainUIRoot = GameObject.Find("MainUIRoot");
		if(null != mainUIRoot)
		{
			TutorialMaskPanel mask = mainUIRoot.GetComponentInChildren<TutorialMaskPanel>();
			if(null != mask)
			{
				_tutorialMaskPanel = mask.gameObject;
			}
		}
    }

    protected override void OnDestroy()
    {
        DetachEvent();
    }

    public override void Init( params object[] options)
    {
        // options holds the weapon id, an UpgradeItemData array and the star-mode flag. The flag
        // must be set before Refresh, because RefreshBaseInfo and RefreshUpgradeInfo read it.
        int id = (int)options[0];
        _oldWeaponData = StorageManager.Instance.weaponDict[id];
		UpgradeItemData[] selectedItems = (UpgradeItemData[])options [1];
		_isNeedStarUpgrade = (bool)options [2];
        Refresh(id, selectedItems);
        // Runs after Refresh, so the base tab is shown and refreshed again with the panels already
        // switched.
        BaseInfoBtnClicked();

        // The preview path is built from prefab_name, e.g. a prefab_name of x loads
        // PVE/GunsPreview/weapon_x.
        var gunShowRes = Resources.Load(string.Format("PVE/GunsPreview/weapon_{0}", _weaponData.weaponInfo.prefab_name));
        _player3D.UpdateWeapon(gunShowRes, _weaponData.weaponInfo.type);
    }

	public override object[] OnEvent(params object[] paras)
	{
		// paras[0] names the event: expChange carries the exp gain to preview, and Upgrade carries
		// the weapon id. Other names do nothing, and null is always returned.
		string eventName = (string)paras[0];
		if(eventName == "expChange")
		{
			int expChange = (int)paras[1];
			_currExp.text = expChange.ToString();
		}
		else if(eventName == "Upgrade")
		{
			// Only the bar in the visible panel is switched to animated mode at speed 0.5, before
			// the refresh below sets its new value.
			if(_qualityObj.gameObject.activeSelf)
			{
				_lvProgress.IsNeedAnimation = true;
				_lvProgress.ProgressSpeed = 0.5f;
			}
			if(_starUpgradeObj.gameObject.activeSelf)
			{
				_StarProgress.IsNeedAnimation = true;
                _StarProgress.ProgressSpeed = 0.5f;
			}
			// The skip button appears and the tutorial mask hides until OnClickSkipLvAni reverses
			// both.
			if(null != skipLvAniButton) skipLvAniButton.gameObject.SetActive(true);
			if(null != _tutorialMaskPanel)
			{
				_tutorialMaskPanel.SetActive(false);
			}

			int weaponId = (int)paras[1];
			Refresh(weaponId, null);
		}

		return null;
	}

    private void Refresh(int weaponId, UpgradeItemData[] items)
    {
        _weaponId = weaponId;
        _weaponData = StorageManager.Instance.weaponDict[_weaponId];
        // Tabs are repainted only when visible; the tab buttons repaint them when switched to.
        if (_baseInfo.activeSelf)
        {
            RefreshBaseInfo();
        }
        if (_detailInfo.activeSelf)
        {
            RefreshDetailInfo();
        }
        RefreshWeaponInfo();
        RefreshUpgradeInfo( items);

        //设置武器属性图标显示
        if (_weaponData.type == 1)
        {
            _WeapProperty.sprite = ResUtil.GetWeaponPropIconByWeaponPrimaryType(_weaponData);
            _WeapProperty.SetNativeSize();
        }
        else if (_weaponData.type == 2)
        {
            _WeapProperty.sprite = ResUtil.GetWeaponPropIconByWeaponSubType((WeaponSkillData)_weaponData);
            _WeapProperty.SetNativeSize();
        }
	}

	public void OnClickSkipLvAni()
	{
		if(null != skipLvAniButton) skipLvAniButton.gameObject.SetActive(false);
		// The tutorial mask is put back only while the tutorial phase is still before
		// Weapon_Select_End.
		if((int)GlobalMiscData.TutorialPhase < (int)TutorialPhase.Weapon_Select_End)
		{
			if(null != _tutorialMaskPanel)
			{
				_tutorialMaskPanel.SetActive(true);
			}
		}
		// Only the level bar is jumped to its end here.
		_lvProgress.StopAnimationToEnd();
	}

    public void BaseInfoBtnClicked()
    {
        _baseInfoBtn.image.overrideSprite = _baseInfoBtnLight;
        _detailInfoBtn.image.overrideSprite = _detailInfoBtnNormal;
        _baseInfo.SetActive(true);
        RefreshBaseInfo();
        _detailInfo.SetActive(false);
    }

    public void DetailInfoBtnClicked()
    {
        _detailInfoBtn.image.overrideSprite = _detailInfoBtnLight;
        _baseInfoBtn.image.overrideSprite = _baseInfoBtnNormal;
        _detailInfo.SetActive(true);
        RefreshDetailInfo();
        _baseInfo.SetActive(false);
    }

    private void RefreshBaseInfo()
    {
        _fire.text = Localization.Instance.GetText("info017") + " <color=e1d8d0>" + _weaponData.power.Desc() + "</color>";
        _damage.text = Localization.Instance.GetText("info018") + " <color=e1d8d0>"+ _weaponData.damage.Desc() + "</color>";
        _lvName.text = string.Format("{0} {1}", Localization.Instance.GetText("info004"), _weaponData.Level);
        int _needlvupexp = _weaponData.GetExpByLv(_weaponData.props.lv);
        int _needstarupexp = _weaponData.GetSartNeedExp(_weaponData.Star);
		_lvValue.text = string.Format("{0}/{1}",  _weaponData.GetLevelExp(), _needlvupexp);

        // These activeSelf checks see the panel state left by the previous call, because the panel
        // switch happens at the end of this method.
        if (_qualityObj.gameObject.activeSelf)
        {
            // Full plays the level-up sound each time the bar fills; Completed plays it again and
            // sends UI_UW_UpgradeAniFinish.
            _lvProgress.Full = () =>
            {
                UIAudioManager.Instance.PlayEffect(UIAudioDefs.Ef_Gun_LvUp_Progress);
            };
            _lvProgress.Completed = (f) =>
            {
                UIAudioManager.Instance.PlayEffect(UIAudioDefs.Ef_Gun_LvUp_Progress);
                EventDispatcher.SendEvent(UIEventKeyDef.UI_UW_UpgradeAniFinish);
            };

            // At max level, the bar is set to the whole level number, and the exp text and upgrade
            // button are hidden.
            _isFullLevel = _weaponData.GetMaxLv() == _weaponData.props.lv;
            if (_isFullLevel)
            {
                _lvProgress.SetProgress(_weaponData.props.lv);
                _lvValue.gameObject.SetActive(false);
                upgradeButton.gameObject.SetActive(false);
            }
            else
            {
                _lvValue.gameObject.SetActive(true);
                // The integer part carries the level and the fractional part carries progress
                // within it. Level 3 with 500 of 2000 exp gives 0.25 + 3 - 1 + 0.0001 = 2.2501.
                _lvProgress.SetProgress((float)_weaponData.GetLevelExp() / _needlvupexp + (float)_weaponData.Level - 1 + 0.0001f);
            }
        }

        if (_starUpgradeObj.gameObject.activeSelf)
        {
            // When the star bar fills, the star widgets advance to the new Star and the bar
            // restarts at 0.
            _StarProgress.Full = () =>
            {
                _currStarUp.SetShowLv(_weaponData.Star);
                _nextStarUp.SetShowLv(_weaponData.Star + 1);
                _StarProgress.SetProgress(0);
            };

            _StarProgress.Completed = (f) =>
            {
                EventDispatcher.SendEvent(UIEventKeyDef.UI_UW_UpgradeAniFinish);
            };
            // The star cap is star_max minus the appraise's decrease_Maxstar, e.g. 10 - 2 = 8,
            // which UpdateStarText shows as S.
            _isFullStart = _weaponData.Star == _weaponData.weaponInfo.star_max - _weaponData.weaponAppraise.decrease_Maxstar;
            if (_isFullStart)
            {
                HighestUpgrade.gameObject.SetActive(true);
                HighestUpgrade.text = UpdateStarText(_weaponData.Star);
                Upgradeing.SetActive(false);
				_StarProgress.SetProgress(1f);
            }
            else
            {
                HighestUpgrade.gameObject.SetActive(false);
                Upgradeing.SetActive(true);
				_StarProgress.SetFullType(ProgressBar.EFullType.Special);
				if(_oldWeaponData.Star == _weaponData.Star)
				{
					// Current star exp divided by the needed exp scaled by appraise_ratio; the
					// small addend keeps the divisor above zero. For example, 300 exp with 1000
					// needed at ratio 1.5 gives about 0.2.
					_StarProgress.SetProgress(_weaponData.GetCurStarExp() / (_needstarupexp * _weaponData.weaponAppraise.appraise_ratio + 0.00001f));
				}
				else
				{
					// After a star gain, the bar is filled, then UpgradeStarProgress restarts it
					// from 0 after 0.6 s.
					_StarProgress.SetProgress(1);
					Invoke("UpgradeStarProgress", 0.6f);
				}
				// The needed amount is truncated to int for display, giving 300/1500 in the
				// example above.
				_StarNeedExp.text = _weaponData.GetCurStarExp().ToString() + "/" + ((int)(_needstarupexp * _weaponData.weaponAppraise.appraise_ratio)).ToString();
            }
        }
        _currStar.SetShowLv(_weaponData.Star);
        // _nextStar shows the star cap rather than Star + 1.
        _nextStar.SetShowLv(_weaponData.TotalStar - _weaponData.weaponAppraise.decrease_Maxstar);
        
        _currExp.text = "0";
        _fullexp.text = string.Format("{0}", _weaponData.TotalExp - _weaponData.Exp);

        _currStarUp.SetShowLv(_weaponData.Star);
        _nextStarUp.SetShowLv(_weaponData.Star + 1);

        //find out what is showing
		if(_isNeedStarUpgrade)
		{
			_qualityObj.SetActive (false);
			_starUpgradeObj.SetActive (true);
		}
		else
		{
        _qualityObj.SetActive(true);
        _starUpgradeObj.SetActive(false);
    }
	}
	/// <summary>
	/// Called by name through Invoke, so renaming it breaks the delayed star animation.
	/// </summary>
	void UpgradeStarProgress()
	{
			_StarProgress.SetInitProgress(0);
            int _needstarupexp = _weaponData.GetSartNeedExp(_weaponData.Star);
            _StarProgress.SetProgress(_weaponData.GetCurStarExp() / (_needstarupexp * _weaponData.weaponAppraise.appraise_ratio + 0.0001f));
	}

    private void RefreshWeaponInfo()
    {
        _weaponType.Key = _weaponData.name;
        _weaponName.Key = _weaponData.typeDesc;
        _weaponStar.Text = _weaponData.appraise;
        // The star label is colored by appraise, and the color bar by GetWeaponColor.
        _weaponStar.GetComponent<Text>().color = ResUtil.GetWeaponColorByPropColor(_weaponData.appraise);
        _weaponColorImg.color = ResUtil.GetLineColorByPropColor(_weaponData.GetWeaponColor());
    }

    private void RefreshDetailInfo()
    {
		for(int i = 0; i < _items.Length; i++)
        {
            _items[i].Init(_weaponData);
        }
    }

    private void RefreshUpgradeInfo(UpgradeItemData[] items)
    {
		// items may be null, as OnEvent's Upgrade branch passes.
		_upgradeWidget.Refresh(_weaponData.props.id, items, _isNeedStarUpgrade);
    }

    private void AttachEvent()
    {
		EventDispatcher.RegEvent(UIEventKeyDef.UI_WLSIP_SelectedWeaponData, OnLvUpItemsSelected);
		EventDispatcher.RegEvent(UIEventKeyDef.UI_WSSIP_SelectedWeaponData, OnStarUpItemsSelected);
	}

    private void DetachEvent()
    {
		EventDispatcher.UnRegEvent(UIEventKeyDef.UI_WLSIP_SelectedWeaponData, OnLvUpItemsSelected);
		EventDispatcher.UnRegEvent(UIEventKeyDef.UI_WSSIP_SelectedWeaponData, OnStarUpItemsSelected);
    }

	/// <summary>
	/// Last id list from the star-up selection page; it is the list object taken from the event,
	/// not a copy.
	/// </summary>
	public List<int> _selectdeweapon = new List<int>();
    private object[] OnLvUpItemsSelected(bool hasCallback, object[] options)
    {
        //经验卡数量
        Dictionary<int, int> cardIdNums = (Dictionary<int, int>)options[0];
        //装备武器
        List<int> weaponIds = (List<int>)options[1];
        // Cards come first in dictionary order with their counts, then one entry per weapon with
        // count 1. For example, 2 card kinds and 3 weapons give 5 entries, with the weapons at
        // indexes 2 to 4.
        UpgradeItemData[] resultItem = new UpgradeItemData[cardIdNums.Count + weaponIds.Count];
        int index = 0;
        foreach (var kvp in cardIdNums)
        {
            resultItem[index] = new UpgradeItemData(UpgradeItemType.card, kvp.Key, kvp.Value);
            index++;
        }
        for(int i=0; i<weaponIds.Count; i++)
        {
            resultItem[index + i] = new UpgradeItemData(UpgradeItemType.weapon, weaponIds[i], 1);
        }
        RefreshUpgradeInfo( resultItem);
        return null;
    }
		
    private object[] OnStarUpItemsSelected(bool hasCallback, object[] options)
    {
        List<int> weaponIds = (List<int>)options[0];
		_selectdeweapon = weaponIds;
		_upgradeWidget.SaveSelectdeStarUpgradeWeapon (_selectdeweapon);
        // One weapon entry with count 1 per selected id.
        UpgradeItemData[] detailToData = new UpgradeItemData[weaponIds.Count];
		for(int i = 0; i < weaponIds.Count; i++)
        {
            detailToData[i] = new UpgradeItemData(UpgradeItemType.weapon, weaponIds[i], 1);
        }
        RefreshUpgradeInfo( detailToData);
        return null;
    }

    private string UpdateStarText(int _lv)
    {
        // Maps stars 1 to 10 onto G through SSS; any other value gives the error text.
        switch (_lv)
        {
            case 1:
                return "G";
            case 2:
                return "F";
            case 3:
                return "E";
            case 4:
                return "D";
            case 5:
                return "C";
            case 6:
                return "B";
            case 7:
                return "A";
            case 8:
                return "S";
            case 9:
                return "SS";
            case 10:
                return "SSS";
            default:
                return "error Star";
        }
    }
}
