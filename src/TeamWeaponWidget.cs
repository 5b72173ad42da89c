/*
 * Shows the primary and secondary weapon of a team member and opens the pages to upgrade or swap
 * them. Init reads who the member is: 0 for the player, otherwise a lansquenet in the slot given
 * by the optional fourth option. RefreshData fetches the matching weapon data and RefreshUI draws
 * it. Event handlers slide the weapon info panel in with a coroutine and store the weapons that
 * the selection pages report. The static index records which store page was opened last.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using Ixvovik;
public class TeamWeaponWidget : WidgetBase
{
	public GameObject WeaponPanel;
	public RectTransform WeaponBagInfo;
	public Vector2 OutPsition;
	public Vector2 InPsition;
	public GameObject levelIntroduce;
	private IEnumerator _moveAni;
	bool isWeaponBag;
	bool isIntroduce;
	float _elapse;

	public float duration;

	/// <summary>
	/// In RefreshData, 0 selects the player's own weapons and any other value reads a lansquenet
	/// slot.
	/// </summary>
	int _who = -1;

    WeaponPosType _weaponPosType = WeaponPosType.Primary;
    WeaponPosType _subweaponPosType = WeaponPosType.Secondary;



	public GameObject WeaponBag;
	private WeaponData _weaponData;

	public Label weaponFireLabel;

	public Image weaponIcon;

	public Label weaponLv;

	public Label weaponName;


	public Image weaponFrame;
	public Image primaryProperty;
	public Image PrimaryRedBtn;
	WeaponData _selectWeapon;
    WeaponSkillData _selectSubWeapon;

	int _id;

	[Header ("-------------------------subweapon-----------------------")]
	public GameObject subWeaponBag;
	public Label subweaponFireLabel;
    public Image subweaponIcon;
    public Label subweaponLv;
    public Label subweaponName;
    public Image subweaponFrame;
    public Image subweaponProperty;
	WeaponSkillData _subwepaondata;
	int _subid;

	public Image SubRedBtn;

	/// <summary>
	/// WeaponChange fills this from the event's second option.
	/// </summary>
	Dictionary<string,object> weapondata = new Dictionary<string, object>();


	/// <summary>
	/// This is the slot index into srvData.slots for lansquenet members. It keeps its default of 0
	/// when Init gets only three options.
	/// </summary>
	int TeamType;

	void OnEnable()
	{
		// Handlers are registered on every enable and removed on destroy.
		AttachEvent();
	}
	void AttachEvent()
	{
		EventDispatcher.RegEvent (UIEventKeyDef.UI_ChangeWeapon_Animation, OnEnterAni);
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

	public override void Init (params object[] options)
	{
		_who = (int)options[0];
		isWeaponBag = false;
		_weaponPosType = (WeaponPosType)(int)options[1];
		_subweaponPosType = (WeaponPosType)(int)options[2];
		// The optional fourth option is the slot index, which is used only when _who is not 0.
		if(options.Length > 3){
			TeamType = (int)options[3];
		}
        
        RefreshData();
        RefreshUI();
    }
    object[] OnReplaceWeapon(bool hasCallback, params object[] options)
    {
        // The new weapon id comes from options[1], not options[0].
        _id = (int)options[1];
        _weaponData = StorageManager.Instance.GetWeaponData(_id);
		RefreshUI ();
        return null;
    }

	/// <summary>
	/// Shared by all instances: it is set to 1 after opening the primary store and 2 after opening
	/// the secondary store.
	/// </summary>
	public static int index = 0;
	public void OnWeaponBag(Button btn)
	{
		// Upgrading is refused with an alert while gun upgrade is locked. The button's GameObject
		// name then picks which weapon page opens.
		if (!Booter.IsGunUpgradeUnlocked)
		{
			HudManager.Instance.PopSimpleAlertView(">>Need Stage UnLocked 1-2<<", false);
			return;
		}
		if (btn.name == "Replace")
		{
			// During the weapon-upgrade tutorial, a primary weapon above level 1 sends the
			// star-promote step; otherwise the upgrade step is sent.
			if (_weaponData != null && _weaponData.Level > 1 && GlobalMiscData.TutorialPhase == TutorialPhase.Weapon_Upgrade)
		{
			EventDispatcher.SendEvent (
				TutorialUpgradeWeapon.EventType.Tutorial_Click_UpgradeStarPromote.ToString ());
			} else
		{
			EventDispatcher.SendEvent (
				TutorialUpgradeWeapon.EventType.Tutorial_Click_UpgradeWeapon.ToString ());
		}
			PageManager.Instance.GoPage("WeaponInfoPage", _id, false);
		
		}

		if (btn.name == "SubReplace")
        {
			PageManager.Instance.GoPage("WeaponInfoPage", _subid, false);

        }
		
		
	}
	public void OnEnterPriStore()
	{
		if (!Booter.IsSwitchWeaponUnlocked)
		{
			Booter.OnLockClick("swapWeapon");
			return;
		}
		EventDispatcher.SendEvent (
			TutorialWeaponSelect.EventType.Tutorial_Click_WeaponType.ToString ());	
		// Opens the selection page for this member's primary slot with the assault category
		// preselected.
		PageManager.Instance.GoPage("SelectWeaponPage", _who,  WeaponPosType.Primary,  UIWeaponType.Assault);

		index = 1;
	}
	public void OnEnterSubStore()
	{
		if (!Booter.IsSwitchWeaponUnlocked)
		{
			Booter.OnLockClick("swapWeapon");
			return;
		}
		// Opens the selection page for this member's secondary slot with the sniper category
		// preselected.
		PageManager.Instance.GoPage("SelectWeaponPage", _who, WeaponPosType.Secondary,  UIWeaponType.Sniper);

		index = 2;
	}


	
	void RefreshUI()
	{
		// Without primary data, only the two labels are zeroed. Everything below, including the
		// secondary block and the red dots, is skipped.
		if(null == _weaponData){
			weaponFireLabel.Text = "0";
			weaponLv.Text = "0";
		return;
		}
		Debug.Log ("Name====="+_weaponData.name);

		weaponIcon.overrideSprite = ResUtil.GetPropIconByIconName (_weaponData.propsCfg.icon, true);
		weaponFrame.color = ResUtil.GetWeaponColorByPropColor (_weaponData.appraise);
		weaponName.Key = _weaponData.weaponInfo.name;
		weaponFireLabel.Text = string.Empty + _weaponData.power.Value;
		weaponLv.Text = "LV."+_weaponData.props.lv;
		
		primaryProperty.overrideSprite = ResUtil.GetWeaponPropIconByWeaponPrimaryType(_weaponData, false);
        primaryProperty.SetNativeSize();
        primaryProperty.rectTransform.localScale = new Vector3(0.6f, 0.6f, 1.0f);
		// Without secondary data, the red-dot update below is skipped as well.
		if(null == _subwepaondata){
			return;
		}

		subweaponIcon.overrideSprite = ResUtil.GetWeaponSmallIconById (_subwepaondata.weaponInfo.id);
		subweaponFrame.color = ResUtil.GetWeaponColorByPropColor(_subwepaondata.appraise);
		subweaponName.Key = _subwepaondata.weaponInfo.name;
		subweaponFireLabel.Text = string.Empty + _subwepaondata.power.Value;
		subweaponLv.Text = "LV."+_subwepaondata.props.lv;
		subweaponProperty.overrideSprite = ResUtil.GetWeaponPropIconByWeaponSubType(_subwepaondata, false);
        subweaponProperty.SetNativeSize();
        subweaponProperty.rectTransform.localScale = new Vector3(0.6f, 0.6f, 1.0f);

		// Both red dots follow the same single upgrade check.
		if(UserRoleManager.Instance.userRoleInfo.WeaponIsUpgrade())
		{
			SubRedBtn.gameObject.SetActive(true);
			PrimaryRedBtn.gameObject.SetActive(true);
		}else
		{
			SubRedBtn.gameObject.SetActive(false);
			PrimaryRedBtn.gameObject.SetActive(false);
		}
		

	}
	void RefreshUIsub(){

	}

	void RefreshData()
	{
		// For the player, both slots come from the role data. For a lansquenet, only the primary
		// weapon is looked up, so the secondary data keeps whatever it held before.
		if(_who == 0){
            if (_weaponPosType == WeaponPosType.Primary){
                _id = UserRoleManager.Instance.userRoleInfo.srvData.primary;
                StorageManager.Instance.weaponDict.TryGetValue(_id, out _weaponData);
            }
            if (_subweaponPosType == WeaponPosType.Secondary){
                _subid = UserRoleManager.Instance.userRoleInfo.srvData.secondary;
                StorageManager.Instance.weaponSkillDict.TryGetValue(_subid, out _subwepaondata);
            }

		}else{
			LansquenetRoleInfo lanInfo = null;
			StorageManager.Instance.lansquenetDict.TryGetValue(UserRoleManager.Instance.userRoleInfo.srvData.slots[TeamType],out lanInfo);
			if(lanInfo != null){
				_id = lanInfo.srvData.primary;
				StorageManager.Instance.weaponDict.TryGetValue(_id,out _weaponData);

			}
				
		}
	}
	object[] OnEnterAni(bool hasCallback, params object[] options)
	{
		EnterPlay();
		return null;
	}
	void EnterPlay()
	{
		// Snaps the panel to the out position and restarts the slide. Any running slide is stopped
		// first, so two coroutines never move the panel at once.
		WeaponBagInfo.anchoredPosition = OutPsition;

		if (null != _moveAni) {
			StopCoroutine (_moveAni);
		}
		
		_elapse = 0f;
		_moveAni = StartMoveAni ();
		StartCoroutine (_moveAni);
	}

	IEnumerator StartMoveAni(){
		while(_elapse < duration){
			// The panel moves by linear interpolation: with duration 0.5 and _elapse 0.25 it sits
			// halfway between the out and in positions. The assignment after the loop places it
			// exactly at InPsition, and a duration of zero or less jumps there at once.
			WeaponBagInfo.anchoredPosition = OutPsition + (InPsition - OutPsition) * _elapse / duration;
			_elapse += Time.deltaTime;
			yield return null;
		}
		WeaponBagInfo.anchoredPosition = InPsition;
	}




	
    object[] WeaponChange(bool hasCallback, params object[] options)
    {
        // options[0] is the chosen weapon and options[1] a dictionary of its data; both are only
        // stored here.
        _selectWeapon = (WeaponData)options[0];
        weapondata = (Dictionary<string, object>)options[1];

        return null;
    }
    object[] WeaponSecondaryChange(bool hasCallback, params object[] options)
    {
        // Stores the weapon-skill data that a list entry sends with the change-secondary event.
        _selectSubWeapon = (WeaponSkillData)options[0];

        return null;
    }

}
