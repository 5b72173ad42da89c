/*
 * Holds one weapon's bullet tuning row, filled once from a column-name dictionary by
 * InitWithAttributes. Nearly every column is a float; only id and accu_divisor are integers, so
 * those two go through ToInt32 and the rest through ToSingle.
 */
using System.Collections.Generic;

namespace Ixvovik
{
	/// <summary>
	/// Ballistics of a weapon (id = weapon id*100 + 1): damage scales by body part, range falloff,
	/// spread and recoil.
	/// </summary>
	public class WeaponBulletInfo : SqlDataBase
	{
		public int id;
		/// <summary>
		/// Each hit area has a normal scale and a _crit scale, read from separate columns.
		/// chrunk_scale and chunk_scale_crit are spelled differently, and each is read under
		/// exactly its own spelling.
		/// </summary>
		public float head_scale;
		public float head_scale_crit;
		public float chest_scale;
		public float chest_scale_crit;
		public float chrunk_scale;
		public float chunk_scale_crit;
		public float limb_scale;
		public float limb_scale_crit;
		public float shield_scale;
		public float shield_scale_crit;
		public float widget_scale;
		public float widget_scale_crit;
		/// <summary>
		/// The two range bounds and range_atten_factor are read independently of one another, with
		/// no ordering enforced here.
		/// </summary>
		public float min_hurt_range;
		public float max_hurt_range;
		public float range_atten_factor;
		public float energy_factor;
		/// <summary>
		/// accu_divisor goes through ToInt32, so a stored 2.5 is rounded to 2 and 3.5 to 4.
		/// </summary>
		public int accu_divisor;
		public float accu_max;
		public float accu_offset;
		public float crosshair_shrink_speed;
		public float fCrosshairResetTime;
		/// <summary>
		/// The recoil values come as an up group and a lateral group, each with a base, a maximum
		/// and a modifier, and up adds a dir-change term.
		/// </summary>
		public float dir_change;
		public float up_base;
		public float up_dirchange;
		public float up_max;
		public float up_modifier;
		public float lateral_base;
		public float lateral_max;
		public float lateral_modifier;
		public float fpunch_spring_constant;
		public float fpunch_damping;
		public float camera_shake_factor;

		/// <summary>
		/// Reads every column by its exact name and returns this, and a missing key throws
		/// KeyNotFoundException. ToSingle narrows a double to float precision, so 0.1 is kept as
		/// about 0.100000001. A text value is parsed with the current culture's number format.
		/// </summary>
		public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
		{
			this.id = System.Convert.ToInt32(data["id"]);
			this.head_scale = System.Convert.ToSingle(data["head_scale"]);
			this.head_scale_crit = System.Convert.ToSingle(data["head_scale_crit"]);
			this.chest_scale = System.Convert.ToSingle(data["chest_scale"]);
			this.chest_scale_crit = System.Convert.ToSingle(data["chest_scale_crit"]);
			this.chrunk_scale = System.Convert.ToSingle(data["chrunk_scale"]);
			this.chunk_scale_crit = System.Convert.ToSingle(data["chunk_scale_crit"]);
			this.limb_scale = System.Convert.ToSingle(data["limb_scale"]);
			this.limb_scale_crit = System.Convert.ToSingle(data["limb_scale_crit"]);
			this.shield_scale = System.Convert.ToSingle(data["shield_scale"]);
			this.shield_scale_crit = System.Convert.ToSingle(data["shield_scale_crit"]);
			this.widget_scale = System.Convert.ToSingle(data["widget_scale"]);
			this.widget_scale_crit = System.Convert.ToSingle(data["widget_scale_crit"]);
			this.min_hurt_range = System.Convert.ToSingle(data["min_hurt_range"]);
			this.max_hurt_range = System.Convert.ToSingle(data["max_hurt_range"]);
			this.range_atten_factor = System.Convert.ToSingle(data["range_atten_factor"]);
			this.energy_factor = System.Convert.ToSingle(data["energy_factor"]);
			this.accu_divisor = System.Convert.ToInt32(data["accu_divisor"]);
			this.accu_max = System.Convert.ToSingle(data["accu_max"]);
			this.accu_offset = System.Convert.ToSingle(data["accu_offset"]);
			this.crosshair_shrink_speed = System.Convert.ToSingle(data["crosshair_shrink_speed"]);
			this.fCrosshairResetTime = System.Convert.ToSingle(data["fCrosshairResetTime"]);
			this.dir_change = System.Convert.ToSingle(data["dir_change"]);
			this.up_base = System.Convert.ToSingle(data["up_base"]);
			this.up_dirchange = System.Convert.ToSingle(data["up_dirchange"]);
			this.up_max = System.Convert.ToSingle(data["up_max"]);
			this.up_modifier = System.Convert.ToSingle(data["up_modifier"]);
			this.lateral_base = System.Convert.ToSingle(data["lateral_base"]);
			this.lateral_max = System.Convert.ToSingle(data["lateral_max"]);
			this.lateral_modifier = System.Convert.ToSingle(data["lateral_modifier"]);
			this.fpunch_spring_constant = System.Convert.ToSingle(data["fpunch_spring_constant"]);
			this.fpunch_damping = System.Convert.ToSingle(data["fpunch_damping"]);
			this.camera_shake_factor = System.Convert.ToSingle(data["camera_shake_factor"]);
			return this;
		}
	}
}
