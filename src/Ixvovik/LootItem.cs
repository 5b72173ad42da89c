using System.Collections.Generic;

namespace Ixvovik
{
	/// <summary>
	/// One entry of a loot package (pkg_id): the item, a count from min to max, and its chance
	/// (mode 0 weighted, 1 always).
	/// </summary>
	public class LootItem : SqlDataBase
	{
		public int id;
		public int pkg_id;
		public int item_id;
		public int item_rev_id;
		public int min;
		public int max;
		public int mode;
		public int chance;
		public string name;

		public override SqlDataBase InitWithAttributes(Dictionary<string, object> data)
		{
			this.id = System.Convert.ToInt32(data["id"]);
			this.pkg_id = System.Convert.ToInt32(data["pkg_id"]);
			this.item_id = System.Convert.ToInt32(data["item_id"]);
			this.item_rev_id = System.Convert.ToInt32(data["item_rev_id"]);
			this.min = System.Convert.ToInt32(data["min"]);
			this.max = System.Convert.ToInt32(data["max"]);
			this.mode = System.Convert.ToInt32(data["mode"]);
			this.chance = System.Convert.ToInt32(data["chance"]);
			this.name = System.Convert.ToString(data["name"]);
			return this;
		}
	}
}
