/*
 * Lets the player pick spare copies of a weapon to feed its star upgrade. Init takes the upgraded
 * weapon's id and any earlier picks. RefreshData builds one selectable item per qualifying weapon,
 * and RefreshUI redraws the counter, the note and the content size. Item toggles arrive through
 * EventDispatcher in OnWeaponSelected, which maintains the id list. Confirming sends that list
 * back with UI_WSSIP_SelectedWeaponData, may pop a warning, and then leaves the page.
 */
using System.Collections.Generic;
using Ixvovik;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;

public class WeaponStarUpSelectItemPage : PageBase
{
	public GameObject weaponItemSelectPrefab;
	public RectTransform content;
	public GridLayoutGroup contentGrid;
	public Label selectItemNum;
	public Label note;
	public Button okButton;

	private int _idUpgrade;
	WeaponData _weaponData;
	Ixvovik.WeaponStarUpgrade _weaponStarCfg;
	private Dictionary<int, WeaponItemSelect> _itemDict = new Dictionary<int, WeaponItemSelect>();
	/// <summary>
	/// Selected ids with no duplicates. After Init with a list, this is the same instance as
	/// _SelectWeapon and the caller's list, so edits here show up there.
	/// </summary>
	public List<int> _selectWeaponIds = new List<int>();
	/// <summary>
	/// Ids picked before entry, which RefreshData uses to mark items as already chosen.
	/// </summary>
	private List<int> _SelectWeapon = new List<int>();
	void Start()
	{
		AttachEvent();
	}

	void OnDestroy()
	{
		DetachEvent();
	}

	public override void Init( params object[] options)
	{
		// Both options must be present: options[0] is the upgraded weapon's id, and options[1] is
		// a List<int> of earlier picks or null, which keeps the empty lists.
		_idUpgrade = (int)options[0];
		if (options[1] != null){
		_SelectWeapon = (List<int>)options[1];
		_selectWeaponIds = _SelectWeapon;
		}

		// RefreshData must run first, because RefreshUI reads _weaponData, _weaponStarCfg and the
		// item count that RefreshData fills.
		RefreshData();
		RefreshUI();
	}

	public void SureBtnClicked()
	{
        // The list is broadcast before the checks below, so the receiver gets it even when a
        // warning is then shown.
        EventDispatcher.SendEvent(UIEventKeyDef.UI_WSSIP_SelectedWeaponData, _selectWeaponIds);
        for (int i = 0; i < _selectWeaponIds.Count; i++)
        {
            WeaponData _wData = new WeaponData();
            StorageManager.Instance.weaponDict.TryGetValue(_selectWeaponIds[i],out _wData);
            // The first selected weapon that beats the primary or secondary weapon in appraise or
            // star, or that is above level 1, raises the warn015 tip. The list is then cleared and
            // the page left only inside that tip's callback.
            if (_wData.props.appraise > UserRoleManager.Instance.userRoleInfo.GetPrimaryWeapon().props.appraise
                || _wData.props.appraise > UserRoleManager.Instance.userRoleInfo.GetSecondaryWeapon().props.appraise)
            {
                HudManager.Instance.PopPromoteWarnTip(
                    () =>
                    {
                        _selectWeaponIds.Clear();
                        EventDispatcher.SendEvent(TutorialUpgradeWeapon.EventType.Tutorial_Click_SelectWeapon_OK.ToString());
                        PageManager.Instance.Back();
                    }, Localization.Instance.GetText("warn015"));
                return;
            }
            else if (_wData.Star > UserRoleManager.Instance.userRoleInfo.GetPrimaryWeapon().Star
                || _wData.Star > UserRoleManager.Instance.userRoleInfo.GetSecondaryWeapon().Star)
            {
                HudManager.Instance.PopPromoteWarnTip(
                    () =>
                    {
                        _selectWeaponIds.Clear();
                        EventDispatcher.SendEvent(TutorialUpgradeWeapon.EventType.Tutorial_Click_SelectWeapon_OK.ToString());
                        PageManager.Instance.Back();
                    }, Localization.Instance.GetText("warn015"));
                return;
            }
            else if (_wData.Level > 1)
            {
                HudManager.Instance.PopPromoteWarnTip(
                    () =>
                    {
                        _selectWeaponIds.Clear();
                        EventDispatcher.SendEvent(TutorialUpgradeWeapon.EventType.Tutorial_Click_SelectWeapon_OK.ToString());
                        PageManager.Instance.Back();
                    }, Localization.Instance.GetText("warn015"));
                return;
            }
        }
        _selectWeaponIds.Clear();
		EventDispatcher.SendEvent(TutorialUpgradeWeapon.EventType.Tutorial_Click_SelectWeapon_OK.ToString());
        PageManager.Instance.Back ();
    }
    public void BackBtnClicked()
    {
        // Back behaves exactly like confirm, including the warnings.
        SureBtnClicked();
    }

