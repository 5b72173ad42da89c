/*
 * Maps one row dictionary onto the fields by column name, numbers through Convert.ToInt32 and
 * texts through Convert.ToString, and returns the object itself.
 */
using System.Collections.Generic;

namespace Ixvovik
{
	/// <summary>
	/// An achievement: its type and goal params, the one it unlocks, texts, and up to three
	/// rewards.
	/// </summary>
	public class Achivement : SqlDataBase
	{
		public int id;
		public int type;
		public int param1;
		public int param2;
		public int unlock_id;
		public string title;
		public string desc;
		public string icon;
		public int item1_id;
		public int item1_num;
		public int item1_rev_id;
		public int item2_id;
		public int item2_num;
		public int item2_rev_id;
		public int item3_id;
		public int item3_num;
		public int item3_rev_id;

		/// <summary>
		/// Every key must be present or the indexer throws KeyNotFoundException; a null text value
		/// becomes an empty string, while a value ToInt32 cannot convert throws.
		/// </summary>
		public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
		{
			// A fractional number is rounded to even by ToInt32, so 2.5 gives 2.
			this.id = System.Convert.ToInt32(data["id"]);
			this.type = System.Convert.ToInt32(data["type"]);
			this.param1 = System.Convert.ToInt32(data["param1"]);
			this.param2 = System.Convert.ToInt32(data["param2"]);
			this.unlock_id = System.Convert.ToInt32(data["unlock_id"]);
			this.title = System.Convert.ToString(data["title"]);
			this.desc = System.Convert.ToString(data["desc"]);
			this.icon = System.Convert.ToString(data["icon"]);
			// The three reward slots share one layout, read in the same order: id, then num, then
			// rev_id.
			this.item1_id = System.Convert.ToInt32(data["item1_id"]);
			this.item1_num = System.Convert.ToInt32(data["item1_num"]);
			this.item1_rev_id = System.Convert.ToInt32(data["item1_rev_id"]);
			this.item2_id = System.Convert.ToInt32(data["item2_id"]);
			this.item2_num = System.Convert.ToInt32(data["item2_num"]);
			this.item2_rev_id = System.Convert.ToInt32(data["item2_rev_id"]);
			this.item3_id = System.Convert.ToInt32(data["item3_id"]);
			this.item3_num = System.Convert.ToInt32(data["item3_num"]);
			this.item3_rev_id = System.Convert.ToInt32(data["item3_rev_id"]);
			return this;
		}
	}
}
