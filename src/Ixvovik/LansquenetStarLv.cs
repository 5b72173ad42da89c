/*
 * Reads one star-level row by column name into fields and returns itself; ids and hp go through
 * ToInt32, while growth_factor and the other stats go through ToSingle.
 */
using System.Collections.Generic;

namespace Ixvovik
{
	/// <summary>
	/// The stats a mercenary (lan_id) gets at one star (star_lv).
	/// </summary>
	public class LansquenetStarLv : SqlDataBase
	{
		public int id;
		public int lan_id;
		public int star_lv;
		public float growth_factor;
		public int hp;
		public float def;
		public float crit;
		public float hit_ratio;
		public float hurt_avoid;
		public float move_speed;
		public float reload_speed;
		public float atk_interval;
		public float skill_avoid;

		public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
		{
			this.id = System.Convert.ToInt32(data["id"]);
			this.lan_id = System.Convert.ToInt32(data["lan_id"]);
			this.star_lv = System.Convert.ToInt32(data["star_lv"]);
			// growth_factor is a float, so a stored 1.2 stays fractional, unlike hp, which ToInt32
			// rounds.
			this.growth_factor = System.Convert.ToSingle(data["growth_factor"]);
			this.hp = System.Convert.ToInt32(data["hp"]);
			this.def = System.Convert.ToSingle(data["def"]);
			this.crit = System.Convert.ToSingle(data["crit"]);
			this.hit_ratio = System.Convert.ToSingle(data["hit_ratio"]);
			this.hurt_avoid = System.Convert.ToSingle(data["hurt_avoid"]);
			this.move_speed = System.Convert.ToSingle(data["move_speed"]);
			this.reload_speed = System.Convert.ToSingle(data["reload_speed"]);
			this.atk_interval = System.Convert.ToSingle(data["atk_interval"]);
			// The key here is skill_avoid, while LansquenetInfo reads avoid_skill; the two
			// spellings are not interchangeable in these lookups.
			this.skill_avoid = System.Convert.ToSingle(data["skill_avoid"]);
			return this;
		}
	}
}
