/*
 * Reads one day's reward row, the id plus six item slots, each slot an id, num and rev_id read
 * through ToInt32, and returns itself.
 */
using System.Collections.Generic;

namespace Ixvovik
{
	/// <summary>
	/// The reward of one day (id) of the 7-day sign-in: up to six items.
	/// </summary>
	public class NewbieSignAward : SqlDataBase
	{
		public int id;
		public int item1_id;
		public int item1_num;
		public int item1_rev_id;
		public int item2_id;
		public int item2_num;
		public int item2_rev_id;
		public int item3_id;
		public int item3_num;
		public int item3_rev_id;
		public int item4_id;
		public int item4_num;
		public int item4_rev_id;
		public int item5_id;
		public int item5_num;
		public int item5_rev_id;
		public int item6_id;
		public int item6_num;
		public int item6_rev_id;

		public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
		{
			// All nineteen columns must be present; a missing one throws KeyNotFoundException with
			// the earlier fields already set.
			this.id = System.Convert.ToInt32(data["id"]);
			// Slots run 1 to 6 in the same id, num, rev_id order as the three-slot reward rows;
			// the slot count is fixed by these fields.
			this.item1_id = System.Convert.ToInt32(data["item1_id"]);
			this.item1_num = System.Convert.ToInt32(data["item1_num"]);
			this.item1_rev_id = System.Convert.ToInt32(data["item1_rev_id"]);
			this.item2_id = System.Convert.ToInt32(data["item2_id"]);
			this.item2_num = System.Convert.ToInt32(data["item2_num"]);
			this.item2_rev_id = System.Convert.ToInt32(data["item2_rev_id"]);
			this.item3_id = System.Convert.ToInt32(data["item3_id"]);
			this.item3_num = System.Convert.ToInt32(data["item3_num"]);
			this.item3_rev_id = System.Convert.ToInt32(data["item3_rev_id"]);
			// Slots 4 to 6 go beyond the three used by Achivement and EventItem but keep their
			// layout.
			this.item4_id = System.Convert.ToInt32(data["item4_id"]);
			this.item4_num = System.Convert.ToInt32(data["item4_num"]);
			this.item4_rev_id = System.Convert.ToInt32(data["item4_rev_id"]);
			this.item5_id = System.Convert.ToInt32(data["item5_id"]);
			this.item5_num = System.Convert.ToInt32(data["item5_num"]);
			this.item5_rev_id = System.Convert.ToInt32(data["item5_rev_id"]);
			this.item6_id = System.Convert.ToInt32(data["item6_id"]);
			this.item6_num = System.Convert.ToInt32(data["item6_num"]);
			this.item6_rev_id = System.Convert.ToInt32(data["item6_rev_id"]);
			return this;
		}
	}
}
