/*
 * Fills one stat row from a column dictionary and returns itself; hp and prop_strength are read as
 * integers and the other stats as floats.
 */
using System.Collections.Generic;

namespace Ixvovik
{
	/// <summary>
	/// The stats that an equipment slot gives at one level, for the player (user_type 1) or a
	/// mercenary (2).
	/// </summary>
	public class EquipmentLevel : SqlDataBase
	{
		public int id;
		public int user_type;
		public int type;
		public int lv;
		public int hp;
		public float def;
		public float crit;
		public float reload_speed;
		public float prop_cold;
		public int prop_strength;
		public float move_speed;
		public float hit_ratio;
		public float hurt_avoid;
		public float atk_interval;

		/// <summary>
		/// A missing column throws KeyNotFoundException, and the fields read before it stay set.
		/// </summary>
		public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
		{
			this.id = System.Convert.ToInt32(data["id"]);
			// ToInt32 rounds a fractional value to even, so a stored 1.5 gives 2 and 2.5 also
			// gives 2.
			this.user_type = System.Convert.ToInt32(data["user_type"]);
			this.type = System.Convert.ToInt32(data["type"]);
			this.lv = System.Convert.ToInt32(data["lv"]);
			this.hp = System.Convert.ToInt32(data["hp"]);
			// ToSingle narrows a double to float, keeping about seven significant digits.
			this.def = System.Convert.ToSingle(data["def"]);
			this.crit = System.Convert.ToSingle(data["crit"]);
			this.reload_speed = System.Convert.ToSingle(data["reload_speed"]);
			this.prop_cold = System.Convert.ToSingle(data["prop_cold"]);
			this.prop_strength = System.Convert.ToInt32(data["prop_strength"]);
			this.move_speed = System.Convert.ToSingle(data["move_speed"]);
			this.hit_ratio = System.Convert.ToSingle(data["hit_ratio"]);
			this.hurt_avoid = System.Convert.ToSingle(data["hurt_avoid"]);
			this.atk_interval = System.Convert.ToSingle(data["atk_interval"]);
			return this;
		}
	}
}
