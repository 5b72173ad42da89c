/*
 * Holds one star tier row filled from a column-name dictionary. Five integer level and experience
 * columns are followed by five float factors, each read under its exact column name.
 */
using System.Collections.Generic;

namespace Ixvovik
{
	/// <summary>
	/// One star tier of weapons (id = star): its level cap, the experience to promote, and stat
	/// factors.
	/// </summary>
	public class WeaponStar : SqlDataBase
	{
		public int id;
		public int weapon_lv_max;
		public int star_exp;
		public int promote_exp;
		public int promote_total_exp;
		public float fire_factor;
		public float hurt_factor;
		public float part_factor;
		public float lv_add_fire;
		public float part_add_fire;

		/// <summary>
		/// Returns this after filling all fields. A missing key throws KeyNotFoundException, and
		/// ToInt32 rounds a fractional experience value to the nearest even integer.
		/// </summary>
		public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
		{
			this.id = System.Convert.ToInt32(data["id"]);
			this.weapon_lv_max = System.Convert.ToInt32(data["weapon_lv_max"]);
			this.star_exp = System.Convert.ToInt32(data["star_exp"]);
			this.promote_exp = System.Convert.ToInt32(data["promote_exp"]);
			this.promote_total_exp = System.Convert.ToInt32(data["promote_total_exp"]);
			this.fire_factor = System.Convert.ToSingle(data["fire_factor"]);
			this.hurt_factor = System.Convert.ToSingle(data["hurt_factor"]);
			this.part_factor = System.Convert.ToSingle(data["part_factor"]);
			this.lv_add_fire = System.Convert.ToSingle(data["lv_add_fire"]);
			this.part_add_fire = System.Convert.ToSingle(data["part_add_fire"]);
			return this;
		}
	}
}
