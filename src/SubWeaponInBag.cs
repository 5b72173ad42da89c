/*
 * One entry in the secondary weapon list, showing the weapon's power, level, name, icon, quality
 * colour, type icon and a selected marker. Every click reports the weapon as the new secondary. If
 * the entry was not already selected, the click also marks it and broadcasts the entry itself, so
 * the list can clear the previously selected one.
 */
using BehaviorDesigner.Runtime;

using UnityEngine;
using Ixvovik;
using UnityEngine.UI;

public class SubWeaponInBag : WidgetBase {

	public Image s_qualty_fram;
	public Label s_fire_value;
	public Label s_weapon_name;
	public Image s_gun_img;
	public Image s_gun_type_img;
	public Label s_Grad_value;
	public Label s_weapon_lv;
	public Image s_weapon_selected;
	private  WeaponSkillData weaponskill;
	private bool IsSelected;
	private SubWeaponInBag subweib;

	public override void Init (params object[] options)
	{
		weaponskill = (WeaponSkillData)options[0];
		IsSelected = (bool)options[1];
		// subweib holds this component as the payload for the selection event.
		subweib = this;
		RefreshUI ();

	}

	void RefreshUI(){
		s_fire_value.Text = string.Empty + weaponskill.power.Desc(true);
		s_weapon_lv.Text = "LV."+weaponskill.Level;
		s_weapon_name.Key = weaponskill.weaponInfo.name;
        s_gun_img.overrideSprite = ResUtil.GetWeaponSmallIconById(weaponskill.weaponInfo.id);
		// The weapon icon is drawn at 70% scale and the type icon at 60%.
		s_gun_img.rectTransform.localScale = new Vector3(0.7f,0.7f,1.0f);
		s_qualty_fram.color = ResUtil.GetWeaponColorByPropColor (weaponskill.appraise);
		s_weapon_selected.gameObject.SetActive(IsSelected);
		s_gun_type_img.overrideSprite = ResUtil.GetWeaponPropIconByWeaponSubType(weaponskill, false);
        s_gun_type_img.SetNativeSize();
        s_gun_type_img.rectTransform.localScale = new Vector3(0.6f, 0.6f, 1.0f);
	}
	public void WeaponChangeOKClick(){
		EventDispatcher.SendEvent(UIEventKeyDef.UI_CWE_ChangeSecondWeapon,weaponskill);
        if (false == IsSelected)
        {
            IsSelected = true;

            EventDispatcher.SendEvent(UIEventKeyDef.UI_CWE_SubWeaponSelected, subweib);
            RefreshUI();
        }
	}
	public void subCancleSelected()
    {
		IsSelected = false;
		s_weapon_selected.gameObject.SetActive (IsSelected);
	}
}
