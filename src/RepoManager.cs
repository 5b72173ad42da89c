/*
 * Holds the stored state of a LansquenetRoleSrvData and of a weapon. Both are filled from a local
 * table row given as a column-name-to-value dictionary; WeaponSrvData can also be filled from
 * server JSON. The row readers cast each column straight to int, so a missing column or one of
 * another type throws. Clone and DeepCopy give the copy its own array, so editing the copy leaves
 * the original's levels unchanged.
 */
using LitJson;
using System.Collections.Generic;

public class LansquenetRoleSrvData
{
    public int id;
    public int lansq_id;
    public int lv;
    public int exp;
	public int star;
    public int[] equips;
    public int primary;
	public int secondary;

    public LansquenetRoleSrvData()
    {

    }

	public void InitWithDB(Dictionary<string, object> data)
	{
		id = (int)data["id"];
		lansq_id = (int)data["lansq_id"];
		exp = (int)data["exp"];
		lv = (int)data["level"];
		star = (int)data["star"];
		// Five equipment levels in the order helmet, vest, uniform, boot, glove, the same order
		// UserRoleSrvData.equips uses.
		equips = new int[] { (int)data["lv_helmet"], (int)data["lv_vest"], (int)data["lv_uniform"], (int)data["lv_boot"], (int)data["lv_glove"] };
		primary = (int)data["primary"];
		secondary = (int)data["secondary"];
	}
	
	/// <summary>
	/// Copies field by field into a new object with a fresh equips array; equips must not be null.
	/// </summary>
	public LansquenetRoleSrvData Clone() 
	{
		LansquenetRoleSrvData role = new LansquenetRoleSrvData();
		role.id = id;
		role.lansq_id = lansq_id;
		role.lv = lv;
		role.exp = exp;
		role.star = star;
		role.equips = new int[equips.Length];
		for( int i=0; i<equips.Length; i++ )
		{
			role.equips[i] = equips[i];
		}
		role.primary = primary;
		role.secondary = secondary;

		return role;
	}
}

public class WeaponSrvData
{
    public int id;
    public int weapon_id;
    public int lv;
    public int star;
    public int exp;
    public int star_exp;
    public int appraise;
    public int[] widgets;
    public int expire;
    public int locked;
    public int rev_id;
    public int create_time;
    public int equiped;

    public WeaponSrvData()
    {
    }

    public static WeaponSrvData CreateWithSrvJsonData(JsonData data)
    {
        WeaponSrvData info = JsonMapper.ToObject<WeaponSrvData>(data.ToJson());
        return info;
    }

    public void InitWithDB(Dictionary<string, object> data)
    {
		id = (int)data["id"];
		weapon_id = (int)data["weapon_id"];
		lv = (int)data["level"];
		star = (int)data["star"];
		exp = (int)data["exp"];
		star_exp = (int)data["star_exp"];
		appraise = (int)data["appraise"];
		expire = (int)data["expire"];
		locked = (int)data["locked"];
		rev_id = (int)data["rev_id"];
		//修改配件旧数据
		if (rev_id == 0)
		{
			rev_id = 1011;
		}
		create_time = (int)data["create_time"];
		// Six widget levels in the order crit, rof, ammo, precise, penetrate, recoil; SkillSrvData
		// reads the same columns in the same order.
		widgets = new int[]{(int)data["lv_crit"], (int)data["lv_rof"], 
							(int)data["lv_ammo"], (int)data["lv_precise"],
							(int)data["lv_penetrate"], (int)data["lv_recoil"]};
		equiped = (int)data["equiped"];
    }
	
	public WeaponSrvData DeepCopy()
	{
		// MemberwiseClone copies the int fields but shares the widgets array, so the array is
		// replaced below with its own copy.
		WeaponSrvData weapon = (WeaponSrvData)this.MemberwiseClone();
		int[] widgetsClone = new int[widgets.Length];
		for (int i = 0; i < widgets.Length; i++)
		{
			widgetsClone[i] = widgets[i];
		}
		weapon.widgets = widgetsClone;
		return weapon;
	}
}
