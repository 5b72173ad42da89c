/*
 * Reads one event item row by column name, numbers with ToInt32 and name and go_txt with ToString,
 * and returns the filled object.
 */
using System.Collections.Generic;

namespace Ixvovik
{
	/// <summary>
	/// One item of an event (gid): its kind, name, go-to button and up to three rewards.
	/// </summary>
	public class EventItem : SqlDataBase
	{
		public int id;
		public int gid;
		public int type;
		public string name;
		public int go_type;
		public string go_txt;
		public int item1_id;
		public int item1_num;
		public int item1_rev_id;
		public int item2_id;
		public int item2_num;
		public int item2_rev_id;
		public int item3_id;
		public int item3_num;
		public int item3_rev_id;

		public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
		{
			this.id = System.Convert.ToInt32(data["id"]);
			// gid is copied as read; nothing here looks the group up.
			this.gid = System.Convert.ToInt32(data["gid"]);
			this.type = System.Convert.ToInt32(data["type"]);
			this.name = System.Convert.ToString(data["name"]);
			// go_type and go_txt use the same column names as in EventGroup.
			this.go_type = System.Convert.ToInt32(data["go_type"]);
			this.go_txt = System.Convert.ToString(data["go_txt"]);
			// Rewards use the id, num, rev_id triple of the other reward rows, for slots 1 to 3; a
			// missing column throws KeyNotFoundException.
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
