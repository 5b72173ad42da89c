/*
 * Copies one upgrade-cost row into fields, every column through Convert.ToInt32, and returns the
 * filled object.
 */
using System.Collections.Generic;

namespace Ixvovik
{
	/// <summary>
	/// One level of a player (user_type 1) or mercenary equipment slot: its gold, diamond and
	/// material cost. id = user_type*100000 + type*1000 + lv.
	/// </summary>
	public class EquipmentUpgrade : SqlDataBase
	{
		public int id;
		public int user_type;
		public int type;
		public int lv;
		public int cost_gold;
		public int cost_diamond;
		public int need_w;
		public int need_g;
		public int need_b;
		public int need_p;
		public int need_o;
		public int mat_id_w;
		public int mat_id_g;
		public int mat_id_b;
		public int mat_id_p;
		public int mat_id_o;

		public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
		{
			// id is stored as read; this method does not rebuild it from user_type, type and lv.
			this.id = System.Convert.ToInt32(data["id"]);
			this.user_type = System.Convert.ToInt32(data["user_type"]);
			this.type = System.Convert.ToInt32(data["type"]);
			this.lv = System.Convert.ToInt32(data["lv"]);
			// Costs go through ToInt32, so a stored value above 2147483647 throws
			// OverflowException rather than wrapping.
			this.cost_gold = System.Convert.ToInt32(data["cost_gold"]);
			this.cost_diamond = System.Convert.ToInt32(data["cost_diamond"]);
			// The need_ and mat_id_ columns come as five pairs sharing the suffixes w, g, b, p and
			// o, read in that order.
			this.need_w = System.Convert.ToInt32(data["need_w"]);
			this.need_g = System.Convert.ToInt32(data["need_g"]);
			this.need_b = System.Convert.ToInt32(data["need_b"]);
			this.need_p = System.Convert.ToInt32(data["need_p"]);
			this.need_o = System.Convert.ToInt32(data["need_o"]);
			this.mat_id_w = System.Convert.ToInt32(data["mat_id_w"]);
			this.mat_id_g = System.Convert.ToInt32(data["mat_id_g"]);
			this.mat_id_b = System.Convert.ToInt32(data["mat_id_b"]);
			this.mat_id_p = System.Convert.ToInt32(data["mat_id_p"]);
			this.mat_id_o = System.Convert.ToInt32(data["mat_id_o"]);
			return this;
		}
	}
}
