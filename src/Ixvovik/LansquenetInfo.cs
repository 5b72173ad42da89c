/*
 * Fills one mercenary row: names and skill texts go through ToString; id, status, types, star_max,
 * hp, hp_growth and atk go through ToInt32; the remaining stats and their growths go through
 * ToSingle. The method returns itself after the last column. A missing key throws
 * KeyNotFoundException with the earlier fields already set.
 */
using System.Collections.Generic;

namespace Ixvovik
{
	/// <summary>
	/// A mercenary: name, skill texts, status (1 offered), kind, weapon type, top star, and base
	/// stats with their growth per level.
	/// </summary>
	public class LansquenetInfo : SqlDataBase
	{
		public int id;
		public string name;
		public string skill_name;
		public string skill_desc;
		public int status;
		public int lans_type;
		public int weapon_type;
		public int star_max;
		public int hp;
		public int hp_growth;
		public int atk;
		public float atk_factor;
		public float def;
		public float crit;
		public float crit_growth;
		public float dodge;
		public float dodge_growth;
		public float hit_ratio;
		public float hit_ratio_growth;
		public float move_speed;
		public float move_speed_growth;
		public float reload_speed;
		public float reload_speed_growth;
		public float atk_interval;
		public float atk_interval_growth;
		public float aim_time;
		public float aim_time_growth;
		public float stop_fire;
		public float stop_fire_growth;
		public float avoid_skill;
		public float avoid_skill_growth;

		public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
		{
			this.id = System.Convert.ToInt32(data["id"]);
			this.name = System.Convert.ToString(data["name"]);
			this.skill_name = System.Convert.ToString(data["skill_name"]);
			this.skill_desc = System.Convert.ToString(data["skill_desc"]);
			// status is kept as read; this method does not filter rows by it.
			this.status = System.Convert.ToInt32(data["status"]);
			this.lans_type = System.Convert.ToInt32(data["lans_type"]);
			this.weapon_type = System.Convert.ToInt32(data["weapon_type"]);
			this.star_max = System.Convert.ToInt32(data["star_max"]);
			// ToInt32 rounds fractional values to even, so 10.5 gives 10.
			this.hp = System.Convert.ToInt32(data["hp"]);
			// hp and hp_growth are the only stat pair held as integers; every pair below is float.
			this.hp_growth = System.Convert.ToInt32(data["hp_growth"]);
			this.atk = System.Convert.ToInt32(data["atk"]);
			// atk pairs with atk_factor instead of a growth column.
			this.atk_factor = System.Convert.ToSingle(data["atk_factor"]);
			// def is read alone; the row has no def_growth.
			this.def = System.Convert.ToSingle(data["def"]);
			// From crit on, each stat is read just before its _growth partner, for nine float
			// pairs in all.
			this.crit = System.Convert.ToSingle(data["crit"]);
			this.crit_growth = System.Convert.ToSingle(data["crit_growth"]);
			this.dodge = System.Convert.ToSingle(data["dodge"]);
			this.dodge_growth = System.Convert.ToSingle(data["dodge_growth"]);
			this.hit_ratio = System.Convert.ToSingle(data["hit_ratio"]);
			this.hit_ratio_growth = System.Convert.ToSingle(data["hit_ratio_growth"]);
			this.move_speed = System.Convert.ToSingle(data["move_speed"]);
			this.move_speed_growth = System.Convert.ToSingle(data["move_speed_growth"]);
			this.reload_speed = System.Convert.ToSingle(data["reload_speed"]);
			this.reload_speed_growth = System.Convert.ToSingle(data["reload_speed_growth"]);
			this.atk_interval = System.Convert.ToSingle(data["atk_interval"]);
			this.atk_interval_growth = System.Convert.ToSingle(data["atk_interval_growth"]);
			// aim_time, stop_fire and avoid_skill follow the same value-then-growth order as the
			// stats above.
			this.aim_time = System.Convert.ToSingle(data["aim_time"]);
			this.aim_time_growth = System.Convert.ToSingle(data["aim_time_growth"]);
			this.stop_fire = System.Convert.ToSingle(data["stop_fire"]);
			this.stop_fire_growth = System.Convert.ToSingle(data["stop_fire_growth"]);
			this.avoid_skill = System.Convert.ToSingle(data["avoid_skill"]);
			this.avoid_skill_growth = System.Convert.ToSingle(data["avoid_skill_growth"]);
			return this;
		}
	}
}