	private void RefreshData()
	{
		//获取到此武器的
		_weaponData = StorageManager.Instance.GetWeaponData(_idUpgrade);
        // The star config is looked up by the weapon's current star value; its need_mat_num feeds
        // the note in RefreshUI.
        _weaponStarCfg = Ixvovik.DAO<Ixvovik.WeaponStarUpgrade>.GetById(_weaponData.props.star);
        var notUseWeapons = StorageManager.Instance.GetNotUseWeapons();
        for(int i=0; i < notUseWeapons.Count; i++)
        {
            //升级本身的武器需要过滤掉
            var weaponData = notUseWeapons[i];
            // Only unused weapons with the same weapon_id qualify, excluding the one being
            // upgraded.
            if(weaponData.props.id == _idUpgrade || weaponData.props.weapon_id != _weaponData.props.weapon_id)
            {
                continue;
            }
            GameObject node = GameObject.Instantiate(weaponItemSelectPrefab) as GameObject;
            WeaponItemSelect weaponItem = node.GetComponent<WeaponItemSelect>();
            if(_SelectWeapon.Contains(weaponData.props.id))
            {
                weaponItem.Init( weaponData.props.id, _weaponData, true);
            }
            else
            {
                weaponItem.Init( weaponData.props.id, _weaponData, false);
            }
            node.transform.SetParent(content, false);
            // Dictionary.Add throws if an id already has an item.
            _itemDict.Add( weaponData.props.id, weaponItem);
        } 
    }

    private void RefreshUI()
    {
        selectItemNum.Text = string.Format("({0}/6)", _selectWeaponIds.Count);
        note.Text = string.Format( Ixvovik.Localization.Instance.GetText("arm011"), _weaponStarCfg.need_mat_num, Ixvovik.Localization.Instance.GetText(_weaponData.name));
        // Horizontal size is ceil(n/2) steps of cell width plus spacing, so 5 items give 3 steps.
        float height = Mathf.Ceil((float)_itemDict.Count / 2) * (contentGrid.cellSize.x + contentGrid.spacing.x);
        content.sizeDelta = new Vector2(height, content.rect.height);
    }

    private void AttachEvent()
    {
		EventDispatcher.RegEvent(UIEventKeyDef.UI_WIS_ItemSelected, OnWeaponSelected);
		EventDispatcher.RegEvent(UIEventKeyDef.UI_WIS_ItemSelectedClean, OnWeaponSelected);
    }

    private void DetachEvent()
    {
		EventDispatcher.UnRegEvent(UIEventKeyDef.UI_WIS_ItemSelected, OnWeaponSelected);
		EventDispatcher.UnRegEvent(UIEventKeyDef.UI_WIS_ItemSelectedClean, OnWeaponSelected);
    }
		
    /// <summary>
    /// options[0] is the item id and options[1] is whether it is now selected. Both branches keep
    /// the list free of duplicates.
    /// </summary>
    private object[] OnWeaponSelected(bool hasCallback, object[] options)
    {
        int id = (int)options[0];
        bool isSelected = (bool)options[1];

        if(isSelected)
        {
            if(!_selectWeaponIds.Contains(id))
            {
                _selectWeaponIds.Add(id);
            }
        }
        else
        {
            if(_selectWeaponIds.Contains(id))
            {
                _selectWeaponIds.Remove(id);
            }
        }
		// Reports whether the 6-item limit shown in the counter is reached; the list itself is not
		// capped here.
		EventDispatcher.SendEvent(UIEventKeyDef.UI_WLSIP_MaxWeaponsSelected, _selectWeaponIds.Count >= 6);
        RefreshUI();

        return null;
    }

	private object[] CleanSelected(bool hasCallback, object[] options)
    {
        _selectWeaponIds.Clear();
	    return null;
    }

	public GameObject GetGameObjectForTutorial()
	{
		// Returns the first active item, or null. Disabling the grid stops the layout from
		// repositioning children afterwards.
		int childCount = content.transform.childCount;
		for(int i=0; i<childCount; ++i)
		{
			GameObject go = content.transform.GetChild(i).gameObject;
			if(go.activeSelf)
			{
				contentGrid.enabled = false;
				return go;
			}
		}

		return null;
	}
}
