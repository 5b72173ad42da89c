/*
 * Holds one weapon or skill row filled from a column-name dictionary. Text columns go through
 * Convert.ToString, whole-number columns through ToInt32 and the stats through ToSingle. Most
 * stats come as a base value paired with a _growth column read next to it.
 */
using System.Collections.Generic;

namespace Ixvovik
{
	/// <summary>
	/// A weapon or skill: its kind, status (1 offered), top star and level, names and base stats
	/// with their growth per level.
	/// </summary>
	public class WeaponInfo : SqlDataBase
	{
		public int id;
		public string name;
		public string desc;
		public int status;
		public int type;
		public int s_type;
		public string type_desc;
		public string prefab_name;
		public string appraise;
		public int star_max;
		public int weapon_lv_max;
		/// <summary>
		/// hurt, fire_speed, fire_range, clip, crit, accurate, penetrate and recoil each pair with
		/// a _growth column. fire, fire_ratio and part_hurt_growth stand alone.
		/// </summary>
		public float hurt;
		public float hurt_growth;
		public float part_hurt_growth;
		public float fire;
		public float fire_ratio;
		public float fire_speed;
		public float fire_speed_growth;
		public float fire_range;
		public float fire_range_growth;
		public float clip;
		public float clip_growth;
		/// <summary>
		/// buts_per_fire is an integer while clip is a float, so they go through different
		/// conversions below.
		/// </summary>
		public int buts_per_fire;
		/// <summary>
		/// The growth of reload_time is read from the reload_growth column.
		/// </summary>
		public float reload_time;
		public float reload_growth;
		public float crit;
		public float crit_growth;
		public float accurate;
		public float accurate_growth;
		public float penetrate;
		public float penetrate_growth;
		public float recoil;
		public float recoil_growth;

		/// <summary>
		/// Reads each column by its exact name and returns this. A missing key throws
		/// KeyNotFoundException, and ToInt32 rounds half to even, so a type stored as 2.5 reads as
		/// 2.
		/// </summary>
		public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
		{
			this.id = System.Convert.ToInt32(data["id"]);
			this.name = System.Convert.ToString(data["name"]);
			this.desc = System.Convert.ToString(data["desc"]);
			this.status = System.Convert.ToInt32(data["status"]);
			this.type = System.Convert.ToInt32(data["type"]);
			this.s_type = System.Convert.ToInt32(data["s_type"]);
			this.type_desc = System.Convert.ToString(data["type_desc"]);
			this.prefab_name = System.Convert.ToString(data["prefab_name"]);
			this.appraise = System.Convert.ToString(data["appraise"]);
			this.star_max = System.Convert.ToInt32(data["star_max"]);
			this.weapon_lv_max = System.Convert.ToInt32(data["weapon_lv_max"]);
			this.hurt = System.Convert.ToSingle(data["hurt"]);
			this.hurt_growth = System.Convert.ToSingle(data["hurt_growth"]);
			this.part_hurt_growth = System.Convert.ToSingle(data["part_hurt_growth"]);
			this.fire = System.Convert.ToSingle(data["fire"]);
			this.fire_ratio = System.Convert.ToSingle(data["fire_ratio"]);
			this.fire_speed = System.Convert.ToSingle(data["fire_speed"]);
			this.fire_speed_growth = System.Convert.ToSingle(data["fire_speed_growth"]);
			this.fire_range = System.Convert.ToSingle(data["fire_range"]);
			this.fire_range_growth = System.Convert.ToSingle(data["fire_range_growth"]);
			this.clip = System.Convert.ToSingle(data["clip"]);
			this.clip_growth = System.Convert.ToSingle(data["clip_growth"]);
			this.buts_per_fire = System.Convert.ToInt32(data["buts_per_fire"]);
			this.reload_time = System.Convert.ToSingle(data["reload_time"]);
			this.reload_growth = System.Convert.ToSingle(data["reload_growth"]);
			this.crit = System.Convert.ToSingle(data["crit"]);
			this.crit_growth = System.Convert.ToSingle(data["crit_growth"]);
			this.accurate = System.Convert.ToSingle(data["accurate"]);
			this.accurate_growth = System.Convert.ToSingle(data["accurate_growth"]);
			this.penetrate = System.Convert.ToSingle(data["penetrate"]);
			this.penetrate_growth = System.Convert.ToSingle(data["penetrate_growth"]);
			this.recoil = System.Convert.ToSingle(data["recoil"]);
			this.recoil_growth = System.Convert.ToSingle(data["recoil_growth"]);
			return this;
		}
	}
}
